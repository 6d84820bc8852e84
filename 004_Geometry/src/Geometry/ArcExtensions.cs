/*
 * Casts a ray from start along direction to the circle about center that passes through target,
 * then returns Point2D.Angle between the hit point and target, both taken relative to center.
 */
namespace Geometry
{
    using System;

    public static class ArcExtensions
    {
        public static double ArcPoint(Point2D center, Point2D start, Point2D direction, Point2D target)
        {
            double radius = (target - center).Magnitude();
            double offset = (start - center).Magnitude();
            // A start at the center reaches the circle straight along direction.
            if (offset < 1e-07)
            {
                return Point2D.Angle(direction, target - center);
            }

            Point2D toCenter = center - start;

            double cosRepresentation = direction * toCenter / (direction.Magnitude() * toCenter.Magnitude());

            if (cosRepresentation > 1.0)
            {
                cosRepresentation = 1.0;
            }

            if (cosRepresentation < -1.0)
            {
                cosRepresentation = -1.0;
            }

            double psi = Math.Acos(cosRepresentation);

            // A ray along the center line skips the law-of-sines step, which would divide by sin ψ
            // near zero.
            if (psi < 1e-07 || psi > Math.PI - 1e-07)
            {
                return Point2D.Angle(direction, target - center);
            }

            // Law of sines in triangle center–start–hit gives the angle at the hit point; it is
            // NaN when offset·sin ψ exceeds radius.
            double sinModification = Math.Asin(offset * Math.Sin(psi) / radius);

            // The angle at center is π−ψ minus that angle, and n is the distance from start to the
            // hit point.
            double n = Math.Sin(Math.PI - psi - sinModification) * radius / Math.Sin(psi);
            Point2D arcPoint = start + direction.Normalized() * n - center;
            Point2D toTarget = target - center;
            return Point2D.Angle(arcPoint, toTarget);
        }
    }
}
