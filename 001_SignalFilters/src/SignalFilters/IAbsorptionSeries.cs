namespace SignalFilters
{
    /// <summary>
    /// Absorption coefficients, one in [0, 1] per frequency.
    /// </summary>
    public interface IAbsorptionSeries : IResponseSet<double>
    {
    }
}
