/*
 * Tests for Core vector math: cross product, dot product, angles, normalization and distances on
 * Vector3 and Vector2, and quaternion product, conjugate and sum. Double results are compared to
 * nine decimal places, and vector results use IsApprox.
 */
using System;
using Core;
using Xunit;

namespace Tests.Core
{
    public class VectorTests
    {
        [Fact]
        public void Vector3Arithmetic()
        {
            var x = new Vector3(1, 0, 0);
            var y = new Vector3(0, 2, 0);
            // (1,0,0) × (0,2,0) is (0,0,2), and the dot product is 0 because the vectors are
            // orthogonal.
            Assert.True(x.Cross(y).IsApprox(new Vector3(0, 0, 2)));
            Assert.Equal(0, x.Dot(y));
            Assert.Equal(Math.PI / 2, x.AngleTo(y), 9);
            Assert.True(y.Normalized().IsApprox(new Vector3(0, 1, 0)));
            // The difference is (1,-2,0), so the distance is the square root of 1 + 4.
            Assert.Equal(Math.Sqrt(5), Vector3.DistanceBetween(x, y), 9);
            // A vector pointing the opposite way still counts as parallel.
            Assert.True(x.IsParallelTo(-3 * x));
            Assert.True(x.IsOrthogonalTo(y));
            Assert.False(x.IsParallelTo(y));
            // a zero vector has no direction: Normalized gives the x axis, AngleTo of two opposite vectors is pi
            Assert.True(Vector3.Zero().Normalized().IsApprox(x));
            Assert.Equal(Math.PI, x.AngleTo(-x), 9);
        }

        [Fact]
        public void Vector2Arithmetic()
        {
            var a = new Vector2(1, 0);
            var b = new Vector2(0, 1);
            Assert.Equal(Math.PI / 2, Vector2.Angle(a, b), 9);
            // Angle is directed, measured from the first vector toward the second, so reversing
            // the pair gives 2π − π/2 = 3π/2.
            Assert.Equal(3 * Math.PI / 2, Vector2.Angle(b, a), 9);
            Assert.Equal(5, new Vector2(3, 4).Magnitude(), 9);
            Assert.True(new Vector2(3, 4).Normalized().IsApprox(new Vector2(0.6, 0.8)));
            // The difference (1,-1) gives 1 + 1 = 2 with no square root.
            Assert.Equal(2, Vector2.SqrDistanceBetween(a, b), 9);
        }

        [Fact]
        public void QuaternionArithmetic()
        {
            // i * j = k, and a unit quaternion times its conjugate is one
            var i = new Quaternion(0, 1, 0, 0);
            var j = new Quaternion(0, 0, 1, 0);
            // The arguments read as real part followed by x, y and z, so i × j gives real part 0
            // and imaginary part (0,0,1).
            var k = i * j;
            Assert.Equal(0, k.Real);
            Assert.True(k.Imaginary.IsApprox(new Vector3(0, 0, 1)));
            // The magnitude of (1,2,3,4) is the square root of 30, so dividing by it gives
            // magnitude 1.
            var q = new Quaternion(1, 2, 3, 4).Normalized();
            Assert.Equal(1, q.Magnitude(), 9);
            var one = q * q.Conjugate;
            Assert.Equal(1, one.Real, 9);
            Assert.True(one.Imaginary.IsApprox(Vector3.Zero()));
            Assert.True((i + j - j).Imaginary.IsApprox(new Vector3(1, 0, 0)));
        }
    }
}
