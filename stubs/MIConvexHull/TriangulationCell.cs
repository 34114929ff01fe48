// Stand-in for MIConvexHull's TriangulationCell (not the real library; see README).
// Only the type is needed: src/MIConvexHull/ITriangulation.cs binds its cells to it.

namespace MIConvexHull
{
	public abstract class TriangulationCell<TVertex, TCell>
		where TVertex : IVertex
		where TCell : TriangulationCell<TVertex, TCell>
	{
	}
}
