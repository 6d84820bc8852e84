using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the members of a jitter-free 2nd or higher order prototype filter.
    /// </summary>
    public interface IDesigner : IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        /// <summary>
        ///     Gets the complex frequency response, based on the supplied spectrum and calibrated frequencies.
        /// </summary>
        /// <param name="spectrum">The spectrum the response is based on.</param>
        /// <param name="frequencies">The calibrated frequencies.</param>
        /// <returns>The complex frequency response, based on the supplied calibrated frequencies.</returns>
        UnwrappedMagPhaseTransferFunction Design(ISpectrumVector spectrum, IFrequencyList frequencies);
    }
}
