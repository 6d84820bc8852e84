/*
 * Gives the angle turned counter-clockwise from one 2D vector to another as a Rotation2D, up to
 * 2π.
 */
namespace Geometry
{
    using static System.Math;

    public static class AngleExtensions
    {
        public static Rotation2D AngleTo(this Point2D from, Point2D to)
        {
            double theta = Acos(Max(-1.0, Min(1.0, from * to / (from.Magnitude() * to.Magnitude()))));
            // A non-positive cross product maps θ to 2π−θ, so parallel vectors pointing the same
            // way give 2π, not 0.
            if (from.X * to.Y - from.Y * to.X <= 0)
            {
                theta = 2 * PI - theta;
            }

            return new Rotation2D(theta);
        }
    }
}
