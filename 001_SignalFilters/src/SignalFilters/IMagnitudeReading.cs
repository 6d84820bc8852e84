using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel; 
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines all properties of a linear axis in time domain.
    /// </summary>
    public interface IMagnitudeReading : IObservable, SignalCore.IBase
    {
        /// <summary>
        ///     Gets the time when the samples occur.
        /// </summary>
        /// <value>Requests times occurring by the supplied number of sample points.</value>
        double Magnitude { get; }
    }
}
