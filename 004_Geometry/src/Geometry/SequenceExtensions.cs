/*
 * Maps each vertex of a Triangle2 through a coordinate node's Forward or Reverse and builds a new
 * Triangle2 from the mapped points, kept in their original order.
 */
using System.Linq;

namespace Geometry
{
    public static class SequenceExtensions
    {
        public static Triangle2 ApplyForward(this ICoordinateNode node, Triangle2 triangle)
        {
            return new Triangle2(triangle.Points.Select(vertex => node.Forward(vertex)));
        }

        public static Triangle2 ApplyReverse(this ICoordinateNode node, Triangle2 triangle)
        {
            return new Triangle2(triangle.Points.Select(vertex => node.Reverse(vertex)));
        }
    }
}
