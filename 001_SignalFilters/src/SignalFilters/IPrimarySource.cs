using nl = System.Linq;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines all properties of a linear axis in frequency domain.
    /// </summary>
    public interface IPrimarySource : IMagnitudeReading, IObservable, SignalCore.IBase
    {
        /// <summary>
        ///     Gets the center frequency of a linear axis. 
        /// </summary>
        /// <value>Requests the center frequency of the linear axis.</value>
        SignalCore.Signal Magnitude { get; }
    }
}
