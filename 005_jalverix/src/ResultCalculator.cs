/*
 * Computes one level per frequency from the difference spectra and the curves of areas whose TargetInfos
 * kind is Target, and stores the result in a ResultHolder. The constructor registers the three
 * inputs with the base sink and records them, then the result, in dependencies. UpdateSink fills a
 * new AmplitudeSpectrum between BeginUpdate and EndUpdate.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Data_Processing_Abstraction;
using BRASATRA.ObjectModel.Data_Processing_Logic;
using BRASATRA.Utils.Signals;

internal class ResultCalculator : SinkBase
{
    private readonly IOptimizerInputs sources;
    private readonly ResultSink setup;
    private readonly ComplexSpectraData differences;
    private readonly ResultHolder result;
    private readonly ItemHolder dependencies = new ItemHolder();

    public ResultCalculator(IOptimizerInputs soundSource, ResultSink loudspeakerSetup, ComplexSpectraData diffVector, ResultHolder output) : base(output)
    {
        sources = soundSource;
        setup = loudspeakerSetup;
        differences = diffVector;
        result = output;
        base.BindInputTo(sources);
        base.BindInputTo(setup);
        base.BindInputTo(differences);
        dependencies.Items.Add(sources);
        dependencies.Items.Add(setup);
        dependencies.Items.Add(differences);
        dependencies.CurrentItem = result;
        base.SubscribeForAllInputsInputChanged();
    }

    internal ItemHolder Dependencies
    {
        get { return dependencies; }
    }

    protected override void Terminate()
    {
    }

    protected override void UpdateSink(IList<IDataObject> notificationSources)
    {
        result.BeginUpdate();
        var fvec = new AmplitudeSpectrum(differences.Spectra[0].Frequencies);
        for (int i = 0; i < fvec.Count; ++i)
        {
            fvec[i] = new Amplitude(ComputeLevel(i));
        }
        result.Result = fvec;
        result.EndUpdate();
    }

    /// <summary>
    /// Averages the natural-log levels over qualifying curves, then returns sqrt(exp(mean)). Log
    /// levels ln 4 and ln 16 average to ln 8, giving sqrt(8), about 2.83. With no Target curve the
    /// count is 0 and the result is 1.
    /// </summary>
    private double ComputeLevel(int fIdx)
    {
        double sum = 0;
        int count = 0;
        for (int i = 0; i < sources.TargetInfos.Count; ++i)
        {
            if (sources.TargetInfos[i].AreaType == AreaKind.Target)
            {
                foreach (var curve in setup.Elements[i].Entries)
                {
                    sum += ComputeCurveLevel(curve, fIdx);
                    ++count;
                }
            }
        }
        if (count == 0)
        {
            return 1;
        }
        sum /= count;
        return Math.Sqrt(Math.Exp(sum));
    }

    /// <summary>
    /// k runs across all groups, so Spectra needs one entry per Level in curve order. Each group
    /// contributes the squared magnitude of its weighted complex sum.
    /// </summary>
    private double ComputeCurveLevel(ChannelResult curve, int fIdx)
    {
        int k = 0;
        double sum = 0;
        foreach (var segm in curve.Channels)
        {
            System.Numerics.Complex segmSum = new System.Numerics.Complex(0, 0);
            foreach (AreaGeometry magn in segm.Responses)
            {
                segmSum += magn[fIdx] * differences.Spectra[k][fIdx];
                ++k;
            }
            sum += segmSum.Magnitude * segmSum.Magnitude;
        }
        return Math.Log(sum);
    }

}
