/*
 * Filter1D data object holding one ChannelResult frame; its setter stores the value without
 * raising any notification.
 */
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Interfaces;

internal class FrameHolder : DataObjectBase
{
    private ChannelResult frame;

    public FrameHolder() : base(DataObjectType.Filter1D)
    {

    }

    public ChannelResult Frame
    {
        get
        {
            return this.frame;
        }
        set
        {
            this.frame = value;
        }
    }
}
