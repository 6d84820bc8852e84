/*
 * Names intersection outcomes: none, a single hit, or geometry lying in the plane.
 */
namespace Geometry
{
    public enum IntersectionKind
    {
        None = 0,
        Hit = 1,
        Coincident = 2,
    }
}
