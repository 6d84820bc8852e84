/*
 * Exported factory that creates a new ReceiversInAreasTracker on each call, subscribing it to the
 * given filter set and using the shared GUI framework for its notifications.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported object that provides functionality to update the number of contributing receivers when
/// the information on the area of calculation changes.
/// </summary>
[Export]
[Export(typeof(DistributionFactory))]
public class ReceiversInAreasTrackerFactory : DistributionFactory
{
	private readonly IGuiFramework guiFramework;

	[ImportingConstructor]
	public ReceiversInAreasTrackerFactory(IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;
	}

	public IReceiversInAreasTracker CreateReceiversInAreasTracker(IFilterSet receiverDistributionDataObject)
	{
		return new ReceiversInAreasTracker(receiverDistributionDataObject, this.guiFramework);
	}
}
