/*
 * Builds the two other corners of an axis-aligned box from an edge's Start and End points.
 */
namespace Geometry
{
    public static class BoxExtensions
    {
        public static Point2D TopLeftCorner(this IEdge edge)
        {
            return new Point2D(edge.Start.X, edge.End.Y);
        }

        public static Point2D BottomRightCorner(this IEdge edge)
        {
            return new Point2D(edge.End.X, edge.Start.Y);
        }
    }
}
