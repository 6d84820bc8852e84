using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks; using cm = System.Runtime.CompilerServices; using kd = System.Diagnostics;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using s4ut;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of an optional properties class
    ///     for a linear frequency calibration instance.
    /// </summary>
    public interface IFrequencyList : nc::IReadOnlyCollection<double>, nc::IEnumerable<double>, System.Collections.IEnumerable, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        /// <summary>
        ///     Gets a single calibrated frequency, based on the supplied index.
        /// </summary>
        /// <value>The requested calibrated frequency.</value>
        [cm::IndexerName("Frequency")]
        double this[int i] { get; }
        /// <summary>
        ///     Gets the type of the scaling variant the frequency calibration instance is compiling to.
        /// </summary>
        /// <value>The type of the scaling variant the frequency calibration instance is compiling to.</value>
        Spacing Spacing { get; }
        /// <summary>
        ///     Determines whether the supplied calibrated frequencies instance matches this instance.
        /// </summary>
        /// <param name="frequencies">The supplied frequencies.</param>
        /// <returns>
        ///     <c>true</c> if frequencies match this instance; otherwise, <c>false</c>.
        /// </returns>
        bool Matches(IFrequencyList frequencies);
    }
}
