namespace Pathfinding.Voxels {
	/// <summary>
	/// A polygon mesh created from a heightfield.
	///
	/// See: Pathfinding.Voxels.Voxelize
	/// </summary>
	public struct VoxelMesh {
		/// <summary>Vertices in the mesh.</summary>
		public Int3[] verts;

		/// <summary>Triangle indices.</summary>
		public int[] tris;

		/// <summary>Area index for each triangle.</summary>
		public int[] areas;
	}

	/// <summary>
	/// Defines a polygon outline of a navmesh region.
	///
	/// This is a primitive class only holding raw contour data.
	///
	/// See: Pathfinding.Voxels.Voxelize
	/// </summary>
	public struct VoxelContour {
		/// <summary>Number of vertices in this contour.</summary>
		public int nverts;
		/// <summary>Vertices in this contour.</summary>
		public int[] verts;
		/// <summary>Raw vertices in this contour.</summary>
		public int[] rverts;
		/// <summary>Region id of the region this contour was extracted from.</summary>
		public int reg;
		/// <summary>Area id of the region this contour was extracted from.</summary>
		public int area;
	}

}
