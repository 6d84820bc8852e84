/*
 * Data object of base type 0 holding a replaceable list of filter channel groups; the list is null
 * until assigned.
 */
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class OptimalIirFilterSettings : DataObjectBase, IOptimalIirFilters, IDataObject
{
	private IList<FilterChannelGroup> filterSets;

	public OptimalIirFilterSettings()
		: base(0)
	{
	}

	public IList<FilterChannelGroup> Solution
	{
		get
		{
			return filterSets;
		}
		set
		{
			filterSets = value;
		}
	}
}
