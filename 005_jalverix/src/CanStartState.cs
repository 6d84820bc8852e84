/*
 * Tracks whether an optimization may start, which is the case whenever the watched IPlayable is
 * not playing. The value is recomputed in the constructor and on each Completed event.
 * CanStartChanged is queued through the GUI framework's BeginInvoke only when the value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using sssogi;

/// <summary>
/// Provides the information if the optimization can be started depending on the state of the receivers.
/// </summary>
internal class CanStartState : ICanStartState
{
	private readonly IPlayable playable;

	private readonly IGuiFramework guiFramework;

	private bool canStart;
	
	private Action canStartChanged;

	public CanStartState(IPlayable receiverDistribution, IGuiFramework guiFramework)
	{
		ArgumentGuard.NotNull(receiverDistribution, nameof(receiverDistribution));
		ArgumentGuard.NotNull(guiFramework, nameof(guiFramework));

		this.guiFramework = guiFramework;
		this.playable = receiverDistribution;
		this.playable.Completed += this.UpdateState;

		// canStart begins as false, so an initial recompute that finds the playable idle queues
		// exactly one change notification.
		this.UpdateState();
	}

	public bool CanStart => this.canStart;

	public event Action CanStartChanged
	{
		add
		{
			this.canStartChanged = (Action)Delegate.Combine(this.canStartChanged, value);
		}

		remove
		{
			this.canStartChanged = (Action)Delegate.Remove(this.canStartChanged, value);
		}
	}

	/// <summary>
	/// Updates the state.
	/// </summary>
	private void UpdateState()
	{
		bool value = this.ComputeCanStart();
		if (value != this.canStart)
		{
			this.canStart = value;
			this.guiFramework.BeginInvoke(this.RaiseCanStartChanged);
		}
	}

	private bool ComputeCanStart()
	{
		return !this.playable.IsPlaying;
	}

	private void RaiseCanStartChanged()
	{
		EventHelper.Raise(this.canStartChanged);
	}
}
