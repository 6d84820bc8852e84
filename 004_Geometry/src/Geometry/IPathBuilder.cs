/*
 * Declares assembling an IClipper from a triangle array and a count.
 */
namespace Geometry
{
    public interface IPathBuilder
    {
        IClipper Assemble(Triangle[] triangles, int count);
    }
}
