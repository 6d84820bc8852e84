/*
 * Mean squared magnitude over dimension/2 complex pairs: the sum of x_i² divided by the pair
 * count, with gradient 4·x_i/dimension.
 */
using System;

namespace jalverix
{
  internal class SumOfSquaresObjective : s4fub.ObjectiveFunctionBase
  {
    public SumOfSquaresObjective( int dimension )
    {
      // Evenness is checked before sign, so −3 fails as odd, and 0 passes this check but fails the
      // next one. An even dimension keeps dimension/2 exact.
      if( dimension % 2 != 0 )
      {
        throw new System.Exception( "Dimension must be even." );
      }

      if( dimension > 0 )
      {
        this._dimension = dimension;
      }
      else
      {
        throw new System.Exception( "Dimension must be greater than zero." );
      }
    }

    public override int Dimension => this._dimension;

    public override System.Linq.Expressions.Expression BuildExpression()
    {
      return null;
    }

    public override System.Linq.Expressions.Expression BuildPartialExpression( int index )
    {
      return null;
    }

    protected override double ComputeValue( double[] x )
    {
      double sum = 0;

      for( int i = 0; i < _dimension; i++ )
      {
        sum += x[i] * x[i];
      }
      // Example with dimension 4 and every x equal to 1: the sum 4 divided by 2 pairs gives 2, and
      // each gradient entry is 4·1/4 = 1.
      sum = sum / (_dimension / 2);

      return sum;
    }

    protected override double[] ComputeGradient( double[] x )
    {
      double[] gradient = new double[_dimension];

      for( int i = 0; i < _dimension; i++)
      {
        gradient[i] = 4 * x[i] / _dimension;
      }

      return gradient;
    }

    private readonly int _dimension;
  }
}
