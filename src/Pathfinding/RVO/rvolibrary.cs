using UnityEngine;
using Pathfinding.Util;

namespace Pathfinding.RVO {
	/// <summary>Specifies a 2D projection for local avoidance simulation</summary>
	public enum MovementPlane {
		/// <summary>XZ projection, for 3D games</summary>
		XZ = 0,
		/// <summary>XY projection, for 2D games</summary>
		XY = 1,
	}

	/// <summary>
	/// A 2D line defined by a point and a direction.
	/// </summary>
	public struct Line {
		/// <summary>
		/// The points on the line are point + t × dir for any t.
		/// </summary>
		public Vector2 point;
		public Vector2 dir;
	}
}
