// The chart's axes: frequency on a log scale from 22 Hz to 22.4 kHz, gain linear between the limits of the
// chosen gain range; both mapped to positions 0..1. The Q handles sit half the -3 dB bandwidth of a bell
// (in positions) either side of its centre.
using System;

internal class LogAxisScale
{
    /// <summary>The lowest frequency on the chart, where the background starts.</summary>
    internal const double FrequencyBandCount = 22;
    private const double MaximumFrequency = 22400;
    private static readonly double Decades = Math.Log10(MaximumFrequency / FrequencyBandCount);

    private double minimumDb;
    private double maximumDb;

    internal LogAxisScale(IAxisLimit range)
    {
        SetRange(range);
    }

    internal void SetRange(IAxisLimit range)
    {
        minimumDb = range.GainDb;
        maximumDb = range.BoostDb;
    }

    internal double HzToPosition(double frequency)
    {
        return Math.Log10(frequency / FrequencyBandCount) / Decades;
    }

    internal double PositionToHz(double position)
    {
        return FrequencyBandCount * Math.Pow(10, position * Decades);
    }

    internal double DbToPosition(double db)
    {
        return (db - minimumDb) / (maximumDb - minimumDb);
    }

    internal double PositionToDb(double position)
    {
        return minimumDb + position * (maximumDb - minimumDb);
    }

    /// <summary>The frequency at a position, rounded to the given number of significant digits.</summary>
    internal double RoundDb(double position, int digits)
    {
        return RoundSignificant(PositionToHz(position), digits);
    }

    /// <summary>The gain at a position, rounded to the given number of significant digits.</summary>
    internal double RoundPosition(double position, int digits)
    {
        return RoundSignificant(PositionToDb(position), digits);
    }

    /// <summary>Half the -3 dB bandwidth of a bell of this Q, in positions.</summary>
    internal static double ToReciprocal(double q)
    {
        double half = 1 / (2 * q);
        return Math.Log10(Math.Sqrt(1 + half * half) + half) / Decades;
    }

    /// <summary>The Q whose half bandwidth is this offset in positions.</summary>
    internal static double FromReciprocal(double offset)
    {
        double ratio = Math.Pow(10, offset * Decades);
        return ratio / (ratio * ratio - 1);
    }

    private static double RoundSignificant(double value, int digits)
    {
        if (value == 0)
        {
            return 0;
        }
        double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1 - digits);
        return Math.Round(value / scale) * scale;
    }
}
