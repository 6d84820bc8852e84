/*
 * Derives a three-way computation state from two data objects, a main calculation output and a
 * final calculation output. A StateChanged event from either object triggers a recompute under a
 * lock, and StateChanged is queued on the GUI framework only when the value differs. The
 * constructor runs the same step once.
 */
using System;
using sssogi;

/// <summary>
/// Provides information whether the simulation is running, ready for optimization or not ready.
/// </summary>
internal class OptimizationStateTracker : IOptimizationState
{
	private readonly object syncRoot = new object();

	private readonly IDataObject mainOutput;

	private readonly IDataObject finalOutput;

	private readonly IGuiFramework guiFramework;

	private ComputationStates state;

	private Action stateChanged;

	public OptimizationStateTracker(IDataObject mainCalculationOutput, IDataObject finalCalculationOutput, IGuiFramework guiFramework)
	{
		ArgumentGuard.NotNull(mainCalculationOutput, nameof(mainCalculationOutput));
		ArgumentGuard.NotNull(finalCalculationOutput, nameof(finalCalculationOutput));
		ArgumentGuard.NotNull(guiFramework, nameof(guiFramework));

		this.guiFramework = guiFramework;
		this.finalOutput = finalCalculationOutput;
		this.mainOutput = mainCalculationOutput;

		this.finalOutput.StateChanged += this.OnOutputStateChanged;
		this.mainOutput.StateChanged += this.OnOutputStateChanged;

		this.OnOutputStateChanged(null, null);
	}

	public ComputationStates State => this.state;

	public event Action StateChanged
	{
		add
		{
			this.stateChanged = (Action)Delegate.Combine(this.stateChanged, value);
		}

		remove
		{
			this.stateChanged = (Action)Delegate.Remove(this.stateChanged, value);
		}
	}

	private void OnOutputStateChanged(object sender, EventArgs e)
	{
		// The lock keeps the compute, compare and store steps together when both outputs report at
		// the same time.
		lock (this.syncRoot)
		{
			ComputationStates value = this.ComputeState();
			if (this.state != value)
			{
				this.state = value;
				this.guiFramework.BeginInvoke(this.RaiseStateChanged);
			}
		}
	}

	private ComputationStates ComputeState()
	{
		// Running requires both outputs to be calculating. Otherwise, Ready depends only on the
		// main output being valid: main Valid with final Calculating is Ready, while main
		// Calculating with final Valid is Invalid.
		if (this.finalOutput.State == DataObjectState.Calculating && this.mainOutput.State == DataObjectState.Calculating)
		{
			return ComputationStates.Running;
		}
		else if (this.mainOutput.State == DataObjectState.Valid)
		{
			return ComputationStates.Ready;
		}
		else
		{
			return ComputationStates.Invalid;
		}
	}

	private void RaiseStateChanged()
	{
		EventHelper.Raise(this.stateChanged);
	}
}
