/*
 * Warns when a run would need too much memory. The total channel count over all filter channel
 * groups is multiplied by the filter set's order count and compared with a fixed limit. Any
 * property change on either object triggers a recompute under a lock, and OverLimitChanged is
 * queued on the GUI framework only when the result changes. The constructor runs the same check
 * once, so IsOverLimit is valid right after construction.
 */
using System;
using System.ComponentModel;
using System.Linq;
using sssogi;

/// <summary>
/// Provides user communication in case the optimization cannot be started due
/// to memory requirements.
/// </summary>
internal class OverLimitMemoryWarningState : IMemoryWarningState
{
	/// <summary>
	/// Memory constraint for permitting optimization.
	/// </summary>
	private const int MemoryLimit = 30000;

	private readonly FilterChannelGroups filterChannelGroups;

	private readonly IFilterSet filterSet;

	private readonly IGuiFramework guiFramework;

	private readonly object syncRoot = new object();

	private bool isOverLimit;

	private Action overLimitChanged;

	public OverLimitMemoryWarningState(FilterChannelGroups filterChannelGroups, IFilterSet receiverDistributionDataObject, IGuiFramework guiFramework)
	{
		ArgumentGuard.NotNull(filterChannelGroups, nameof(filterChannelGroups));
		ArgumentGuard.NotNull(receiverDistributionDataObject, nameof(receiverDistributionDataObject));
		ArgumentGuard.NotNull(guiFramework, nameof(guiFramework));
		
		this.guiFramework = guiFramework;
		this.filterSet = receiverDistributionDataObject;
		this.filterChannelGroups = filterChannelGroups;

		this.filterChannelGroups.PropertyChanged += this.OnInputChanged;
		this.filterSet.PropertyChanged += this.OnInputChanged;
		
		// The handler ignores both of its arguments, so null is passed for this initial check.
		this.OnInputChanged(null, null);
	}

	public bool IsOverLimit => this.isOverLimit;

	public event Action OverLimitChanged
	{
		add
		{
			this.overLimitChanged = (Action)Delegate.Combine(this.overLimitChanged, value);
		}

		remove
		{
			this.overLimitChanged = (Action)Delegate.Remove(this.overLimitChanged, value);
		}
	}

	/// <summary>
	/// Method called each time the number of channels to be calculated or the number of receivers is updated.
	/// </summary>
	/// <param name="sender">
	/// Source of the event.
	/// </param>
	/// <param name="e">
	/// An argument that contains event-specific property value transfer object describing changes in the underlying objects.
	/// </param>
	private void OnInputChanged(object sender, PropertyChangedEventArgs e)
	{
		// The lock keeps the compute, compare and store steps together when both sources raise
		// events at once, so a single change is not reported twice.
		lock (this.syncRoot)
		{
			bool value = this.ComputeIsOverLimit();
			if (value != this.isOverLimit)
			{
				this.isOverLimit = value;
				this.guiFramework.BeginInvoke(this.RaiseOverLimitChanged);
			}
		}
	}

	private bool ComputeIsOverLimit()
	{
		// If the total product becomes too high, signal it.
		return this.filterChannelGroups.Groups.Sum(x => x.Count) * this.filterSet.OrderCount > OverLimitMemoryWarningState.MemoryLimit;
	}

	private void RaiseOverLimitChanged()
	{
		EventHelper.Raise(this.overLimitChanged);
	}
}
