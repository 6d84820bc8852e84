/*
 * Builds frequency series through a private FrequencySeries subclass; both methods copy the values
 * into a new array, so the result does not share storage with the caller's collection or series,
 * and a value count differing from the frequency count throws ArgumentException.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SignalFilters
{
    /// <summary>
    /// Creates frequency series from a frequency list and values, or as copies of other series.
    /// </summary>
    [Export]
    public class SeriesFactory : IRationalFitter
    {
        public IResponseSet<d> FitSamples<d> (IFrequencyList frequencies, IEnumerable<d> values)
        {
            return new DefaultFrequencySeries<d>(frequencies, values.ToArray ());
        }

        public IResponseSet<d> FitSeries<d>(IMutableResponseSet<d> series)
        {
            return new DefaultFrequencySeries<d>(series.Frequencies, ((IEnumerable<d>)series).ToArray());
        }

        private class DefaultFrequencySeries<d> : FrequencySeries<d>, IResponseSet<d>
        {
            public DefaultFrequencySeries(IFrequencyList frequencies, d[] values) : base(frequencies, values)
            {
            }
        }
    }
}
