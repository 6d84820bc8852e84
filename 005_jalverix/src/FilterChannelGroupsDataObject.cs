/*
 * A dynamic-input data object that implements FilterChannelGroups as a list of channel group
 * definitions.
 */
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal partial class FilterChannelGroupsDataObject : DataObjectBase,
                                                       FilterChannelGroups,
                                                       IDataObject
{
    /// <summary>
    /// Created once and returned directly by Items, so callers edit this list in place and cannot
    /// replace it.
    /// </summary>
    private readonly List<ChannelGroupDefinition> items = new List<ChannelGroupDefinition>();

    #region Constructors

    public FilterChannelGroupsDataObject()
        : base(DataObjectType.DynamicInput)
    {
    }

    #endregion

    #region FilterChannelGroups Members

    public IList<ChannelGroupDefinition> Groups
    {
        get { return items; }
    }

    #endregion
}
