/*
 * Declares a class that holds no state and defines no behavior beyond construction.
 */
namespace SignalFilters
{
    public class SignalUtilities
    {
        /// <summary>
        /// The constructor takes no arguments and does no work.
        /// </summary>
        public SignalUtilities()
        {
        }
    }
}
