/*
 * Creates Drarovo optimizer runs from five injected, exported state factories, which every run
 * shares. Each CreateRun call returns a new DrarovoOptimizerRun that builds its own object graph in
 * its constructor. Of the caller's data, only the inputs, receiver areas, filter channel groups,
 * run settings and optimization settings are passed on.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported factory that creates runs of the Drarovo optimizer.
/// </summary>
[Export]
public class DrarovoOptimizerFactory : IOptimizerFactory
{
	private readonly OptimizationStatusFactory statusFactory;
	private readonly NeverWarnFactory memoryWarningStateFactory;
	private readonly ProgressStateFactory progressStateFactory;
	private readonly CanStartStateFactory2 canStartStateFactory;
	private readonly OptimizationStateFactory optimizationStateFactory;

	[ImportingConstructor]
	public DrarovoOptimizerFactory(OptimizationStatusFactory exportedOptimizationStateFactory, NeverWarnFactory exportedSimulationRunStateFactory, ProgressStateFactory exportedSimulationStartedStateFactory, CanStartStateFactory2 exportedLastOptimizationStateState, OptimizationStateFactory exportedInputStatesToResettableTunerGainSetState)
	{
		this.optimizationStateFactory = exportedInputStatesToResettableTunerGainSetState;
		this.canStartStateFactory = exportedLastOptimizationStateState;
		this.progressStateFactory = exportedSimulationStartedStateFactory;
		this.memoryWarningStateFactory = exportedSimulationRunStateFactory;
		this.statusFactory = exportedOptimizationStateFactory;
	}

	public string DisplayName => "Drarovo Optimizer";

	/// <summary>
	/// The options, simulation model and engine arguments are not passed to the run. The
	/// memory-warning factory given here is the never-warn kind.
	/// </summary>
	public IOptimizationViewModel CreateRun(IOptimizerInputs optimizationInputDataObject, ReceiverAreas optimizationResultDataObject, IOptimizationOptions preparedOptimizationState, FilterChannelGroups filterChannelGroups, SimulationModel simulationRunState, SimulationEngine simulationRun, IRunSettings fullPowerSimulationRun, OptimizationSettings progressHandler)
	{
		return new DrarovoOptimizerRun(optimizationInputDataObject, optimizationResultDataObject, filterChannelGroups, fullPowerSimulationRun, progressHandler, this.statusFactory, this.memoryWarningStateFactory, this.progressStateFactory, this.canStartStateFactory, this.optimizationStateFactory);
	}
}
