/*
 * Filter1D data object holding one AmplitudeSpectrum result; its setter only stores the value, so
 * ResultCalculator brackets the write with BeginUpdate and EndUpdate.
 */
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Interfaces;

internal class ResultHolder : DataObjectBase
{
    private AmplitudeSpectrum result;

    public ResultHolder() : base(DataObjectType.Filter1D)
    {

    }

    public AmplitudeSpectrum Result
    {
        get
        {
            return this.result;
        }
        set
        {
            this.result = value;
        }
    }
}
