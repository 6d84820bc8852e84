using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the interaction with linear axis settings from a frequency domain perspective.
    /// </summary>
    public interface ILevelReading : IObservable, SignalCore.IBase
    {
        /// <summary>
        /// Gets the recommended scale type, used at axis creation.
        /// </summary>
        /// <value>The recommended scale type, used at axis creation.</value>
        Category Category { get; }
        /// <summary>
        /// Gets the desired phase shifting factor. It can be used, in order to shift the phase wrapping point of a phase axis.
        /// </summary>
        /// <value>The desired phase shifting factor.</value>
        double Low { get; }
        /// <summary>
        /// Gets the center frequency.
        /// </summary>
        /// <value>The center frequency.</value>
        double Level { get; }
        /// <summary>
        /// Gets the start frequency.
        /// </summary>
        /// <value>The start frequency.</value>
        double High { get; }
        /// <summary>
        /// Gets the recommended number of sample points.
        /// </summary>
        /// <value>The number of sample points.</value>
        int Rank { get; }
    }
}
