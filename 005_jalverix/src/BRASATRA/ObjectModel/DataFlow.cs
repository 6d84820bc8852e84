/*
 * Written from its callers (the first commit has no copy): the dataflow framework the optimiser is
 * built on. A data object (DataObjectBase) holds one stage's data and its state: it goes
 * Calculating while its producer writes it (BeginUpdate/ToBeUpdated), Valid when the write ends
 * (EndUpdate/Updated), Invalid when the write is aborted, and Stopped while it is suspended. The end
 * of a write raises Changed, and every sink that lists the object among its inputs and is active
 * then recomputes its own output on a worker thread (SinkBase.UpdateSink); a sink that starts listening
 * after one of its inputs has told of a change computes at once. A sink does not run while
 * one of its inputs is Stopped; Start on the data object resumes it and lets its sinks run. Reset
 * on a data object asks the sink that produces it to compute it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATRA.ObjectModel { }
namespace BRASATRA.ObjectModel.Interfaces { }
namespace BRASATRA.ObjectModel.Data_Processing_Abstraction { }
namespace BRASATRA.ObjectModel.Data_Processing_Logic { }
namespace BRASATRA.Utils.Signals { }
namespace BRASATRA.SignalProc.FR { }

namespace sssogi
{
	/// <summary>
	/// The host's GUI thread: actions given to BeginInvoke run there, in order.
	/// </summary>
	public interface IGuiFramework
	{
		void BeginInvoke(Action action);
	}
}

public enum DataObjectType
{
	None,
	Data,
	DynamicInput,
	Parameter,
	Filter1D,
	FrequencyResponse,
	OrderedFiltersData,
	Result,
	Create,
	Properties,
	Persistent,
	Transient,
	TransferFunction,
	NeedsSynchronization
}

public enum DataObjectState
{
	Invalid,
	Valid,
	Calculating,
	Stopped
}

public interface IDataObject : INotifyPropertyChanged
{
	DataObjectState State { get; }

	double Progress { get; }

	event EventHandler StateChanged;

	/// <summary>Raised when a write ends (the data changed); the sinks fed by this object recompute.</summary>
	event Action Changed;

	/// <summary>Raised by Reset: the sink that produces this object computes it again.</summary>
	event Action Recompute;

	/// <summary>Raised by Cancel: sinks working on or from this object stop their run.</summary>
	event Action Cancelled;

	void BeginUpdate();

	void EndUpdate();

	void CancelUpdate();

	void ToBeUpdated();

	void Updated();

	void Aborted();

	void SetProgress(float progress);
}

public abstract class DataObjectBase : IDataObject
{
	private readonly DataObjectType type;

	private DataObjectState state = DataObjectState.Invalid;

	private double progress;

	private bool suspended;

	private volatile bool hasChanged;

	private readonly object stateLock = new object();

	protected DataObjectBase(DataObjectType type)
	{
		this.type = type;
	}

	public DataObjectType Type => type;

	public DataObjectState State => state;

	public double Progress => progress;

	/// <summary>True once the object has told of a change; a sink that starts listening later catches up on it.</summary>
	internal bool HasChanged => hasChanged;

	public event PropertyChangedEventHandler PropertyChanged;

	public event EventHandler StateChanged;

	public event Action Changed;

	public event Action Recompute;

	public event Action Cancelled;

	public void BeginUpdate()
	{
		progress = 0d;
		SetState(DataObjectState.Calculating);
	}

	/// <summary>Ends a write: Valid (or Stopped while suspended) and the dependants are told.</summary>
	public void EndUpdate()
	{
		// A write made by a sink run that was stopped meanwhile is dropped, not published.
		if (SinkBase.CurrentRunCancelled)
		{
			CancelUpdate();
			return;
		}
		SetState(DataObjectState.Valid, DataObjectState.Stopped, null);
		RaiseChanged();
	}

	public void CancelUpdate()
	{
		SetState(DataObjectState.Invalid);
	}

	public void ToBeUpdated() => BeginUpdate();

	public void Updated() => EndUpdate();

	public void Aborted() => CancelUpdate();

	public void NotifyUpdated() => EndUpdate();

	public void Invalidate() => SetState(DataObjectState.Invalid);

	public void Validate() => SetState(DataObjectState.Valid);

	public void SetProgress(float value)
	{
		progress = value;
		OnPropertyChanged("Progress");
	}

	/// <summary>Holds the object Stopped: its sinks do not run until Start or Reset.</summary>
	public void Suspend()
	{
		SetState(DataObjectState.Stopped, DataObjectState.Stopped, true);
	}

	public void Pause() => Suspend();

	/// <summary>Resumes a suspended object and lets the sinks it feeds run.</summary>
	public void Start()
	{
		SetState(DataObjectState.Valid, DataObjectState.Valid, false);
		RaiseChanged();
	}

	/// <summary>Resumes the object and asks its producer to compute it again.</summary>
	public void Reset()
	{
		SetState(DataObjectState.Invalid, DataObjectState.Invalid, false);
		Recompute?.Invoke();
	}

	/// <summary>Stops the runs working on or from this object.</summary>
	public void Cancel()
	{
		Cancelled?.Invoke();
	}

	/// <summary>Drops the state back to suspended, as before the first Start.</summary>
	public void Clear()
	{
		progress = 0d;
		Suspend();
	}

	public void Refresh()
	{
		RaiseChanged();
	}

	private void RaiseChanged()
	{
		hasChanged = true;
		Changed?.Invoke();
	}

	/// <summary>The object's properties are read by its users directly; nothing to register.</summary>
	protected void AddUsingProperties()
	{
	}

	protected void OnPropertyChanged(string propertyName)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	private void SetState(DataObjectState value) => SetState(value, value, null);

	/// <summary>Sets the state (whileSuspended if suspended) in one step with the suspension, so a
	/// write ending on a worker thread cannot undo a Start made meanwhile.</summary>
	private void SetState(DataObjectState value, DataObjectState whileSuspended, bool? suspend)
	{
		bool changed;
		lock (stateLock)
		{
			suspended = suspend ?? suspended;
			DataObjectState next = suspended ? whileSuspended : value;
			changed = state != next;
			state = next;
		}
		if (changed)
		{
			StateChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}

/// <summary>
/// A running stage of the dataflow.
/// </summary>
public abstract class Agent
{
	/// <summary>Stops the current run and stops reacting to input changes.</summary>
	public abstract void Abort();

	/// <summary>Detaches the agent from its inputs and output for good.</summary>
	public abstract void Release();
}

/// <summary>
/// A stage that recomputes its output whenever one of its inputs reports a change. Updates run one
/// at a time on a worker thread; a change during a run makes it run once more afterwards.
/// </summary>
public abstract class SinkBase : Agent
{
	public enum RunStates
	{
		Idle,
		Running
	}

	private readonly IDataObject output;

	private readonly List<IDataObject> inputs = new List<IDataObject>();

	private readonly object syncRoot = new object();

	private bool subscribed;

	private bool active;

	private bool pending;

	private bool released;

	private volatile bool cancelled;

	private RunStates runState = RunStates.Idle;

	[ThreadStatic]
	private static SinkBase currentRun;

	/// <summary>True on a worker thread whose sink run has been asked to stop.</summary>
	internal static bool CurrentRunCancelled => currentRun != null && currentRun.cancelled;

	protected SinkBase(IDataObject output)
	{
		this.output = output;
		if (output != null)
		{
			output.Recompute += Refresh;
			output.Cancelled += CancelRun;
		}
	}

	public RunStates RunState
	{
		get
		{
			lock (syncRoot)
			{
				return runState;
			}
		}
	}

	/// <summary>True once the current run has been asked to stop.</summary>
	protected bool IsCancelled => cancelled;

	protected bool Terminated => cancelled;

	protected abstract void UpdateSink(IList<IDataObject> inputs);

	protected abstract void Terminate();

	protected void AddInput(IDataObject input)
	{
		inputs.Add(input);
		if (subscribed)
		{
			Subscribe(input);
		}
	}

	protected void AddSource(IDataObject input) => AddInput(input);

	protected void BindInputTo(IDataObject input) => AddInput(input);

	/// <summary>Makes the sink react to every change of its inputs; a change they told before it
	/// listened makes it compute now.</summary>
	protected void SubscribeForAllInputsInputChanged()
	{
		if (Listen() && inputs.Any(input => (input as DataObjectBase)?.HasChanged == true))
		{
			Trigger();
		}
	}

	public void Activate()
	{
		SubscribeForAllInputsInputChanged();
	}

	/// <summary>Activates the sink and computes its output now.</summary>
	public void Start()
	{
		Listen();
		Trigger();
	}

	/// <summary>Computes the output again from the current inputs.</summary>
	public void Refresh()
	{
		Listen();
		Trigger();
	}

	/// <summary>Stops the current run, then computes again from the current inputs.</summary>
	public void Reset()
	{
		CancelRun();
		Refresh();
	}

	public override void Abort()
	{
		active = false;
		CancelRun();
	}

	public override void Release()
	{
		Abort();
		released = true;
		foreach (IDataObject input in inputs)
		{
			input.Changed -= Trigger;
			input.Cancelled -= CancelRun;
		}
		if (output != null)
		{
			output.Recompute -= Refresh;
			output.Cancelled -= CancelRun;
		}
		Terminate();
	}

	/// <summary>Subscribes to the inputs once and activates the sink; true if it was not active.</summary>
	private bool Listen()
	{
		if (!subscribed)
		{
			subscribed = true;
			foreach (IDataObject input in inputs)
			{
				Subscribe(input);
			}
		}
		bool wasActive = active;
		active = true;
		return !wasActive;
	}

	private void Subscribe(IDataObject input)
	{
		input.Changed += Trigger;
		input.Cancelled += CancelRun;
	}

	private void CancelRun()
	{
		lock (syncRoot)
		{
			pending = false;
			if (runState == RunStates.Running)
			{
				cancelled = true;
			}
		}
	}

	private void Trigger()
	{
		lock (syncRoot)
		{
			if (!active || released)
			{
				return;
			}
			pending = true;
			if (runState == RunStates.Running)
			{
				return;
			}
			runState = RunStates.Running;
		}
		Task.Run(new Action(RunPending));
	}

	private void RunPending()
	{
		while (true)
		{
			lock (syncRoot)
			{
				if (!pending || !active)
				{
					pending = false;
					cancelled = false;
					runState = RunStates.Idle;
					return;
				}
				pending = false;
				cancelled = false;
			}
			if (inputs.Any(input => input.State == DataObjectState.Stopped))
			{
				continue;
			}
			try
			{
				currentRun = this;
				UpdateSink(inputs);
			}
			catch (Exception exception)
			{
				System.Diagnostics.Trace.WriteLine("Optimizer stage failed: " + exception.Message);
				output?.CancelUpdate();
			}
			finally
			{
				currentRun = null;
			}
		}
	}
}

/// <summary>
/// Argument checks of the optimiser's constructors.
/// </summary>
internal static class ArgumentGuard
{
	public static void NotNull(object value, string name)
	{
		if (value == null)
		{
			throw new ArgumentNullException(name);
		}
	}

	public static void ThrowIfNull(object value, string name) => NotNull(value, name);
}

/// <summary>
/// Raises a parameterless event if anyone listens.
/// </summary>
internal static class EventHelper
{
	public static void Raise(Action handler)
	{
		handler?.Invoke();
	}
}
