namespace SignalFilters
{
    /// <summary>
    ///     Defines the possible filter variants.
    /// </summary>
    public enum Sequence
    {
        /// <summary>
        ///     A very moderate gain filter. Out-of-band components might be suppressed by less than 3 dB.
        /// </summary>
        Zeroth,
        /// <summary>
        ///     Provides an optimum time/frequency domain response.
        /// </summary>
        First,
        /// <summary>
        ///     Provides an maximum suppression of outband components, while still maintaining group delay negative.
        /// </summary>
        Second,
        /// <summary>
        ///     A group delay neutral filter is being implemented. No effect
        ///     on the complex frequency response is expected. It's listed here for reason of completeness.
        /// </summary>
        Third
    }
}
