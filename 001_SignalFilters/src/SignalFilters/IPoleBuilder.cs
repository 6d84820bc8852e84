namespace SignalFilters
{
    /// <summary>
    ///     Defines the members of a specific Chebyshev prototype filter transformation.
    /// </summary>
    public interface IPoleBuilder
    {
        /// <summary>
        ///     Delivers a specific transformed (or prototype) Chebyshev filter.
        /// </summary>
        /// <param name="filterCutOffFrequency">The filter cut off frequency.</param>
        /// <param name="filterDegree">The filter degree.</param>
        /// <returns>The prototype representation of the requested Chebyshev filter order.</returns>
        FrequencyLabel BuildPoles(double filterCutOffFrequency, int filterDegree);
    }
}
