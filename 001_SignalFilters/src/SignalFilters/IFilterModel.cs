using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the parameters and members of a 2nd or higher order prototype filter.
    /// </summary>
    public interface IFilterModel : IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        /// <summary>
        ///     Gets or sets the actual and final filter eigen frequency.
        /// </summary>
        /// <value>The filter eigen frequency.</value>
        double Bandwidth { get; set; }
        /// <summary>
        ///     Gets or sets the type of the filter the eigen frequency is actually applied to.
        /// </summary>
        /// <value>The type of the filter.</value>
        Db Shape { get; set; }
        /// <summary>
        ///     Gets or sets a value indicating whether the Chebyshev filter selectivity parameter
        ///     should be normalized as being allowed to swing from one to the other stopband.
        /// </summary>
        /// <value><c>true</c> if Chebyshev selectivity is normalized; <c>false</c> to keep it absolute.</value>
        bool IsEnabled { get; set; }
        /// <summary>
        ///     Gets or sets a value indicating whether the filter cutoff frequency should be normalized to the passband slope point.
        /// </summary>
        /// <value><c>true</c> if cutoff frequency is normalized; <c>false</c> if maximum slope frequency is adjusted.</value>
        bool IsNormalized { get; set; }
        /// <summary>
        ///     Adds or replaces the passive 1st order network at the request sub-filter frequency element.
        /// </summary>
        /// <param name="index">The index, denoting where to set the passive network.</param>
        /// <param name="passive">if set to <c>true</c>, make this an passive network; otherwise, an active network.</param>
        void SetFlag(int index, bool passive);
        /// <summary>
        ///     Determines whether the sub-filter element at the supplied index is passive.
        /// </summary>
        /// <param name="index">Index of the sub-filter element to be checked.</param>
        /// <returns>
        ///     <c>true</c> if this instance is passive at the specified index; otherwise, <c>false</c>.
        /// </returns>
        bool GetFlag(int index);
        /// <summary>
        ///     Removes the sub-filter element at the specified index.
        /// </summary>
        /// <param name="index">The index, where to remove the sub-filter element.</param>
        void Reset(int index);
        /// <summary>
        ///     Requests the amount of sub-filters that build up this instance.
        /// </summary>
        /// <returns>The amount of sub-filters that build up this instance.</returns>
        int Count();
    }
}
