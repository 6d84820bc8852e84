/*
 * Produces band-normalized copies of a set of receiver responses. Each update copies the responses
 * into the output, holds each copy constant below and above the configured range, and then sets
 * each output entry to its input response times a correction spectrum. The correction multiplies
 * the smoothed unweighted level of the held band by the smoothed inverse of its level weighted by
 * the receiver responses, both taken per bin across the band's channels. Only the first response's
 * frequency axis is inspected, so all responses are taken to share it.
 */
using s4ob;
using s4si;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace jalverix
{
    internal class BandLimitingSink : OptimizerBase
    {
        #region Private Members

        private readonly BandDataObject band;
        private readonly ReceiverResponseSet responses;
        private readonly IObjectiveSettings settings;
        private readonly NormalizedResponseData output;
        /// <summary>
        /// Index of the first frequency at or above settings.Range.Item1 on the first response's
        /// axis; set anew by FindBandIndices on every update.
        /// </summary>
        private int lowerIndex;
        /// <summary>
        /// Index of the last frequency at or below settings.Range.Item2; ExtendUpperEdge overwrites
        /// the bins after it.
        /// </summary>
        private int upperIndex;

        #endregion
        #region Public Constructors

        public BandLimitingSink(BandDataObject band, ReceiverResponseSet responses, ISpeakerArrayCollection speakerArrays, IObjectiveSettings settings, NormalizedResponseData output)
            : base(output)
        {
            this.band = band;
            this.responses = responses;
            this.settings = settings;
            this.output = output;
            Update(this.band);
            Update(this.responses);
            Update(speakerArrays);
            Update(this.settings);
            RegisterHandler();
        }
        #endregion

        #region Protected Methods

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> inputs)
        {
            // CopyResponses must come first so there are copies to edit, and FindBandIndices must
            // run before ExtendBandEdges because the edge loops read lowerIndex and upperIndex.
            output.BeginUpdate();
            CopyResponses();
            FindBandIndices();
            ExtendBandEdges();
            ApplySmoothedCorrection();
            output.EndUpdate();
        }

        #endregion

        #region Private Methods

        private void CopyResponses()
        {
            // A new list replaces the previous result on each update, so entries from an earlier
            // run do not remain.
            output.NormalizedResponses = new List<IFilterCoefficient>();
            foreach (IFilterCoefficient i in responses.ReceiverResponses)
            {
                // Each entry is cast to ReceiverItem before being wrapped, so an entry of another
                // type throws InvalidCastException.
                output.NormalizedResponses.Add(new IFilterCoefficient((ReceiverItem)i));
            }
        }

        /// <summary>
        /// Needs at least one response. Example: with frequencies 50, 100, 200, 400 and a range of
        /// 90 to 250, the first loop stops at index 1 (100 is not below 90) and the second steps
        /// down from 3 to 2 (200 is not above 250).
        /// </summary>
        private void FindBandIndices()
        {
            lowerIndex = 0;
            while (responses.ReceiverResponses[0].Frequencies[lowerIndex] < settings.Range.Item1)
            {
                ++lowerIndex;
            }

            upperIndex = ((IReadOnlyCollection<double>)responses.ReceiverResponses[0].Frequencies).Count - 1;
            while (responses.ReceiverResponses[0].Frequencies[upperIndex] > settings.Range.Item2)
            {
                --upperIndex;
            }
        }

        /// <summary>
        /// All lower edges are filled before any upper edge, each loop visiting every output copy.
        /// </summary>
        private void ExtendBandEdges()
        {
            foreach (IFilterCoefficient i in output.NormalizedResponses)
            {
                ExtendLowerEdge(i);
            }

            foreach (IFilterCoefficient i in output.NormalizedResponses)
            {
                ExtendUpperEdge(i);
            }
        }

        private void ExtendLowerEdge(IFilterCoefficient response)
        {
            // Sets bins 0 to lowerIndex − 1 to the value at lowerIndex; with lowerIndex 0 nothing
            // changes.
            for (int iter = 0; iter < lowerIndex; ++iter)
            {
                response[iter] = response[lowerIndex];
            }
        }

        private void ExtendUpperEdge(IFilterCoefficient response)
        {
            // The bin count comes from the first output response. Example: with four bins and
            // upperIndex 2, only bin 3 is set, to the value of bin 2.
            for (int iter = upperIndex + 1; iter < ((IReadOnlyCollection<double>)output.NormalizedResponses[0].Frequencies).Count; ++iter)
            {
                response[iter] = response[upperIndex];
            }
        }

        private void ApplySmoothedCorrection()
        {
            // The axis must pass EnsureLogarithmic because Smooth derives its width from the step
            // between the first two points, which is only representative on a logarithmic axis.
            FrequencyAxis frequencies = responses.ReceiverResponses[0].Frequencies;

            EnsureLogarithmic(frequencies);
            DecibelSpectrum inverseLevels = new DecibelSpectrum(frequencies);
            DecibelSpectrum levels = new DecibelSpectrum(frequencies);

            FillLevels(frequencies, inverseLevels, levels);
            DecibelSpectrum smoothedLevels, smoothedInverseLevels;

            Smooth(frequencies, levels, inverseLevels, out smoothedLevels, out smoothedInverseLevels);

            ApplyFactors(smoothedInverseLevels, smoothedLevels);
        }

        private void EnsureLogarithmic(FrequencyAxis frequencies)
        {
            // Any axis that IsLogarithmic rejects stops the update with a plain Exception.
            if (!IsLogarithmic(frequencies))
            {
                throw new Exception("The frequency base to operate on appears to deviate from a logarithmic one.");
            }
        }

        private void FillLevels(FrequencyAxis frequencies, DecibelSpectrum inverseLevels, DecibelSpectrum levels)
        {
            for (int iter = 0; iter < ((IReadOnlyCollection<double>)frequencies).Count; ++iter)
            {
                double weighted, unweighted;
                ComputeLevels(out weighted, out unweighted, iter);

                // Stores the reciprocal of the weighted level; a weighted level of zero gives 1/0,
                // which is positive infinity in double arithmetic.
                inverseLevels[iter] = new DecibelValue(new ComplexValue(1d / weighted));
                levels[iter] = new DecibelValue(new ComplexValue(unweighted));
            }
        }

        /// <summary>
        /// Smooths both spectra over a third of an octave and keeps the unsmoothed edges.
        /// </summary>
        private void Smooth(FrequencyAxis frequencies, DecibelSpectrum first, DecibelSpectrum second, out DecibelSpectrum smoothedFirst, out DecibelSpectrum smoothedSecond)
        {
            // Width in bins is a third of an octave divided by the step in octaves. Example: a
            // step of 1/24 octave gives 1 / (3/24) = 8 bins.
            double width = 1d / (3d * StepInOctaves(frequencies));

            // A coarse axis, such as one octave per step giving 1/3, is raised to a width of one
            // bin.
            width = Math.Max(width, 1d);

            ISpectrumOperator smoother = new FractionalOctaveSmoother(width);
            smoothedFirst = SpectrumOperations.Apply(first, smoother);
            smoothedSecond = SpectrumOperations.Apply(second, smoother);

            // Number of bins at each end that get their unsmoothed values back: ceil(width/2 −
            // 1/2). Example: width 8 gives ceil(3.5) = 4; width 1 gives 0, so nothing is copied.
            int edge = (int)Math.Ceiling(0.5 * width - 0.5);

            CopyEdges(first, smoothedFirst, edge);
            CopyEdges(second, smoothedSecond, edge);
        }

        private void ApplyFactors(DecibelSpectrum first, DecibelSpectrum second)
        {
            // first is the smoothed inverse weighted level and second the smoothed unweighted
            // level, as passed from ApplySmoothedCorrection.
            DecibelSpectrum factor = first * second;

            for (int iter = 0; iter < output.NormalizedResponses.Count; ++iter)
            {
                // Output and input lists are paired by position, so both must have the same length
                // and order.
                output.NormalizedResponses[iter] = responses.ReceiverResponses[iter] * factor;
            }
        }

        /// <summary>
        /// Computes the weighted and the unweighted level of the band at one frequency.
        /// </summary>
        private void ComputeLevels(out double weighted, out double unweighted, int frequencyIndex)
        {
            // responseIndex runs across all channels of the band, so the n-th coefficient in
            // channel order is weighted by the n-th receiver response.
            int responseIndex = 0;
            double unweightedPower = 0d;
            double weightedPower = 0d;

            foreach (ChannelResponse i in band.Band.Channels)
            {
                Accumulate(frequencyIndex, i, ref responseIndex, ref unweightedPower, ref weightedPower);
            }

            // Levels are root-sum-square magnitudes over the channels.
            weighted = Math.Sqrt(weightedPower);

            unweighted = Math.Sqrt(unweightedPower);
        }

        /// <summary>
        /// Per channel, adds the coefficients at this bin into a plain sum and, each multiplied by
        /// its receiver response, into a weighted sum, then adds each sum's squared magnitude to
        /// its running power. Example: coefficients 1 and i with responses 2 and 1 give sum 1 + i
        /// (power 2) and weighted sum 2 + i (power 5).
        /// </summary>
        private void Accumulate(int frequencyIndex, ChannelResponse channel, ref int responseIndex, ref double unweightedPower, ref double weightedPower)
        {
            Complex weightedSum = new Complex(0d, 0d);
            Complex sum = new Complex(0d, 0d);

            foreach (IFilterCoefficient i in channel.Coefficients)
            {
                Complex value = i[frequencyIndex];
                sum = sum + value;
                weightedSum = weightedSum + value * responses.ReceiverResponses[responseIndex][frequencyIndex];
                responseIndex = responseIndex + 1;
            }

            unweightedPower = unweightedPower + sum.Magnitude * sum.Magnitude;
            weightedPower = weightedPower + weightedSum.Magnitude * weightedSum.Magnitude;
        }

        private bool IsLogarithmic(FrequencyAxis frequencies)
        {
            // An axis of type LogarithmicFrequencyAxis is accepted without comparison; any other
            // axis is checked point by point against a logarithmic axis with the same first point,
            // last point and count.
            if (frequencies is LogarithmicFrequencyAxis)
            {
                return true;
            }

            int count = ((IReadOnlyCollection<double>)frequencies).Count;
            LogarithmicFrequencyAxis reference = new LogarithmicFrequencyAxis(frequencies[0], frequencies[count - 1], count);
            return MatchesAxis(frequencies, reference);
        }

        private bool MatchesAxis(FrequencyAxis frequencies, FrequencyAxis reference)
        {
            for (int iter = 0; iter < ((IReadOnlyCollection<double>)frequencies).Count; ++iter)
            {
                // The tolerance is relative to each axis value, so it scales with frequency.
                if (Math.Abs(frequencies[iter] - reference[iter]) / frequencies[iter] > 1e-8)
                {
                    return false;
                }
            }

            return true;
        }

        private static double StepInOctaves(FrequencyAxis frequencies)
        {
            // Step between the first two points in octaves, e.g. 100 to 200 gives 1; the axis
            // needs at least two points.
            return Math.Log(frequencies[1] / frequencies[0], 2d);
        }

        private void CopyEdges(DecibelSpectrum source, DecibelSpectrum target, int count)
        {
            // Copies the first and the last count bins from source to target; with count 0 neither
            // loop runs.
            for (int iter = 0; iter < count; ++iter)
            {
                target[iter] = source[iter];
            }

            for (int iter = target.Count - count; iter < target.Count; ++iter)
            {
                target[iter] = source[iter];
            }
        }
        #endregion Private Methods
    }
}
