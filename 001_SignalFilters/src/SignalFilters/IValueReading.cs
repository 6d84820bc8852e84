using System;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines a single observable value reading.
    /// </summary>
    public interface IValueReading : IObservable, SignalCore.IBase
    {
        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <value>The value.</value>
        double Value { get; }
    }
}
