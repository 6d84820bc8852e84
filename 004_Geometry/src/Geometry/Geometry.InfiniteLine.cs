/*
 * Represents an unbounded line in normal form: a unit normal and an offset equal to normal·p for
 * every point p on the line. Project moves a point onto the line along the normal, and
 * TryIntersect solves two such line equations together.
 */
using System;

namespace Geometry
{
    public class InfiniteLine
    {
        private readonly Point2D normal;
        private readonly double offset;

        public InfiniteLine(Point2D first, Point2D second)
        {
            Point2D delta = first - second;
            // Rotating the direction by 90 degrees gives the normal; e.g. points (2,0) and (0,0)
            // give delta (2,0), normal (0,2) normalized to (0,1), and offset 0.
            Point2D perpendicular = new Point2D(-delta.Y, delta.X);
            normal = perpendicular.Normalized();
            offset = normal * first;
        }

        public Point2D Project(Point2D point)
        {
            // Signed distance of the point from the line; subtracting the normal times this
            // distance lands the point on the line.
            double distance = point * normal - offset;
            return point - normal * distance;
        }

        public bool TryIntersect(InfiniteLine other, ref Point2D intersection)
        { //输出是交点 
            //输入是另一条线 
            double a1 = normal.X;
            double b1 = normal.Y;
            var a2 = other.normal.X;
            var b2 = other.normal.Y;

            var determinant = a1 * b2 - b1 * a2;
            // Parallel or coincident lines have a near-zero determinant and report no
            // intersection, leaving intersection unchanged.
            if (Math.Abs(determinant) < 1e-10)
            {
                return false;
            }
            else
            {
                var c1 = offset;
                var c2 = other.offset;
                var inverse = 1 / determinant;

                // Cramer's rule for a1·x + b1·y = c1 and a2·x + b2·y = c2.
                var x = inverse * (c1 * b2 - c2 * b1);
                var y = inverse * (c2 * a1 - c1 * a2);
                intersection = new Point2D(x, y);
                return true;
            }
        }
    }
}
