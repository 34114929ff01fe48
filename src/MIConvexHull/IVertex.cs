/*
 * A vertex is anything that exposes its coordinates as a double array.
 */
namespace MIConvexHull
{
    public interface IVertex
    {
        double[] Position { get; }
    }
}
