/*
 * Filter1D data object holding one nssp result; its setter only stores the value, so
 * ResultCalculator brackets the write with xerg and xerj.
 */
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Interfaces;

internal class ResultHolder : DataObjectBase
{
    private nssp result;

    public ResultHolder() : base(DataObjectType.Filter1D)
    {

    }

    public nssp Result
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
