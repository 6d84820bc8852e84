namespace SignalFilters
{
    /// <summary>
    ///     Defines the possible filter types.
    /// </summary>
    public enum ResponseKind
    {
        /// <summary>
        ///     Butterworth filter transformation.
        /// </summary>
        Magnitude,
        /// <summary>
        ///     Bessel filter transformation.
        /// </summary>
        Phase,
        /// <summary>
        ///     Chebyshev I filter transformation.
        /// </summary>
        GroupDelay,
        /// <summary>
        /// Used by the biquad DGD compensator. It is separately implemented and mustn't directly be
        /// used on other prototype filters.
        /// </summary>
        Attenuation
    }
}
