/*
 * A dynamic-input data object that serves the AvailableIirFilters contract with a list of receiver
 * group sets, which starts empty.
 */
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class ReceiverGroupsDataObject : DataObjectBase,
                                          AvailableIirFilters,
                                          IDataObject
{
    #region Constructors

    public ReceiverGroupsDataObject()
        : base(DataObjectType.DynamicInput)
    {
        ReceiverSets = new List<ReceiverGroupSet>();
    }

    #endregion

    #region AvailableIirFilters Members

    public IList<ReceiverGroupSet> ReceiverSets { get; private set; }

    #endregion
}
