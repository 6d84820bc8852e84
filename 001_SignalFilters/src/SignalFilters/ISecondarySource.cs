using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the interaction with linear axis settings from a group delay (time) domain perspective.
    /// </summary>
    public interface ISecondarySource : ILevelReading, IObservable, SignalCore.IBase
    {
        /// <summary>
        /// Gets a flag telling the recommended number of sample points.
        /// </summary>
        /// <value>The recommended number of sample points.</value>
        ChoiceSetting Category { get; }
        /// <summary>
        /// Gets a flag telling whether the number of sample points should be internally capped to the above value.
        /// </summary>
        /// <value>The flag telling whether the number of sample points should be internally capped to the above value.</value>
        SignalCore.Signal Low { get; }
        /// <summary>
        /// Gets the center frequency.
        /// </summary>
        /// <value>The center frequency.</value>
        SignalCore.Signal Level { get; }
        /// <summary>
        /// Gets the start frequency.
        /// </summary>
        /// <value>The start frequency.</value>
        SignalCore.Signal High { get; }
        /// <summary>
        /// Gets the recommended number of sample points.
        /// </summary>
        /// <value>The number of sample points.</value>
        SignalCore.Gate Rank { get; }
    }
}
