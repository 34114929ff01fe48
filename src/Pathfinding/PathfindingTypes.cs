using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A connection between two graph nodes with a specific cost.
    /// Holds a reference to the node and the cost of the connection
    /// </summary>
    public struct Connection
    {
        public GraphNode node;
        /// <summary>
        /// Unsigned, so a connection cost is never negative. A default Connection has a null node.
        /// </summary>
        public uint cost;
    }

    /// <summary>
    /// Represents a collider.
    /// </summary>
    public enum ColliderType
    {
        /// <summary>Represents a SphereCollider</summary>
        Sphere = 0,
        /// <summary>Represents a CapsuleCollider</summary>
        Capsule = 1,

        /// <summary>Represents a ray or a line/curve of some kind.</summary>
        Ray = 2
    }

    /// <summary>
    /// The overloads add a node hint, hit details and a list for the nodes the ray traversed.
    /// </summary>
    public interface IRaycastableGraph
    {
        /// <summary>
        /// Linecast from start to end and return if an obstacle is hit.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end);
        /// <summary>
        /// Linecast from start to end and return if an obstacle is hit.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint);
        /// <summary>
        /// Linecast from start to end and return if an obstacle is hit.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
        /// <summary>
        /// Linecast from start to end and return if an obstacle is hit.
        /// Additionally return a buffer of all nodes which the ray traversed
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
    }

    /// <summary>Graph that has a transform between graph space and world space</summary>
    public interface ITransformedGraph
    {
        Pathfinding.Util.GraphTransform transform { get; }
    }

    /// <summary>
    /// Debug mode to use for drawing nodes in the graphs.
    /// When using the Debug mode, the nodes are colored according to the G, H or F value.
    /// The Penalty mode colors the nodes according to their penalty values.
    /// The Areas mode colors the nodes according to their area.
    /// </summary>
    public enum GraphDebugMode
    {
        /// <summary>Shows the area for all nodes</summary>
        Areas,
        /// <summary>
        /// G is the cost from the start, H the heuristic estimate, and F = G + H.
        /// </summary>
        G,
        H,
        F,
        Penalty,
        Connections,
        /// <summary>Shows the tags for all nodes</summary>
        Tags,
    }

    /// <summary>
    /// Heuristic to use for the pathfinding.
    /// Heuristic is the estimated cost from a node to the target.
    /// </summary>
    public enum Heuristic
    {
        /// <summary>
        /// For an offset of (3, 4), Manhattan gives 7 and Euclidean gives 5. None turns the search
        /// into Dijkstra.
        /// </summary>
        Manhattan,
        DiagonalManhattan,
        Euclidean,
        None
    }

    /// <summary>
    /// Mode used for heuristic optimization.
    /// </summary>
    public enum HeuristicOptimizationMode
    {
        None,
        Random,
        RandomSpreadOut,
        Custom
    }

    /// <summary>Number of neighbours for a single grid node</summary>
    public enum NumNeighbours
    {
        /// <summary>
        /// Six is declared after Eight, so Six is 2. The values are not neighbour counts.
        /// </summary>
        Four,
        Eight,
        Six
    }

    /// <summary>
    /// Used for settings to what rays are cast for linecast/2D grid graphs.
    /// </summary>
    public enum RayDirection
    {
        Up,
        Down,
        Both
    }

    /// <summary>
    /// Determines in which thread graph updates are done.
    /// </summary>
    public enum GraphUpdateThreading
    {
        /// <summary>
        /// Bit values, so SeparateAndUnityInit is 3 and members are tested with &amp;. UnityThread,
        /// at 0, sets no bit.
        /// </summary>
        UnityThread = 0,

        SeparateThread = 1,

        UnityInit = 2,

        UnityPost = 4,

        SeparateAndUnityInit = UnityInit | SeparateThread
    }

    /// <summary>Callback delegates</summary>
    public delegate void OnScanDelegate(AstarPath script);
    /// <summary>
    /// Called with the path once its search finishes.
    /// </summary>
    public delegate void OnPathDelegate(Path p);
    public delegate void OnGraphDelegate(NavGraph graph);

    /// <summary>Called to report the progress of a scan.</summary>
    public delegate void OnScanStatus(Progress progress);

    public enum PathState
    {
        Created,
        PathQueue,
        Processing,
        ReturnQueue,
        Returned
    }

    public enum PathCompleteState
    {
        /// <summary>
        /// NotCalculated is 0 and is the default before a search runs.
        /// </summary>
        NotCalculated,
        Error,
        Complete,
        Partial
    }

    /// <summary>
    /// Control how much logging is done.
    /// </summary>
    public enum PathLog
    {
        /// <summary>
        /// Disables logging of paths.
        /// </summary>
        None,

        /// <summary>
        /// Logs basic info about paths.
        /// </summary>
        Normal,

        /// <summary>
        /// Logs detailed info about paths.
        /// </summary>
        Heavy,

        /// <summary>
        /// Logs to the in-game debugging view
        /// </summary>
        InGame,

        /// <summary>
        /// Logs only errors
        /// </summary>
        OnlyErrors
    }

    /// <summary>
    /// Path modifier interface.
    /// Path modifiers modify paths after they have been calculated.
    /// </summary>
    public interface IPathModifier
    {
        /// <summary>
        /// Defines in which order path modifiers are executed.
        /// Modifiers are executed in increasing order.
        /// </summary>
        int Order { get; }

        /// <summary>
        /// Called to modify a path.
        /// </summary>
        void Apply(Path p);

        /// <summary>
        /// Called before a path is modified.
        /// </summary>
        void PreProcess(Path p);
    }

    /// <summary>Graph whose nodes can be enumerated</summary>
    public interface INavmesh
    {
        /// <summary>
        /// Calls del once for each node in the graph.
        /// </summary>
        void GetNodes(System.Action<GraphNode> del);
    }

    /// <summary>
    /// Costs are unsigned, so a provider can only add cost, never reduce it.
    /// </summary>
    public interface ITraversalProvider
    {
        /// <summary>
        /// Returns if the path can traverse the given node.
        /// </summary>
        bool CanTraverse(Path path, GraphNode node);

        /// <summary>
        /// Returns the additional cost of traversing the given node.
        /// </summary>
        /// <param name="path">The path that is currently being calculated</param>
        /// <param name="node">The node to get the traversal cost for</param>
        uint GetTraversalCost(Path path, GraphNode node);
    }

    /// <summary>
    /// Context available to work items.
    /// </summary>
    public interface IWorkItemContext
    {
        /// <summary>
        /// Mark all flood fill caches as dirty.
        /// Use this function to mark all areas of the graph as changed.
        /// </summary>
        void QueueFloodFill();

        /// <summary>
        /// Ensures the flood filling is complete for all pending work items.
        /// </summary>
        void EnsureValidFloodFill();
    }
}
