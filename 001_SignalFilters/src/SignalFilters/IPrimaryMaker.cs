using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the members of a linear discretised axis operating in frequency axis mode.
    /// </summary>
    public interface IPrimaryMaker
    {
        /// <summary>
        ///     Creates a new generic axis based on supplied frequency axis variant.
        /// </summary>
        /// <param name="frequencyReference">The frequency axis instance, used for the axis generation.</param>
        /// <returns>The created axis.</returns>
        IPrimarySource Make(SignalCore.Signal frequencyReference);
    }
}
