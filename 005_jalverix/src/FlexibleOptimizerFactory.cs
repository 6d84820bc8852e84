/*
 * Assembles a flexible-optimizer run from the caller's data objects and the exported state
 * factories that MEF injects. CreateRun builds a new object graph on each call. A CalculatorHost
 * supplies the receiver-area sink that drives the receivers-in-areas, can-start and memory-warning
 * tracking. A ProcessorHub supplies the input whose state drives progress and the optimization
 * state. The four states are merged into one status object, and the parts are handed to an
 * OptimizationRun, which the user interface then drives.
 */
using System.ComponentModel.Composition;
using sssogi;

/// <summary>
/// Exported factory that creates runs of the flexible optimizer.
/// </summary>
[Export]
public class FlexibleOptimizerFactory : IOptimizerFactory
{
	private readonly ObjectResolver resolver;
	
	private readonly ModelComparer comparer;
	
	private readonly IMemoryWarningStateFactory memoryWarningStateFactory;

	private readonly CanStartStateFactory2 canStartStateFactory;
	
	private readonly OptimizationStateFactory optimizationStateFactory;

	private readonly ProgressStateFactory progressStateFactory;

	private readonly OptimizationStatusFactory statusFactory;

	private readonly GainSetOwner gainSetOwner;
	
	private readonly GainSetCalculator gainSetCalculator;

	private readonly DistributionFactory trackerFactory;

	/// <summary>
	/// Only stores the injected collaborators; every run this factory creates shares them.
	/// </summary>
	[ImportingConstructor]
	public FlexibleOptimizerFactory(ObjectResolver objectResolver, ModelComparer comparer, IMemoryWarningStateFactory receiverDistributionToOptimizationOutput, CanStartStateFactory2 lastOptimizationStateToReceiversInAreas, OptimizationStateFactory inputStatesToTuneStateState, ProgressStateFactory simulationStartToProgressStateState, OptimizationStatusFactory progressAndInitializationToOptimizationStateState, GainSetOwner tunerGainSetOwner, GainSetCalculator tunerGainSetCalculator, DistributionFactory lastOptimizationResultToTunerGainSetState)
	{
		this.progressStateFactory = simulationStartToProgressStateState;
		this.statusFactory = progressAndInitializationToOptimizationStateState;
		this.optimizationStateFactory = inputStatesToTuneStateState;
		this.canStartStateFactory = lastOptimizationStateToReceiversInAreas;
		this.memoryWarningStateFactory = receiverDistributionToOptimizationOutput;
		this.resolver = objectResolver;
		this.comparer = comparer;
		this.gainSetOwner = tunerGainSetOwner;
		this.gainSetCalculator = tunerGainSetCalculator;
		this.trackerFactory = lastOptimizationResultToTunerGainSetState;
	}

	public string DisplayName => "Flexible Optimizer";

	/// <summary>
	/// Each call builds new per-run objects, apart from those obtained from the resolver, whose
	/// lifetime the resolver decides. Several constructors take an earlier object or one of its
	/// properties, so the order of the steps below matters.
	/// </summary>
	public IOptimizationViewModel CreateRun(IOptimizerInputs optimizationInputDataObject, ReceiverAreas optimizationResultDataObject, IOptimizationOptions preparedOptimizationState, FilterChannelGroups filterChannelGroups, SimulationModel simulationRunState, SimulationEngine simulationRun, IRunSettings fullPowerSimulationRun, OptimizationSettings progressHandler)
	{
		CalculatorHost compositeOptimizationContextDataProvider = new CalculatorHost(optimizationResultDataObject, optimizationInputDataObject, filterChannelGroups, progressHandler);

		// This Weights sink is used three times below, by the receivers-in-areas tracker, the
		// can-start state and the memory-warning state, so all three watch the same receiver data.
		ReceiverAreaSink optimizationContextDataProvider = compositeOptimizationContextDataProvider.Weights;

		// The object is resolved by type and then cast; a resolver result of any other type throws
		// InvalidCastException here.
		ResultAccessor sideMapping = (ResultAccessor)this.resolver.GetService(typeof(ResultAccessor));

		ResultStore sideCancelationDB = (ResultStore)this.resolver.GetService(typeof(ResultStore));

		ModelHost sideCancelationDBToSideMappingReceiverDistributionConvertResults = new ModelHost(new ModelBuilder(), this.comparer, optimizationInputDataObject, this.trackerFactory.CreateReceiversInAreasTracker(optimizationContextDataProvider));

		ReceiverSourceAdapter receiverName = new ReceiverSourceAdapter(this.gainSetOwner, progressHandler);

		SoundSystemModel kmhSPLAtReferenceNode = (SoundSystemModel)this.resolver.GetService(typeof(SoundSystemModel));

		// The same SignalHolder instance goes to both the ReceiverOptimizationBinder and the
		// SmootherHost, and it is the only link between those two stages.
		SignalHolder referenceNodeDisplacementAmplitudeByReceiver = new SignalHolder();

		ReceiverOptimizationBinder referenceSPLByReceiverName = new ReceiverOptimizationBinder(kmhSPLAtReferenceNode, preparedOptimizationState, progressHandler, referenceNodeDisplacementAmplitudeByReceiver);

		FilterSourceAdapter preparedCorrectedSPLs = new FilterSourceAdapter(this.gainSetCalculator, optimizationInputDataObject);

		ProcessorFactory arrayLimiter = new ProcessorFactory();

		ProcessorHub portAngleCalculationScriptImplementation = new ProcessorHub(compositeOptimizationContextDataProvider, optimizationInputDataObject, filterChannelGroups, simulationRunState, simulationRun, progressHandler);

		// ProcessorHub.Input feeds the progress state and is also the first argument of the
		// optimization state. With OptimizationStateFactory2 that makes it the main output, so the
		// run reports Ready once this input is valid.
		IProgressState progressState = this.progressStateFactory.CreateProgressState(portAngleCalculationScriptImplementation.Input);

		ICanStartState isStartableState = this.canStartStateFactory.CreateCanStartState(optimizationContextDataProvider);

		// fullPowerSimulationRun is the second output, so the state reads Running only while both
		// it and the hub input are calculating.
		IOptimizationState optimizationState = this.optimizationStateFactory.CreateOptimizationState(portAngleCalculationScriptImplementation.Input, fullPowerSimulationRun);
		
		IMemoryWarningState memoryWarningState = this.memoryWarningStateFactory.CreateMemoryWarningState(filterChannelGroups, optimizationContextDataProvider);

		Computation filterChannelGroupStates = this.statusFactory.CreateStatus(progressState, isStartableState, optimizationState, memoryWarningState);

		// RunComposite receives the same optimizationState instance that the status uses, and it
		// becomes the run's cache cycle.
		RunComposite optimizedDistributionToPreparedCorrectedSPLsConvertResults = new RunComposite(sideCancelationDB, sideCancelationDBToSideMappingReceiverDistributionConvertResults, receiverName, referenceSPLByReceiverName, preparedCorrectedSPLs, progressHandler, optimizationState);

		SmootherHost communicationScriptImplementation = new SmootherHost(referenceNodeDisplacementAmplitudeByReceiver, filterChannelGroups, simulationRunState, simulationRun);

		PipelineHost optimizationPreparationScriptImplementation = new PipelineHost(filterChannelGroups, fullPowerSimulationRun);

		// The controller is given the ProcessorHub, the SmootherHost and the PipelineHost, and it
		// becomes the run's resettable part.
		NormalizationController optimizationScriptImplementation = new NormalizationController(progressHandler, filterChannelGroups, arrayLimiter, portAngleCalculationScriptImplementation, communicationScriptImplementation, optimizationPreparationScriptImplementation);

		// The ProcessorHub also serves as the processing stage that receives Start and Stop.
		return new OptimizationRun(filterChannelGroupStates, sideMapping, optimizedDistributionToPreparedCorrectedSPLsConvertResults, optimizationScriptImplementation, portAngleCalculationScriptImplementation);
	}
}
