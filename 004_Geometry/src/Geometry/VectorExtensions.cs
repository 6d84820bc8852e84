/*
 * Builds a unit vector perpendicular to a 3D vector by choosing the best conditioned of three
 * candidate formulas.
 */
namespace Geometry
{
    using static System.Math;

    public static class VectorExtensions
    {
        public static Vector3 Perpendicular(this Vector3 vector)
        {
            double xy = vector.X * vector.Y;
            double xz = vector.X * vector.Z;
            double yz = vector.Y * vector.Z;
            double sqrLength = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;

            // Each candidate's dot product with the input cancels to zero, and its squared length
            // is 2·(sqrLength + d), so scaling by next makes it unit length.
            double dw = xy + xz - yz;

            double dx = xy - xz + yz;

            double dy = -xy + xz + yz;

            double next;

            // Taking the largest d keeps the square root away from zero.
            if (dw > dx && dw > dy)
            {
                next = 1 / Sqrt(2 * (sqrLength + dw));
                return new Vector3(next * (vector.Z - vector.Y), next * (vector.X + vector.Z),
                    -next * (vector.X + vector.Y));
            }

            if (dx > dy)
            {
                next = 1 / Sqrt(2 * (sqrLength + dx));
                return new Vector3(-next * (vector.Y + vector.Z), next * (vector.X - vector.Z),
                    next * (vector.X + vector.Y));
            }

            // Example (1,0,0): every d is 0, so this branch gives (0, −0.707, −0.707); a zero
            // input yields NaN components.
            next = 1 / Sqrt(2 * (sqrLength + dy));
            return new Vector3(next * (vector.Y + vector.Z), -next * (vector.X + vector.Z),
                next * (vector.Y - vector.X));
        }
    }
}
