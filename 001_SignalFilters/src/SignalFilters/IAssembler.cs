using System.Collections.Generic;
using nl = System.Linq;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a sub-biquad filter array, constructor.
    /// </summary>
    public interface IAssembler
    {
        /// <summary>
        ///     Gets a new sub-bi-quad filter array instance, based on the supplied collection of class instances.
        /// </summary>
        /// <param name="biquadSubFilters">The collection of parameters to construct a sub-bi-quad filter array instance from.</param>
        /// <returns>The instance, containing each of the unique bi-quad sub-filter instances.</returns>
        IFilterModel Assemble(System.Collections.Generic.ICollection<IComplexResponse> biquadSubFilters);
    }
}
