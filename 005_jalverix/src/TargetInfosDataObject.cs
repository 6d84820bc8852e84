/*
 * Data object of type 3 holding the data-source list exposed through IOptimizerInputs; the list
 * starts empty and only this class can replace it.
 */
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class TargetInfosDataObject : DataObjectBase, IOptimizerInputs, IDataObject
{
	private IList<DataSource> targetInfos;

	public IList<DataSource> TargetInfos
	{
		get
		{
			return targetInfos;
		}
		private set
		{
			targetInfos = value;
		}
	}

	public TargetInfosDataObject()
		: base((DataObjectType)3)
	{
		TargetInfos = new List<DataSource>();
	}
}
