/*
 * Penalises the distance of each speaker's (x, y) pair in x from the matching pair in the target.
 * Each squared distance s is raised to 2^(twoToPower−1), and the results are summed. A null target
 * gives value 0 and a zero gradient. The target is re-read from the holder on every call and must
 * hold at least 2·speakerCount values.
 */
using System;

namespace jalverix
{
  internal class SpeakerPositionObjective : s4fub.ObjectiveFunctionBase
  {
    public SpeakerPositionObjective( int speakerCount, TargetHolder target, int twoToPower )
    {
      if( twoToPower < 1 )
      {
        throw new System.Exception( "Parameter twoToPower must be at least 1." );
      }

      if( speakerCount > 0 )
      {
        this._speakerCount = speakerCount;
      }
      else
      {
        throw new System.Exception( "Number of speakers must be greater than zero." );
      }

      this._dimension = 2 * speakerCount;        // two coordinates (x,y) per speaker
      this._target = target;
      this._twoToPower = twoToPower;
    }

    public override int Dimension => this._dimension;

    public override System.Linq.Expressions.Expression BuildExpression()
    {
      // Returns null, so there is no symbolic form; only the numeric value and gradient are
      // provided.
      return null;
    }

    public override System.Linq.Expressions.Expression BuildPartialExpression( int index )
    {
      return null;
    }

    protected override double ComputeValue( double[] x )
    {
      double sum = 0.0f;
      double[] target = this._target.GetValues();

      if( target != null )
      {
        for( int i = 0; i < this._speakerCount; i++ )
        {
          int xIndex = 2 * i;
          int yIndex = (2 * i) + 1;
          double dx = x[xIndex] - target[xIndex];
          double dy = x[yIndex] - target[yIndex];
          double term = (dx * dx) + (dy * dy);

          // twoToPower − 1 squarings turn s into s^(2^(twoToPower−1)): twoToPower 1 leaves s, 2
          // gives s², and 3 gives s⁴.
          for( int power = 1; power < this._twoToPower; power++ )
          {
            term = term * term;
          }

          sum += term;
        }
      }

      return sum;
    }

    protected override double[] ComputeGradient( double[] x )
    {
      double[] gradient = new double[this._dimension];

      double[] target = this._target.GetValues();
      if( target != null )
      {
        for( int i = 0; i < this._speakerCount; i++ )
        {
          int xIndex = 2 * i;
          int yIndex = (2 * i) + 1;

          // The derivative of s^m with m = 2^(twoToPower−1) is 2m·d·s^(m−1) =
          // 2^twoToPower·d·s^(m−1). Example with twoToPower 2, dx 1 and dy 0: the value is 1 and
          // the x entry of the gradient is 4·1·1 = 4.
          double factor = Math.Pow( 2, this._twoToPower );
          double dx = x[xIndex] - target[xIndex];
          double dy = x[yIndex] - target[yIndex];
          double squaredDistance = dx * dx + dy * dy;
          double power = Math.Pow( squaredDistance, Math.Pow( 2, this._twoToPower - 1 ) - 1 );

          gradient[xIndex] = factor * dx * power;
          gradient[yIndex] = factor * dy * power;
        }
      }

      return gradient;
    }

    private readonly int _dimension;
    private readonly int _speakerCount;
    private readonly TargetHolder _target;
    private readonly int _twoToPower;
  }
}
