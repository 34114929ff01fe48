#pragma warning disable 162

using UnityEngine;

namespace Pathfinding.Util
{
    /// <summary>Handles math calculations regarding which movement plane characters move in</summary>
    public interface IMovementPlane
    {
        Vector2 ToPlane(Vector3 p);

        /// <summary>
        /// elevation receives the coordinate that the projection drops, so ToWorld can restore it.
        /// </summary>
        Vector2 ToPlane(Vector3 p, out float elevation);

        /// <summary>
        /// With the default elevation of 0, the point lands on the plane itself.
        /// </summary>
        Vector3 ToWorld(Vector2 p, float elevation = 0);
    }

    /// <summary>Defines a transformation of points</summary>
    public interface ITransform
    {
        Vector3 Transform(Vector3 position);

        Vector3 InverseTransform(Vector3 position);
    }
}
