/*
 * Exported provider that returns a new ReceiverAreaSink on every GetFilterBank call.
 */
using System.ComponentModel.Composition;
using BRASATRA.ObjectModel.Data_Processing_Logic;

[Export]
[Export(typeof(IFilterBankProvider))]
public class DataStoreFactory : IFilterBankProvider
{
    public IFilterSet GetFilterBank()
    {
        return new ReceiverAreaSink();
    }
}
