/*
 * Declares building a CoordinateFrame from a sequence of 3D points.
 */
namespace Geometry
{
    public interface IHullBuilder
    {
        CoordinateFrame BuildHull(System.Collections.Generic.IEnumerable<Vector3> points);
    }
}
