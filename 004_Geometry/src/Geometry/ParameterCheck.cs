namespace Utils
{
    /// <summary>
    /// Argument guards.
    /// </summary>
    public static class ParameterCheck
    {
        /// <summary>
        /// Throws when the parameter is null.
        /// </summary>
        public static void ParameterNotNull(object parameter, string name)
        {
            if (parameter == null)
                throw new System.ArgumentNullException(name);
        }
    }
}
