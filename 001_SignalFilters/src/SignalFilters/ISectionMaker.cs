using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the members of a linear discretised axis operating in phase axis mode.
    /// </summary>
    public interface ISectionMaker
    {
        /// <summary>
        ///     Creates a new generic phase axis based on supplied frequency axis variant.
        /// </summary>
        /// <param name="frequencyReference">The frequency axis instance, used for the phase axis (X-axis) generation.</param>
        /// <returns>The created phase axis.</returns>
        IMeasurable Create(SignalCore.Signal frequencyReference);
    }
}
