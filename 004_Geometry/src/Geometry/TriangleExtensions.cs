/*
 * Tests whether a point lies in a 2D triangle, edges included, using barycentric coordinates s and
 * t.
 */
namespace Geometry
{
    public static class TriangleExtensions
    {
        public static bool ContainsPoint(this Triangle2D triangle, Point2D point)
        {
            Point2D a = triangle[0];
            Point2D b = triangle[1];
            Point2D c = triangle[2];

            double area = 0.5 * (-b.Y * c.X + a.Y * (-b.X + c.X) + a.X * (b.Y - c.Y) + b.X * c.Y);
            // Collinear vertices give zero area, and then no point counts as inside.
            if (area == 0)
            {
                return false;
            }

            double s = 0.5 / area * (a.Y * c.X - a.X * c.Y + (c.Y - a.Y) * point.X + (a.X - c.X) * point.Y);
            double t = 0.5 / area * (a.X * b.Y - a.Y * b.X + (a.Y - b.Y) * point.X + (b.X - a.X) * point.Y);

            // Example a(0,0), b(1,0), c(0,1): area 0.5, s equals x and t equals y, so (0.25,0.25)
            // yields 0.25, 0.25 and 0.5, all non-negative, inside.
            return s >= 0 && t >= 0 && 1 - s - t >= 0;
        }
    }
}
