/*
 * Immutable quaternion made of a real scalar and a Vector3 imaginary part; every operator and the
 * With methods return a new value. Addition, subtraction and scaling work on each part separately.
 * The product combines the scalar and vector parts through the scalar and cross products of the
 * vectors. Conjugate negates the vector part, and Normalized scales both parts by the inverse of
 * Magnitude.
 */
using System;

namespace Core
{
    public readonly struct Quaternion
    {
        private readonly Double real;
        private readonly Vector3 imaginary;

        public Quaternion(Quaternion other)
        {
            real = other.Real;
            imaginary = other.Imaginary;
        }

        public Quaternion(Double real, Double x, Double y, Double z)
        {
            this.real = real;
            imaginary = new Vector3(x, y, z);
        }

        public Quaternion(Double real, Vector3 imaginary)
        {
            this.real = real;
            this.imaginary = imaginary;
        }

        public Double Real
        {
            get { return real; }
        }

        public Quaternion WithReal(Double newReal)
        {
            return new Quaternion(newReal, Imaginary);
        }

        public Quaternion WithImaginary(Vector3 newImaginary)
        {
            return new Quaternion(Real, newImaginary);
        }

        public Vector3 Imaginary
        {
            get { return imaginary; }
        }

        public static Quaternion Zero()
        {
            return new Quaternion(0, 0, 0, 0);
        }

        public static Quaternion One()
        {
            return new Quaternion(1, 0, 0, 0);
        }

        public Double Magnitude()
        {
            // Square root of real squared plus the squared length of the vector part; for example,
            // (1, 2, 2, 0) gives sqrt(1 + 4 + 4) = 3.
            return Math.Sqrt(Real * Real + Imaginary.SqrMagnitude);
        }

        public Quaternion Normalized()
        {
            Double magnitude = Magnitude();
            // Expects a nonzero magnitude. For example, (0, 3, 4, 0) has magnitude 5 and becomes
            // (0, 0.6, 0.8, 0).
            return new Quaternion(Real / magnitude, Imaginary * (1 / magnitude));
        }

        public static Quaternion operator +(Quaternion op1, Quaternion op2)
        {
            return new Quaternion(op1.Real + op2.Real, op1.Imaginary + op2.Imaginary);
        }

        public static Quaternion operator -(Quaternion op1, Quaternion op2)
        {
            return new Quaternion(op1.Real - op2.Real, op1.Imaginary - op2.Imaginary);
        }

        public static Quaternion operator -(Quaternion op)
        {
            return new Quaternion(-op.Real, -op.Imaginary);
        }

        public static Quaternion operator *(Quaternion op1, Quaternion op2)
        {
            // Real part is r1·r2 minus the scalar product of the vectors; vector part is r1·v2 +
            // v1·r2 + v1×v2. For example, (0,1,0,0) times (0,0,1,0) gives (0,0,0,1), and swapping
            // the operands gives (0,0,0,-1), so operand order matters.
            return new Quaternion(op1.Real * op2.Real - op1.Imaginary * op2.Imaginary, op1.Real * op2.Imaginary + op1.Imaginary * op2.Real + op1.Imaginary.Cross(op2.Imaginary));
        }

        public static Quaternion operator *(Quaternion op1, Double op2)
        {
            return new Quaternion(op1.Real * op2, op1.Imaginary * op2);
        }

        public static Quaternion operator *(Double op1, Quaternion op2)
        {
            // Delegates to the quaternion-times-scalar operator, so scaling gives the same result
            // on either side.
            return op2 * op1;
        }

        public Quaternion Conjugate
        {
            // For a unit quaternion this is also its inverse, since q times its conjugate leaves
            // only the squared magnitude in the real part.
            get { return new Quaternion(Real, -Imaginary); }
        }

        public override String ToString()
        {
            return String.Format("Real: {0} | Imag: {1}", Real, Imaginary);
        }
    }
}
