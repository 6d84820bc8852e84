namespace SignalFilters
{
    /// <summary>
    ///     Defines a factory for the supported biquad filter.
    /// </summary>
    public interface IModelFactory
    {
        /// <summary>
        ///     Creates a new biquad filter.
        /// </summary>
        /// <returns>The created instance.</returns>
        IResponseModel CreateModel();
    }
}
