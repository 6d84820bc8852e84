/*
 * Objective over pointCount complex values stored as (real, imaginary) pairs in x. The value is (Σ
 * |z_k|^(2p))^(1/p) with p the exponent, because each squared magnitude is raised to p.
 * ComputeGradient applies the chain rule through the outer 1/p power. Both expression builders
 * throw NotSupportedException.
 */
using System;

namespace jalverix
{
  public class PNormObjective : s4fub.ObjectiveFunctionBase
  {
    public PNormObjective( int pointCount, double exponent )
    {
      this._pointCount = pointCount;
      this._exponent = exponent;
    }

    public override int Dimension => 2 * this._pointCount;

    public override System.Linq.Expressions.Expression BuildExpression()
    {
      throw new NotSupportedException();
    }

    public override System.Linq.Expressions.Expression BuildPartialExpression( int index )
    {
      throw new NotSupportedException();
    }

    protected override double ComputeValue( double[] x )
    {
      double sum = 0.0f;

      for( int i = 0; i < 2 * this._pointCount; i += 2 )
      {
        double squaredNorm = x[i] * x[i] + x[i + 1] * x[i + 1];

        sum += Math.Pow( squaredNorm, this._exponent );
      }

      return Math.Pow( sum, 1 / this._exponent );
    }

    protected override double[] ComputeGradient( double[] x )
    {
      double factor = 0.0f;
      double[] squaredNorms = new double[this._pointCount];

      for( int i = 0; i < 2 * this._pointCount; i += 2 )
      {
        squaredNorms[i / 2] = x[i] * x[i] + x[i + 1] * x[i + 1];

        factor += Math.Pow( squaredNorms[i / 2], this._exponent );
      }
      // Outer derivative S^(1/p − 1)/p, where S is the sum of powers above; for p = 1 it is 1.
      factor = Math.Pow( factor, 1 / this._exponent - 1 ) / this._exponent;

      double[] gradient = new double[this.Dimension];
      for( int i = 0; i < 2 * this._pointCount; i += 2 )
      {
        // Inner derivative per coordinate, 2·x·p·|z|^(2(p−1)), before the shared outer factor is
        // applied. Example with p = 1 and one point (3, 4): the value is 25 and the gradient is
        // (6, 8).
        gradient[i] = 2 * x[i] * this._exponent * Math.Pow( squaredNorms[i / 2], this._exponent - 1 );
        gradient[i + 1] = 2 * x[i + 1] * this._exponent * Math.Pow( squaredNorms[i / 2], this._exponent - 1 );
      }

      gradient = s4fub.VectorMath.Scale( gradient, factor );
      return gradient;
    }

    private readonly int _pointCount;
    private readonly double _exponent;
  }
}
