/*
 * Declares two ray intersections, against a vertex source or a triangle, each returning a nullable
 * point.
 */
namespace Geometry
{
    public interface IIntersector
    {
        System.Nullable<Vector3> Intersect(Vector3 origin, Vector3 direction, IVertexSource vertices);
        System.Nullable<Vector3> Intersect(Ray ray, Triangle triangle);
    }
}
