/*
 * Rebuilds an amplitude and phase response at any frequency from a measured series. It
 * interpolates log amplitude and phase separately, then exponentiates the interpolated log
 * amplitude.
 */
#region Using Directives

using System;
using SignalFilters;

#endregion

public class LogInterpolator : IPointCalculator
{
    readonly QuickInterp expInterp;
    readonly QuickInterp phaseInterp;

    public LogInterpolator(UnwrappedMagPhaseTransferFunction _series)
    {
        var frequencies = new double[_series.Count];
        var amplitudes = new double[_series.Count];
        var phases = new double[_series.Count];

        for (var i = 0; i < _series.Count; i++)
        {
            frequencies[i] = _series.Frequencies[i];
            // Amplitudes are stored as natural logarithms, so they must be positive: zero gives
            // negative infinity and a negative value gives NaN. Working in the log domain keeps
            // the rebuilt amplitude positive after Math.Exp.
            amplitudes[i] = Math.Log(_series[i].Amplitude.Value);
            phases[i] = _series[i].Phase.Radians;
        }
        expInterp = new QuickInterp(frequencies, amplitudes);
        phaseInterp = new QuickInterp(frequencies, phases);
    }

    public UnwrappedAmplitudePhase ComputePoint(double _frequency)
    {
        return new UnwrappedAmplitudePhase(new Amplitude(Math.Exp(expInterp.GetValue(_frequency))),
            new PhaseUnwrapped(phaseInterp.GetValue(_frequency)));
    }
}
