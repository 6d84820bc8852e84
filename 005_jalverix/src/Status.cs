/*
 * Written from their callers (the first commit has no copy): the status contracts of an optimiser
 * run and the factories that make them. A run's status (Computation) combines a progress, a
 * can-start flag, a three-way state and a memory warning; the host binds to its PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading;

public enum ComputationStates
{
	Invalid,
	Ready,
	Running
}

/// <summary>
/// The one summary the host shows for a run, picked by OptimizationStatus.DisplayState.
/// </summary>
public enum StatusKind
{
	Ready,
	Running,
	Invalid,
	CannotStart,
	MemoryWarning
}

public interface IProgressState
{
	double Progress { get; }

	event Action ProgressChanged;
}

public interface ICanStartState
{
	bool CanStart { get; }

	event Action CanStartChanged;
}

public interface IOptimizationState
{
	ComputationStates State { get; }

	event Action StateChanged;
}

public interface IMemoryWarningState
{
	bool IsOverLimit { get; }

	event Action OverLimitChanged;
}

/// <summary>
/// The status of a run as the host sees it.
/// </summary>
public interface Computation
{
	bool CanStart { get; }

	double Progress { get; }

	ComputationStates State { get; }

	StatusKind DisplayState { get; }

	event PropertyChangedEventHandler PropertyChanged;
}

public interface ProgressStateFactory
{
	IProgressState CreateProgressState(IDataObject progressDataObject);
}

public interface OptimizationStateFactory
{
	IOptimizationState CreateOptimizationState(IDataObject mainCalculationOutput, IDataObject finalCalculationOutput);
}

public interface NeverWarnFactory
{
	IMemoryWarningState CreateMemoryWarningState();
}

public interface OptimizationStatusFactory
{
	Computation CreateStatus(IProgressState progressState, ICanStartState canStartState, IOptimizationState optimizationState, IMemoryWarningState memoryWarningState);
}

/// <summary>
/// The GUI framework the state objects raise their events through: actions posted to the
/// synchronization context of the thread that made it (the GUI thread in the program), or run at
/// once where that thread has none.
/// </summary>
[Export(typeof(sssogi.IGuiFramework))]
public class GuiFramework : sssogi.IGuiFramework
{
	private readonly SynchronizationContext context = SynchronizationContext.Current;

	private readonly Queue<Action> queue = new Queue<Action>();

	private bool draining;

	/// <summary>Actions run one at a time and in the order given, as on a GUI thread, even where
	/// the context (or, without one, the callers) run on several threads.</summary>
	public void BeginInvoke(Action action)
	{
		lock (queue)
		{
			queue.Enqueue(action);
			if (draining)
			{
				return;
			}
			draining = true;
		}
		if (context == null)
		{
			Drain();
		}
		else
		{
			context.Post(state => Drain(), null);
		}
	}

	private void Drain()
	{
		while (true)
		{
			Action next;
			lock (queue)
			{
				if (queue.Count == 0)
				{
					draining = false;
					return;
				}
				next = queue.Dequeue();
			}
			try
			{
				next();
			}
			catch
			{
				lock (queue)
				{
					draining = false;
				}
				throw;
			}
		}
	}
}
