/*
 * Exported factory that builds an OverLimitMemoryWarningState for the given channel groups and
 * filter set, sharing one GUI framework for notifications. Each call subscribes a new state to
 * both objects.
 */
using System.ComponentModel.Composition;
using sssogi;

/// <summary>
/// Exported object that provides user communication in case the optimization cannot be started due
/// to memory requirements.
/// </summary>
[Export]
[Export(typeof(IMemoryWarningStateFactory))]
public class MemoryWarningStateFactory : IMemoryWarningStateFactory
{
	private readonly IGuiFramework guiFramework;

	[ImportingConstructor]
	public MemoryWarningStateFactory(IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;
	}

	public IMemoryWarningState CreateMemoryWarningState(FilterChannelGroups filterChannelGroups, IFilterSet receiverDistributionDataObject)
	{
		return new OverLimitMemoryWarningState(filterChannelGroups, receiverDistributionDataObject, this.guiFramework);
	}
}
