using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// The content of a QFlex beam steering file: the device type (QFlex8 ... QFlex64) and the
    /// transfer functions of its drivers, woofers first, then tweeters.
    /// </summary>
    public class FilterDescription
    {
        public FilterDescription(string deviceType, IEnumerable<TransferFunctionData> transferFunctions)
        {
            Name2 = deviceType;
            TransferFunctions = transferFunctions;
        }

        /// <summary>
        /// The QFlex device type label.
        /// </summary>
        public string Name2 { get; }

        public IEnumerable<TransferFunctionData> TransferFunctions { get; }
    }
}
