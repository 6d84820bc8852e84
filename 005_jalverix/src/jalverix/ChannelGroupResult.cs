/*
 * Wraps the responses computed for every channel group at one receiver point, with one entry per
 * group in speaker-array order.
 */
using System.Collections.Generic;

namespace jalverix
{
    public class ChannelGroupResult
    {
        private List<ChannelResponse> channels;

        public ChannelGroupResult(List<ChannelResponse> channels)
        {
            Channels = channels;
        }

        public List<ChannelResponse> Channels
        {
            get { return channels; }
            set { channels = value; }
        }
    }
}
