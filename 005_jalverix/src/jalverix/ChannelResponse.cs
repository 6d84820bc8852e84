/*
 * Holds an offset and a list of filter coefficients for one speaker array, both read-only after
 * construction.
 */
using System.Collections.Generic;

namespace jalverix
{
    public class ChannelResponse {
        private readonly double offset;
        /// <summary>
        /// Stored as passed, not copied, so later changes to the caller's list show through
        /// Responses.
        /// </summary>
        private readonly System.Collections.Generic.List<s4si.IFilterCoefficient> responses;
        internal ChannelResponse(double offset, System.Collections.Generic.List<s4si.IFilterCoefficient> responses) {
            this.offset = offset;
            this.responses = responses;
        }
        internal double Offset {
            get {
                return offset;
            }
        }
        internal System.Collections.Generic.List<s4si.IFilterCoefficient> Responses {
            get {
                return responses;
            }
        }
    }
}
