/*
 * Rescales each difference spectrum frequency by frequency, using group power sums from the
 * cumulative curve's frame. Between BeginUpdate and EndUpdate, UpdateSink copies the spectra, extends the
 * copies flat outside the OptimizationFrequencyRange band, and then sets each output to its input spectrum times a
 * smoothed factor. The smoothing width follows the octave spacing, so the frequency grid must pass
 * the logarithmic check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Data_Processing_Abstraction;
using BRASATRA.ObjectModel.Data_Processing_Logic;
using BRASATRA.Utils.Signals;

internal class SpectrumSmoother : SinkBase
{
    private readonly FrameHolder curve;
    private readonly ComplexSpectraData spectra;
    private readonly OptimizationSettings settings;
    private readonly NormalizedSpectraData result;
    private int lowIndex;
    private int highIndex;

    public SpectrumSmoother(FrameHolder cumulativeCurve, ComplexSpectraData difference, FilterChannelGroups regularizationWeights, OptimizationSettings objParams, NormalizedSpectraData output) : base(output)
    {
        curve = cumulativeCurve;
        spectra = difference;
        settings = objParams;
        result = output;
        base.BindInputTo(curve);
        base.BindInputTo(spectra);
        base.BindInputTo(regularizationWeights);
        base.BindInputTo(settings);
        base.SubscribeForAllInputsInputChanged();
    }

    protected override void Terminate()
    {
    }

    protected override void UpdateSink(IList<IDataObject> notificationSources)
    {
        result.BeginUpdate();
        CopySpectra();
        FindBandEdges();
        ExtendBandEdges();
        Regularize();
        result.EndUpdate();
    }

    private void CopySpectra()
    {
        result.Spectra = new List<AreaGeometry>();
        foreach(var nav in spectra.Spectra)
        {
            result.Spectra.Add(new AreaGeometry(nav));
        }
    }

    /// <summary>
    /// lowIndex is the first index at or above OptimizationFrequencyRange.Item1 and highIndex the last at or below
    /// OptimizationFrequencyRange.Item2: frequencies 100, 200, 400, 800 and band (150, 500) give 1 and 2.
    /// </summary>
    private void FindBandEdges()
    {
        lowIndex = 0;
        while(spectra.Spectra[0].Frequencies[lowIndex] < settings.OptimizationFrequencyRange.Item1)
        {
            ++lowIndex;
        }
        highIndex = spectra.Spectra[0].Frequencies.Count - 1;
        while (spectra.Spectra[0].Frequencies[highIndex] > settings.OptimizationFrequencyRange.Item2)
        {
            --highIndex;
        }
    }

    /// <summary>
    /// Indices outside the band take the value at the nearest edge index.
    /// </summary>
    private void ExtendBandEdges()
    {
        foreach (var mv in result.Spectra)
        {
            ExtendLow(mv);
        }
        foreach (var mv in result.Spectra)
        {
            ExtendHigh(mv);
        }
    }

    private void ExtendLow(AreaGeometry niv)
    {
        for (int j = 0; j < lowIndex; ++j)
        {
            niv[j] = niv[lowIndex];
        }
    }

    private void ExtendHigh(AreaGeometry niv)
    {
        for (int j = highIndex + 1; j < result.Spectra[0].Frequencies.Count; ++j)
        {
            niv[j] = niv[highIndex];
        }
    }

    /// <summary>
    /// The factor is sqrt(toFFT) / sqrt(fromCurve), with both parts smoothed separately; the
    /// crossed argument orders leave smoothedToFreq holding the reciprocal part. Sums of magnitude
    /// 2 and 4 give 2 / 4 = 0.5 before smoothing.
    /// </summary>
    private void Regularize()
    {
        ListenerState fvec = spectra.Spectra[0].Frequencies;
        CheckLogarithmic(fvec);

        LevelLogFreqTransferFunction sqrtMulMaxToFreq = new LevelLogFreqTransferFunction(fvec);
        LevelLogFreqTransferFunction sqrtMulMaxFromFreq = new LevelLogFreqTransferFunction(fvec);
        FillMultipliers(fvec, sqrtMulMaxToFreq, sqrtMulMaxFromFreq);
        SmoothMultipliers(fvec, sqrtMulMaxFromFreq, sqrtMulMaxToFreq, out LevelLogFreqTransferFunction smoothedFromFreq, out LevelLogFreqTransferFunction smoothedToFreq);
        ApplyMultipliers(smoothedToFreq, smoothedFromFreq);
    }

    private void CheckLogarithmic(ListenerState fvec)
    {
        if (!IsLogarithmic(fvec))
        {
            throw new Exception("The frequency base to operate on appears to deviate from a logarithmic one.");
        }
    }

    private void FillMultipliers(ListenerState fvec, LevelLogFreqTransferFunction toV, LevelLogFreqTransferFunction fromV)
    {
        for (int i = 0; i < fvec.Count; ++i)
        {
            ComputeMultipliers(out double multToF, out double multFromF, i);
            toV[i] = new Bound(new Amplitude(1d / multToF));
            fromV[i] = new Bound(new Amplitude(multFromF));
        }
    }

    /// <summary>
    /// A 1/24-octave grid gives d = 8 and halfSmoothWindow ceil(3.5) = 4, so 4 entries at each end
    /// are restored unsmoothed; a 1/3-octave grid gives d = 1 and restores none.
    /// </summary>
    private void SmoothMultipliers(ListenerState fvec, LevelLogFreqTransferFunction first, LevelLogFreqTransferFunction second, out LevelLogFreqTransferFunction smoothedFirst, out LevelLogFreqTransferFunction smoothedSecond)
    {
        double d = 1d / (3 * OctaveStep(fvec));
        d = Math.Max(d, 1);
        IDataGrid sqrtMult = new RectangularKernel(d);
        smoothedFirst = PhaseSmoother.Smooth(first, sqrtMult);
        smoothedSecond = PhaseSmoother.Smooth(second, sqrtMult);
        int halfSmoothWindow = (int)Math.Ceiling(0.5 * d - 0.5);
        CopyEdges(first, smoothedFirst, halfSmoothWindow);
        CopyEdges(second, smoothedSecond, halfSmoothWindow);
    }

    private void ApplyMultipliers(LevelLogFreqTransferFunction nulls, LevelLogFreqTransferFunction toWrite)
    {
        LevelLogFreqTransferFunction nullsMulToWrite = nulls * toWrite;
        for (int i = 0; i < result.Spectra.Count; ++i)
        {
            result.Spectra[i] = spectra.Spectra[i] * nullsMulToWrite;
        }
    }

    /// <summary>
    /// k runs across all groups of the frame, so spectra.Spectra must hold one spectrum per Level
    /// entry in frame order.
    /// </summary>
    private void ComputeMultipliers(out double toTvSqrt, out double fromTvSqrt, int fIdx)
    {
        int k = 0;
        double toFFT = 0;
        double fromCurve = 0;
        foreach (var bv in curve.Frame.Channels)
        {
            AccumulateGroup(fIdx, bv, ref k, ref toFFT, ref fromCurve);
        }

        toTvSqrt = Math.Sqrt(fromCurve);

        fromTvSqrt = Math.Sqrt(toFFT);
    }

    private void AccumulateGroup(int fIdx, ChannelGroupResult segm, ref int k, ref double toFFT, ref double fromCurve)
    {
        System.Numerics.Complex classSum = new System.Numerics.Complex(0, 0);
        System.Numerics.Complex fftSum = new System.Numerics.Complex(0, 0);
        foreach (AreaGeometry iv in segm.Responses)
        {
            System.Numerics.Complex y = iv[fIdx];

            fftSum += y;

            classSum += y * spectra.Spectra[k][fIdx];
            ++k;
        }

        toFFT += fftSum.Magnitude * fftSum.Magnitude;

        fromCurve += classSum.Magnitude * classSum.Magnitude;
    }

    /// <summary>
    /// Any other grid is compared against a LogFrequencySet built from its first value, last value and count.
    /// </summary>
    private bool IsLogarithmic(ListenerState fv)
    {
        if (fv is LogFrequencySet)
        {
            return true;
        }
        LogFrequencySet log = new LogFrequencySet(fv[0], fv[fv.Count - 1], fv.Count);
        return AreClose(fv, log);
    }
    /// <summary>
    /// The check fails on a relative difference above 1e-8 at any index; 1000 against 1000.001
    /// differs by 1e-6.
    /// </summary>
    private bool AreClose(ListenerState v1, ListenerState v2)
    {
        for (int i = 0; i < v1.Count; ++i)
        {
            if (Math.Abs(v1[i] - v2[i]) / v1[i] > 1e-8)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs at least two points; 100 and 200 give 1.
    /// </summary>
    private static double OctaveStep(ListenerState fv)
    {
        return Math.Log(fv[1] / fv[0], 2);
    }

    private void CopyEdges(LevelLogFreqTransferFunction src, LevelLogFreqTransferFunction dst, int smoothWindow)
    {
        for (int i = 0; i < smoothWindow; ++i)
        {
            dst[i] = src[i];
        }
        for (int i = dst.Count - smoothWindow; i < dst.Count; ++i)
        {
            dst[i] = src[i];
        }

    }
}
