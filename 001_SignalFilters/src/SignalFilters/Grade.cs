namespace SignalFilters
{
    /// <summary>
    ///     Defines the possible signs which can be used to neutralize the gain offset of a Chebyshev I filter.
    /// </summary>
    public enum Grade
    {
        /// <summary>
        ///     Uses a neutralizing sign of -1.
        /// </summary>
        MinusOne,
        /// <summary>
        ///     Uses a neutralizing sign of +1.
        /// </summary>
        PlusOne,
        /// <summary>
        ///     Uses a neutralizing sign of -2.
        /// </summary>
        MinusTwo,
        /// <summary>
        ///     Uses a neutralizing sign of +2.
        /// </summary>
        PlusTwo,
        /// <summary>
        ///     Uses a neutralizing sign of -3.
        /// </summary>
        MinusThree,
        /// <summary>
        ///     Uses a neutralizing sign of +3.
        /// </summary>
        PlusThree,
        /// <summary>
        ///     Uses a neutralizing sign of 0.
        /// </summary>
        Zero
    }
}
