/*
 * Exported factory that wraps the four given states in a new OptimizationStatus; if any state is
 * null, the status constructor's guards reject it.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported object that creates the combined optimization status.
/// </summary>
[Export]
[Export(typeof(OptimizationStatusFactory))]
public class OptimizationStatusFactory2 : OptimizationStatusFactory
{
	public Computation CreateStatus(IProgressState progressState, ICanStartState canStartState, IOptimizationState optimizationState, IMemoryWarningState memoryWarningState)
	{
		return new OptimizationStatus(progressState, canStartState, optimizationState, memoryWarningState);
	}
}
