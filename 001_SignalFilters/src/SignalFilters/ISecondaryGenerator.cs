using System.Collections.Generic; using nl = System.Linq;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the members of a linear discretised axis operating in time axis mode.
    /// </summary>
    public interface ISecondaryGenerator
    {
        
        /// <summary>
        ///     Creates a new generic time axis based on supplied frequency axis variant.
        /// </summary>
        /// <param name="setting">The axis setting.</param>
        /// <param name="low">The lower signal.</param>
        /// <param name="level">The center signal.</param>
        /// <param name="high">The upper signal.</param>
        /// <param name="rank">The gate.</param>
        /// <returns>The created time axis.</returns>
        ISecondarySource Generate(ChoiceSetting setting, SignalCore.Signal low, SignalCore.Signal level, SignalCore.Signal high, SignalCore.Gate rank);
        /// <summary>
        /// Gets the available, linear filter type descriptors.
        /// </summary>
        /// <value>The available, linear filter type descriptors.</value>
        IReadOnlyList<Category> Categories { get; }

    }
}
