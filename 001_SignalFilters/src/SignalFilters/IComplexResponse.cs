using System.Numerics;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the members for a mono-recursive order filter capable to drive the biquad DGD filter, as an slave filter.
    /// </summary>
    public interface IComplexResponse : IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        /// <summary>
        /// Requests the complex frequency response of the class instance.
        /// </summary>
        /// <param name="frequency">The discrete, normalized frequency, to retrieve the requested mono-recursive filter's complex evaluated frequency response from.</param>
        /// <returns>Its complex frequency response (C# System Numberics Library).</returns>
        Complex Response(double frequency);
    }
}
