/*
 * Immutable three-component double vector with arithmetic, dot and cross products, distances,
 * normalisation, an unsigned angle and tolerance-based parallel and orthogonal tests. Vector
 * products go through Dot, scaling goes through the scalar-first operator, and every operation
 * returns a new value.
 */
using System;

namespace Core
{
    public readonly struct Vector3
    {
        readonly double x;
        readonly double y;
        readonly double z;

        public Vector3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(Vector3 other)
        {
            x = other.X;
            y = other.Y;
            z = other.Z;
        }

        public double X
        {
            get
            {
                return x;
            }
        }
        public double Y
        {
            get
            {
                return y;
            }
        }
        public double Z
        {
            get
            {
                return z;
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
                    case 2: return Z;
                    default: throw new Exception("Vector3: Index out of range.");
                }
            }
        }

        public double SqrMagnitude
        {
            get
            {
                return X * X + Y * Y + Z * Z;
            }
        }

        public double Magnitude
        {
            get
            {
                return Math.Sqrt(SqrMagnitude);
            }
        }

        public Vector3 WithX(double value)
        {
            return new Vector3(value, Y, Z);
        }

        public Vector3 WithY(double value)
        {
            return new Vector3(X, value, Z);
        }

        public Vector3 WithZ(double value)
        {
            return new Vector3(X, Y, value);
        }

        public static Vector3 operator+(Vector3 l, Vector3 r)
        {
            return new Vector3(l.X + r.X,
                l.Y + r.Y,
                l.Z + r.Z);
        }

        public static Vector3 operator-(Vector3 l, Vector3 r)
        {
            return new Vector3(l.X - r.X,
                l.Y - r.Y,
                l.Z - r.Z);
        }

        public static Vector3 operator-(Vector3 v)
        {
            return new Vector3(-v.X,
                -v.Y,
                -v.Z);
        }

        public static Vector3 operator*(double d, Vector3 v)
        {
            return new Vector3(d * v.X,
                d * v.Y,
                d * v.Z);
        }

        /// <summary>
        /// Delegates to the scalar-first operator, so both orders share one implementation.
        /// </summary>
        public static Vector3 operator*(Vector3 v, double d)
        {
            return d * v;
        }

        /// <summary>
        /// Vector times vector is the dot product and returns a scalar.
        /// </summary>
        public static double operator*(Vector3 l, Vector3 r)
        {
            return l.Dot(r);
        }

        public static Vector3 Zero()
        {
            return new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Zero, infinite or NaN length falls back to the unit X vector; (0,3,4) has length 5 and
        /// gives (0,0.6,0.8).
        /// </summary>
        public Vector3 Normalized()
        {
            var len = Magnitude;
            if (len == 0 || double.IsInfinity(len) || double.IsNaN(len))
                return new Vector3(1, 0, 0);
            return new Vector3(
                X / len,
                Y / len,
                Z / len);
        }

        /// <summary>
        /// Right-handed cross product: (1,0,0) x (0,1,0) gives (0·0−0·1, 0·0−1·0, 1·1−0·0) =
        /// (0,0,1).
        /// </summary>
        public Vector3 Cross(Vector3 other)
        {
            return new Vector3(
                Y * other.Z - Z * other.Y,
                Z * other.X - X * other.Z,
                X * other.Y - Y * other.X);
        }

        public double Dot(Vector3 other)
        {
            return
                X * other.X +
                Y * other.Y +
                Z * other.Z;
        }

        /// <summary>
        /// Unsigned angle in [0, π]; one square root of the product of squared lengths stands in
        /// for the product of the two lengths.
        /// </summary>
        public double AngleTo(Vector3 other)
        {
            var closestCos = Dot(other) / Math.Sqrt(
                SqrMagnitude *
                other.SqrMagnitude);
            var cos = Math.Acos(closestCos);
            // Math.Acos returns NaN for input outside [-1, 1], which happens when rounding
            // overshoots or when either vector has zero length and the ratio is 0/0.
            if (!double.IsNaN(cos))
                return cos;

            // Overshoot within 1e-12 of 1 or -1 counts as same direction (0) or opposite (π);
            // anything else, including a zero-length input, stays NaN.
            if (Math.Abs(closestCos - 1) < 1e-12)
                return 0;

            if (Math.Abs(closestCos + 1) < 1e-12)
                return Math.PI;

            return double.NaN;
        }

        public double SqrDistanceTo(Vector3 other)
        {
            return (this - other).SqrMagnitude;
        }

        public double DistanceTo(Vector3 other)
        {
            return (this - other).Magnitude;
        }

        public static double SqrDistanceBetween(Vector3 first, Vector3 second)
        {
            return first.SqrDistanceTo(second);
        }

        public static double DistanceBetween(Vector3 first, Vector3 second)
        {
            return first.DistanceTo(second);
        }

        public bool IsApprox(Vector3 other, double tolerance = 0.0001)
        {
            return (this - other).SqrMagnitude < tolerance * tolerance;
        }

        public override string ToString()
        {
            return string.Format("[{0:0.##}|{1:0.##}|{2:0.##}]", X, Y, Z);
        }

        /// <summary>
        /// Both tests are absolute. Squared lengths are compared with tolerance, so the default
        /// rejects vectors shorter than 0.001, and the cross product must be shorter than
        /// tolerance, whose length grows with the vectors; (1000,0,0) and (1000,0.001,0) give a
        /// cross of (0,0,1) and count as not parallel.
        /// </summary>
        public bool IsParallelTo(Vector3 other, double tolerance = 0.000001)
        {
            if (SqrMagnitude < tolerance)
                return false;
            if (other.SqrMagnitude < tolerance)
                return false;

            return this.Cross(other)
                .IsApprox(new Vector3(0, 0, 0), tolerance);
        }

        public bool IsOrthogonalTo(Vector3 other, double tolerance = 0.000001)
        {
            // Absolute test on the dot product, so a zero vector counts as orthogonal to every
            // vector.
            return Math.Abs(this * other) < tolerance;
        }
    }
}
