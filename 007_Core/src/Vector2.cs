/*
 * Immutable two-component double vector with arithmetic, dot product, distances, normalisation and
 * a signed full-turn angle; every operation returns a new value and leaves its operands unchanged.
 */
using System;

namespace Core
{
    public readonly struct Vector2
    {
        readonly double x;
        readonly double y;

        public Vector2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2(Vector2 other)
        {
            x = other.X;
            y = other.Y;
        }

        public double X => x;
        public double Y => y;

        public double SqrMagnitude
        {
            get
            {
                return X * X + Y * Y;
            }
        }

        public double this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0: return X;
                    case 1: return Y;
                    default: throw new Exception("Vector3: Index out of range.");
                }
            }
        }

        public Vector2 WithX(double value)
        {
            return new Vector2(value, Y);
        }

        public Vector2 WithY(double value)
        {
            return new Vector2(X, value);
        }

        /// <summary>
        /// Dot product, not component-wise: (1,2)*(3,4) = 3+8 = 11.
        /// </summary>
        public static double operator*(Vector2 l, Vector2 r)
        {
            return l.X * r.X + l.Y * r.Y;
        }

        public static Vector2 operator-(Vector2 l, Vector2 r)
        {
            return new Vector2(l.X - r.X, l.Y - r.Y);
        }

        public static Vector2 operator-(Vector2 v)
        {
            return new Vector2(-v.X, -v.Y);
        }

        public static Vector2 operator+(Vector2 r, Vector2 l)
        {
            return new Vector2(r.X + l.X, r.Y + l.Y);
        }

        /// <summary>
        /// Only vector-times-scalar is defined, so d * v with the scalar first does not compile for
        /// Vector2.
        /// </summary>
        public static Vector2 operator*(Vector2 v, double d)
        {
            return new Vector2(v.X * d, v.Y * d);
        }

        public static Vector2 Zero()
        {
            return new Vector2(0, 0);
        }

        public double Magnitude()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>
        /// Zero, infinite or NaN length yields the unit X vector instead of dividing; (3,4) has
        /// length 5 and gives (0.6,0.8).
        /// </summary>
        public Vector2 Normalized()
        {
            var len = Magnitude();
            if (len == 0 || double.IsInfinity(len) || double.IsNaN(len))
                return new Vector2(1, 0);
            return new Vector2(X / len, Y / len);
        }

        /// <summary>
        /// Counterclockwise angle from 'from' to 'to' in [0, 2π): Acos gives 0..π, the sign of the
        /// 2D cross product flips it, and adding 2π then taking the remainder maps negatives into
        /// range. From (1,0) to (0,-1): cos 0, Acos π/2, cross -1 gives -π/2, result 3π/2.
        /// </summary>
        public static double Angle(Vector2 from, Vector2 to)
        {
            var cos = (from * to) / (from.Magnitude() * to.Magnitude());
            // Rounding can push cos just past ±1, where Math.Acos returns NaN, so those ends are
            // settled as 0 and π first.
            if (cos >= 1)
                return 0;
            if (cos <= -1)
                return Math.PI;

            var ret = Math.Acos(cos);
            if (from[0] * to[1] - from[1] * to[0] < 0)
                ret = -ret;
            ret += Math.PI * 2;
            ret %= Math.PI * 2;
            return ret;
        }

        public double SqrDistanceTo(Vector2 other)
        {
            return (this - other).SqrMagnitude;
        }

        public double DistanceTo(Vector2 other)
        {
            return (this - other).Magnitude();
        }

        public static double SqrDistanceBetween(Vector2 first, Vector2 second)
        {
            return first.SqrDistanceTo(second);
        }

        public static double DistanceBetween(Vector2 first, Vector2 second)
        {
            return first.DistanceTo(second);
        }

        /// <summary>
        /// Compares squared distance with tolerance squared, avoiding a square root; the default
        /// accepts points less than 0.0001 apart.
        /// </summary>
        public bool IsApprox(Vector2 other, double tolerance = 0.0001)
        {
            return (this - other).SqrMagnitude < tolerance * tolerance;
        }

        public override string ToString()
        {
            // Up to two decimals with trailing zeros dropped, and the separator follows the
            // current culture: (0.5, 2.126) prints [0.5|2.13].
            return string.Format("[{0:0.##}|{1:0.##}]", X, Y);
        }
    }
}
