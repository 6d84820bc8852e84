// Each band's response through 001_SignalFilters' filter classes (peak, shelves, Butterworth passes):
// the dB curve is 20·log10 of the magnitude of their complex response. The passes take their order from the
// chosen slope (6 dB/octave per order).
using System;
using System.Linq;
using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
using SignalFilters;

namespace BRASATRA.GUI.VirtualEQ.GuiInterfaces
{
    public partial class BandSettings : IFilterResponse
    {
        public double TransferFunction(double hz, double scale)
        {
            System.Numerics.Complex response;
            switch (type)
            {
                case FilterKind.Bell:
                    response = new PeakSymmetricFilter { CenterFrequency = frequency, QualityFactor = qFactor, Gain = new Db(gain) }.Response(hz);
                    break;
                case FilterKind.LowShelf:
                    response = new LowShelfFilter { ShelvingFrequency = frequency, Gain = new Db(gain) }.Response(hz);
                    break;
                case FilterKind.HighShelf:
                    response = new HighShelfFilter { ShelvingFrequency = frequency, Gain = new Db(gain) }.Response(hz);
                    break;
                case FilterKind.HighPass:
                    response = new ButterworthHighPassFilter { CriticalFrequency = frequency, Order = SlopeOrder }.Response(hz);
                    break;
                default:
                    response = new ButterworthLowPassFilter { CriticalFrequency = frequency, Order = SlopeOrder }.Response(hz);
                    break;
            }
            return scale * 20 * Math.Log10(response.Magnitude);
        }

        private int SlopeOrder => Math.Max(1, (int)Math.Round(slopeList.ElementAt(selectedSlopeIndex) / 6));
    }
}

namespace BRASATRA.GUI.VirtualEQ.Model
{
    public partial class HostContext
    {
        /// <summary>
        /// The summed response in dB at a frequency: the global gain plus each active band (only the solo
        /// bands while any band is solo). The channel names the summed path the chart draws.
        /// </summary>
        public double TotalResponse(double frequency, int channel)
        {
            bool anySolo = false;
            foreach (BandSettings band in Bands) anySolo |= band.Solo;
            double sum = globalGain.Value;
            foreach (BandSettings band in Bands)
            {
                if (band.Active && (!anySolo || band.Solo))
                {
                    sum += band.TransferFunction(frequency, 1.0);
                }
            }
            return sum;
        }

    }
}
