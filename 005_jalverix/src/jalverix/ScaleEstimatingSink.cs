/*
 * Computes one scale spectrum from the Target designs. Each update walks the bins of the first
 * receiver response's axis and, per bin, takes the geometric mean of the summed channel power over
 * all groups of every Target design, storing its square root as a complex value in the output
 * spectrum. Designs and result items are matched by index, and within a group each coefficient is
 * paired with the receiver response at its running position. The constructor also records designs,
 * results and responses as receivers in InputLinks, with the output as its target.
 */
using s4ob;
using s4si;
using System.Collections.Generic;
using System.Numerics;

namespace jalverix
{
    internal class ScaleEstimatingSink : OptimizerBase
    {
        #region Private Members

        private readonly IFilterDesignCollection designs;
        private readonly ResultSource results;
        private readonly ReceiverResponseSet responses;
        private readonly SpectrumDataObject output;
        private readonly ReceiverCollection inputLinks;

        #endregion
        #region Public Constructors

        public ScaleEstimatingSink(IFilterDesignCollection designs, ResultSource results, ReceiverResponseSet responses, SpectrumDataObject output)
            : base(output)
        {
            inputLinks = new ReceiverCollection();
            this.designs = designs;
            this.results = results;
            this.responses = responses;
            this.output = output;
            Update(this.designs);
            Update(this.results);
            Update(this.responses);
            inputLinks.Receivers.Add(this.designs);
            inputLinks.Receivers.Add(this.results);
            inputLinks.Receivers.Add(this.responses);
            inputLinks.Output = this.output;
            RegisterHandler();
        }
        #endregion Public Constructors

        #region Public Properties

        internal ReceiverCollection InputLinks
        {
            get
            {
                return inputLinks;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> inputs)
        {
            output.BeginUpdate();
            // The spectrum uses the first receiver response's axis, so every response is taken to
            // share it.
            ComplexSpectrum spectrum = new ComplexSpectrum(responses.ReceiverResponses[0].Frequencies);

            for (int iter = 0; iter < spectrum.Count; ++iter)
            {
                spectrum[iter] = new ComplexValue(ComputeLevel(iter));
            }

            output.Spectrum = spectrum;
            output.EndUpdate();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Computes the mean level of all target groups at one frequency.
        /// </summary>
        private double ComputeLevel(int frequencyIndex)
        {
            double logResult = 0d;
            int count = 0;

            for (int iter = 0; iter < designs.Designs.Count; ++iter)
            {
                if (designs.Designs[iter].Kind == InputKind.Target)
                {
                    foreach (ChannelGroupResult i in results.Items[iter].Groups)
                    {
                        logResult += ComputeLogPower(i, frequencyIndex);
                        ++count;
                    }
                }
            }
            // With no Target groups the level defaults to 1 instead of dividing by zero.
            if (count == 0)
            {
                return 1d;
            }
            // Example: powers 4 and 16 give ln 4 + ln 16 = ln 64; divided by 2 and exponentiated
            // that is 8, the geometric mean power, and √8 ≈ 2.83 is the level.
            return System.Math.Sqrt(System.Math.Exp(logResult / count));
        }

        /// <summary>
        /// Computes the logarithm of the summed power of one group at one frequency.
        /// </summary>
        private double ComputeLogPower(ChannelGroupResult group, int frequencyIndex)
        {
            // index restarts at 0 for each group but keeps counting across its channels, so the
            // n-th coefficient of the group meets the n-th receiver response.
            int index = 0;
            double power = 0d;

            foreach (ChannelResponse i in group.Channels)
            {
                Complex sum = new Complex(0d, 0d);
                foreach (IFilterCoefficient j in i.Coefficients)
                {
                    sum += j[frequencyIndex] * responses.ReceiverResponses[index][frequencyIndex];
                    ++index;
                }
                power += sum.Magnitude * sum.Magnitude;
            }
            // A group with zero power at this bin gives negative infinity, which drives the mean
            // level for that bin to zero.
            return System.Math.Log(power);
        }
        #endregion
    }
}
