using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a biquad filter.
    /// </summary>
    public interface IResponseModel
    {
        /// <summary>
        ///     Requests the complex filter frequency response for the given array of calibrated frequencies.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <returns>The requested, complex frequency response, for the supplied calibrated frequencies.</returns>
        Complex[] Evaluate(double[] frequencies);
    }
}
