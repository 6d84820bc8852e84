/*
 * An MEF-exported factory that wraps a channel list and name in a new ReceiverGroup2, returned as
 * a ChannelGroupDefinition.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

[Export]
public class ReceiverSetFactory : IVenueItemFactory
{
    #region IVenueItemFactory Members

    public ChannelGroupDefinition CreateReceiverSet(IEnumerable<ChannelInfo> channels, string name)
    {
        return new ReceiverGroup2(channels, name);
    }

    #endregion
}
