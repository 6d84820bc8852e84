namespace SignalFilters
{
    /// <summary>
    /// Defines a rather unspecific member layout of a file based writer.
    /// </summary>
    internal interface IWriter
    {
        /// <summary>
        /// Writes to an arbitrary data source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="parent">The parent.</param>
        void Write(string source, QFlexFilterSet parent);
    }
}
