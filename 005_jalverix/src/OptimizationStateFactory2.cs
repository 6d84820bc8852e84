/*
 * Exported factory that creates an OptimizationStateTracker on each call. Argument order matters:
 * only the first output decides between Ready and Invalid, while Running requires both outputs to
 * be calculating.
 */
using System.ComponentModel.Composition;
using sssogi;

/// <summary>
/// Exported object that provides information whether the simulation is running, ready for optimization or not ready.
/// </summary>
[Export]
[Export(typeof(OptimizationStateFactory))]
public class OptimizationStateFactory2 : OptimizationStateFactory
{
	private readonly IGuiFramework guiFramework;

	[ImportingConstructor]
	public OptimizationStateFactory2(IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;
	}

	public IOptimizationState CreateOptimizationState(IDataObject mainCalculationOutput, IDataObject finalCalculationOutput)
	{
		return new OptimizationStateTracker(mainCalculationOutput, finalCalculationOutput, this.guiFramework);
	}
}
