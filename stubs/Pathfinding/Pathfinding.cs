// Stand-in for the A* Pathfinding Project's types that src/Pathfinding names (not the real library; see README).
// Only the types are needed: nothing in the game calls their members.

public class AstarPath { }

namespace Pathfinding
{
	public abstract class GraphNode { }

	public struct GraphHitInfo { }

	public abstract class Path { }

	public abstract class NavGraph { }

	public struct Progress { }

	public struct Int3 { }
}

namespace Pathfinding.Util
{
	public class GraphTransform { }
}
