/*
 * Represents an infinite line by a unit normal and an offset, so a point p lies on it exactly when
 * normal·p equals offset; projection and intersection both work from that form.
 */
using System;

namespace BRASATRA.Geometry
{
    public class InfiniteLine
    {
        private readonly Point2D normal;
        private readonly double offset;

        public InfiniteLine(Point2D first, Point2D second)
        {
            Point2D delta = first - second;
            Point2D perpendicular = new Point2D(-delta.Y, delta.X);
            normal = perpendicular.Normalized();
            offset = normal * first;
        }

        public Point2D ProjectPoint(Point2D point)
        {
            // Signed distance of the point from the line along the normal; subtracting that much
            // normal lands the point on the line.
            double distance = point * normal - offset;
            return point - normal * distance;
        }

        public bool TryIntersect(InfiniteLine other, ref Point2D intersection)
        {
            double normalX = normal.X;
            double normalY = normal.Y;
            double otherNormalX = other.normal.X;
            double otherNormalY = other.normal.Y;
            // Cramer's rule on the two equations normal·p = offset; a near-zero determinant means
            // the normals are parallel, so there is no single crossing point.
            double determinant = normalX * otherNormalY - normalY * otherNormalX;
            if (Math.Abs(determinant) < 1e-10)
            {
                return false;
            }
            double ownOffset = offset;
            double otherOffset = other.offset;
            double inverse = 1d / determinant;
            double x = inverse * (ownOffset * otherNormalY - otherOffset * normalY);
            double y = inverse * (otherOffset * normalX - ownOffset * otherNormalX);
            intersection = new Point2D(x, y);
            return true;
        }
    }
}
