/*
 * Objective for one frequency bin. For each Offset entry of every channel, in channel order, x
 * holds a real and an imaginary weight part, and the value is the sum over channels of the squared
 * magnitude of Σ Response(f)·w. ComputeValue and ComputeGradient walk the channels with one
 * running index: AccumulateResponse builds the complex sum and AccumulateGradient writes the
 * matching partial derivatives. Both expression builders throw NotSupportedException.
 */
using System;
using System.Numerics;

namespace jalverix
{
  internal class FilterResponseObjective : s4fub.ObjectiveFunctionBase
  {
    #region Methods

    internal FilterResponseObjective( ChannelGroupResult channelGroup, int frequencyIndex )
    {
      float dimension = 0;

      this._channelGroup = channelGroup;
      this._frequencyIndex = frequencyIndex;

      // Each Offset entry takes two slots across all channels; channels with 3 and 2 entries give
      // dimension 10.
      foreach( var current in channelGroup.Channels )
      {
        dimension += 2 * current.Offset.Count;
      }

      this._dimension = (int)dimension;
    }

    public override int Dimension => this._dimension;

    public override System.Linq.Expressions.Expression BuildExpression()
    {
      throw new System.NotSupportedException();
    }

    public override System.Linq.Expressions.Expression BuildPartialExpression( int index )
    {
      throw new System.NotSupportedException();
    }

    protected override double ComputeValue( double[] x )
    {
      double sum = 0;          // Summe (p^2 + vy^2) über alle Raumimpulse
      int index = 0;             // Zählvariable für pro Raumimpuls rekonstruierten Schalldruck (komplex) und Indexvariable für Array x
      double real;
      double imaginary;

      foreach( var current in this._channelGroup.Channels )
      {
        real = 0;
        imaginary = 0;

        this.AccumulateResponse( x, current, ref real, ref imaginary, ref index );

        sum += real * real + imaginary * imaginary;
      }

      return sum;
    }

    protected override double[] ComputeGradient( double[] x )
    {
      double[] gradient = new double[this._dimension];
      int index = 0;             // Zählvariable für pro Raumimpuls rekonstruierten Schalldruck (komplex) und Indexvariable für Array x
      double real;
      double imaginary;

      foreach( var current in this._channelGroup.Channels )
      {
        real = 0;
        imaginary = 0;
        var startIndex = index;

        this.AccumulateResponse( x, current, ref real, ref imaginary, ref index );

        // AccumulateResponse has moved index past this channel's slots, so it is rewound to write
        // the gradient into those same slots.
        index = startIndex;

        this.AccumulateGradient( current, real, imaginary, gradient, ref index );
      }

      return gradient;
    }

    /// <summary>
    /// Adds the complex product (a+bi)(x+yi) for each entry into real and imaginary, moving index
    /// by 2 per entry. Example: Response 1+2i with x = [3, 4] gives −5+10i.
    /// </summary>
    private void AccumulateResponse( double[] x, ChannelResponse channel, ref double real, ref double imaginary, ref int index )
    {
      // Summe über alle Speaker in der Speitergruppe
      foreach( var coefficient in channel.Offset )
      {
        Complex value = coefficient.get_Response(this._frequencyIndex);
        real += value.Real * x[index] - value.Imaginary * x[index + 1];
        imaginary += value.Real * x[index + 1] + value.Imaginary * x[index];
        index += 2;
      }
    }

    /// <summary>
    /// For |r|² with r = Σ H·w, ∂/∂Re w = 2(Re r·Re H + Im r·Im H) and ∂/∂Im w = 2(−Re r·Im H + Im
    /// r·Re H). With r = −5+10i and H = 1+2i this gives 30 and 40, which matches the value
    /// 5·(3²+4²) = 125.
    /// </summary>
    private void AccumulateGradient( ChannelResponse channel, double real, double imaginary, double[] gradient, ref int index )
    {
      foreach( var coefficient in channel.Offset )
      {
        Complex value = coefficient.get_Response(this._frequencyIndex);
        double realByReal = value.Real;
        double realByImaginary = -value.Imaginary;
        double imaginaryByReal = value.Imaginary;
        double imaginaryByImaginary = value.Real;

        gradient[index] = 2 * (real * realByReal + imaginary * imaginaryByReal);
        gradient[index + 1] = 2 * (real * realByImaginary + imaginary * imaginaryByImaginary);
        index += 2;
      }
    }

    private readonly int _dimension;
    private readonly int _frequencyIndex;
    private readonly ChannelGroupResult _channelGroup;
    #endregion
  }
}
