/*
 * Exposes triangulation cells; the cell type must derive from TriangulationCell and have a
 * parameterless constructor.
 */
using System.Collections.Generic;

namespace MIConvexHull
{
    public interface ITriangulation<TVertex, TCell>
        where TVertex : IVertex
        where TCell : TriangulationCell<TVertex, TCell>, new()
    {
        IEnumerable<TCell> Cells { get; }
    }
}
