using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using s4ut;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the types of discretized axes, outgoing from frequency, linear axis mode, for each list entry.
    /// </summary>
    public enum Category
    {
        /// <summary>
        ///     Defines an invalid "axis."
        /// </summary>
        Low,
        /// <summary>
        ///     Defines a frequency axis with a defined center frequency.
        /// </summary>
        Mid,
        /// <summary>
        ///     Defines a phase axis with a defined center frequency and being band limited, such as -π...π.
        /// </summary>
        High,
        /// <summary>
        ///     Defines a phase axis with a defined center frequency but being unlimited and unwrapped.
        /// </summary>
        Peak
    }
}
