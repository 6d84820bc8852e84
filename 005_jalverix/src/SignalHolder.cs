/*
 * FrequencyResponse data object holding one FilterGains value.
 */
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.SignalProc.FR;

internal class SignalHolder : DataObjectBase
{
    private FilterGains signal;

    public SignalHolder() : base(DataObjectType.FrequencyResponse)
    {

    }

    public FilterGains Signal
    {
        get
        {
            return this.signal;
        }
        set
        {
            this.signal = value;
            // Unlike the other holders, storing a value here calls EndUpdate immediately.
            this.EndUpdate();
        }
    }
}
