namespace SignalFilters
{
    /// <summary>
    ///     Defines the different grid types as request parameters for the magnitude response visualizer class.
    /// </summary>
    public enum Spacing
    {
        /// <summary>
        ///     The legacy (fast & high resolution) grid variant.
        /// </summary>
        Linear,
        /// <summary>
        ///     The native (slow & domain specific) grid variant.
        /// </summary>
        Logarithmic,
        /// <summary>
        ///     The moderate (slow & domain specific) grid variant.
        /// </summary>
        Stepped
    }
}
