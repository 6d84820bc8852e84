using System;

namespace Geometry
{
    /// <summary>
    /// Stored as a unit normal and an offset, so any point p on the line gives normal * p ==
    /// offset.
    /// </summary>
    public class InfiniteLine
    {
        private readonly s4co.Point2D normal;
        private readonly double offset;

        public InfiniteLine(s4co.Point2D first, s4co.Point2D second)
        {
            s4co.Point2D delta = first - second;
            // Rotating the direction a quarter turn yields the normal; identical points give a
            // zero direction, which Normalize cannot make unit length.
            s4co.Point2D perpendicular = new s4co.Point2D(-delta.Y, delta.X);
            normal = perpendicular.Normalize();
            offset = normal * first;
        }

        public s4co.Point2D Project(s4co.Point2D point)
        {
            // Signed distance of the point from the line along the normal; subtracting normal
            // times it lands on the line.
            double distance = point * normal - offset;
            return point - normal * distance;
        }

        public bool TryIntersect(InfiniteLine other, ref s4co.Point2D intersection)
        { //输出是交点 
            //输入是另一条线 
            double a1 = normal.X;
            double b1 = normal.Y;
            var a2 = other.normal.X;
            var b2 = other.normal.Y;

            var determinant = a1 * b2 - b1 * a2;
            // Parallel or coincident lines have a zero determinant and report no intersection,
            // leaving intersection unchanged.
            if (Math.Abs(determinant) < 5e-323)
            {
                return false;
            }
            else
            {
                var c1 = offset;
                var c2 = other.offset;
                var inverse = 1 / determinant;

                // Cramer's rule on a1*x + b1*y = c1 and a2*x + b2*y = c2.
                var x = inverse * (c1 * b2 - c2 * b1);
                var y = inverse * (c2 * a1 - c1 * a2);
                intersection = new s4co.Point2D(x, y);
                return true;
            }
        }
    }
}
