/*
 * Merges four state sources into the single status object the user interface binds to. CanStart,
 * Progress and State are read live from their sources, and DisplayState picks one summary from
 * them by priority. Each source event becomes a PropertyChanged with a fixed name, raised on
 * whichever thread the source used; the shown sources invoke their events through the GUI
 * framework.
 */
using System.ComponentModel;

/// <summary>
/// Combines the progress, start, optimization and memory warning states into one status.
/// </summary>
internal class OptimizationStatus : Computation
{
	private readonly IProgressState progressState;
	
	private readonly ICanStartState canStartState;
	
	private readonly IOptimizationState optimizationState;
	
	private readonly IMemoryWarningState memoryWarningState;
	
	private PropertyChangedEventHandler propertyChanged;

	public OptimizationStatus(IProgressState progressState, ICanStartState canStartState, IOptimizationState optimizationState, IMemoryWarningState memoryWarningState)
	{
		ArgumentGuard.NotNull(progressState, nameof(progressState));
		ArgumentGuard.NotNull(canStartState, nameof(canStartState));
		ArgumentGuard.NotNull(optimizationState, nameof(optimizationState));
		ArgumentGuard.NotNull(memoryWarningState, nameof(memoryWarningState));

		this.memoryWarningState = memoryWarningState;
		this.optimizationState = optimizationState;
		this.canStartState = canStartState;
		this.progressState = progressState;
		
		this.progressState.ProgressChanged += this.OnProgressChanged;

		this.canStartState.CanStartChanged += this.OnCanStartChanged;
		this.optimizationState.StateChanged += this.OnStateChanged;
		this.memoryWarningState.OverLimitChanged += this.OnUserInfoChanged;
	}

	public bool CanStart => this.canStartState.CanStart;

	public double Progress => this.progressState.Progress;

	public ComputationStates State => this.optimizationState.State;

	/// <summary>
	/// Priority order is Running, then Invalid, then CannotStart, then MemoryWarning, then Ready.
	/// For example, a Ready state that cannot start shows CannotStart even when memory is over the
	/// limit.
	/// </summary>
	public StatusKind DisplayState
	{
		get
		{
			if (this.optimizationState.State == ComputationStates.Running)
			{
				return StatusKind.Running;
			}
			else if (this.optimizationState.State == ComputationStates.Invalid)
			{
				return StatusKind.Invalid;
			}
			else if (!this.CanStart)
			{
				return StatusKind.CannotStart;
			}
			else if (this.memoryWarningState.IsOverLimit)
			{
				return StatusKind.MemoryWarning;
			}
			else
			{
				return StatusKind.Ready;
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged
	{
		add
		{
			this.propertyChanged = (PropertyChangedEventHandler)System.Delegate.Combine(this.propertyChanged, value);
		}

		remove
		{
			this.propertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(this.propertyChanged, value);
		}
	}

	/// <summary>
	/// UserInfoMessage is also raised after state and can-start changes, so a listener on that one
	/// name hears every change that can alter DisplayState.
	/// </summary>
	private void OnUserInfoChanged()
	{
		this.RaisePropertyChanged("UserInfoMessage");
	}

	private void OnStateChanged()
	{
		this.RaisePropertyChanged("ComputationState");
		this.OnUserInfoChanged();
	}

	private void OnCanStartChanged()
	{
		this.RaisePropertyChanged("CanStart");
		this.OnUserInfoChanged();
	}

	private void OnProgressChanged()
	{
		this.RaisePropertyChanged("OptimizationProgress");
	}

	private void RaisePropertyChanged(string forwardedPropertyName)
	{
		// The names raised are ComputationState, CanStart, OptimizationProgress and
		// UserInfoMessage, and a binding must use exactly these names.
		if (this.propertyChanged != null)
		{
			this.propertyChanged(this, new PropertyChangedEventArgs(forwardedPropertyName));
		}
	}
}
