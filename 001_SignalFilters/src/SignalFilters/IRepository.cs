using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational member to create new, linear and frequency calibrated,
    ///     one dimensional, time, phase or frequency domain based axes.
    /// </summary>
    /// <typeparam name="T">The type of the calibrated axis.</typeparam>
    public interface IRepository<T> where T : class, IObservable
    {
        /// <summary>
        ///     Creates new, linear and frequency calibrated,
        ///     one dimensional, time, phase or frequency domain based axes of the requested type.
        /// </summary>
        /// <param name="settings">Defines the specific axis characteristics.</param>
        /// <returns>The created axes.</returns>
        SignalCore.Collection<T> Query(ISourceStore settings);
    }
}
