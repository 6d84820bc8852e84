/*
 * Collects the per-point results of one listening area, in point order, as CoherenceSink stores
 * them in the session.
 */
using System.Collections.Generic;

namespace jalverix
{
    public class ReceiverGroup
    {
        private readonly List<ChannelGroupResult> groups;

        public ReceiverGroup(List<ChannelGroupResult> groups)
        {
            this.groups = groups;
        }

        public List<ChannelGroupResult> Groups
        {
            get { return groups; }
        }
    }
}
