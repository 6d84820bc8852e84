using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the interaction with linear axis settings from a phase axis perspective.
    /// </summary>
    public interface IMeasurable : IValueReading, IObservable, SignalCore.IBase
    {
        /// <summary>
        /// Gets the recommended center frequency.
        /// </summary>
        /// <value>The recommended center frequency.</value>
        SignalCore.Signal Value { get; }
    }
}
