/// <summary>
/// Run of the Drarovo optimizer.
/// </summary>
internal class DrarovoOptimizerRun : IOptimizationViewModel
{
	// Constructor arguments
	
	private readonly IOptimizerInputs inputs;

	private readonly ReceiverAreas receiverAreas;

	private readonly FilterChannelGroups filterChannelGroups;

	private readonly IRunSettings runSettings;

	private readonly OptimizationSettings settings;

	// Constructor arguments as exported objects
	
	private readonly OptimizationStatusFactory statusFactory;

	private readonly NeverWarnFactory memoryWarningStateFactory;

	private readonly ProgressStateFactory progressStateFactory;

	private readonly CanStartStateFactory2 canStartStateFactory;

	private readonly OptimizationStateFactory optimizationStateFactory;

	// Objects constructed on initialization
	
	private Computation status;

	private VenueItemCollection venueItems;

	private OptimizerSettings optimizerSettings;

	private LayoutSink layoutSink;

	private FilterSettingsSink filterSettingsSink;

	private OptimizationSink optimizationSink;

	private OptimizationBuilder builder;

	/// <summary>
	/// Stores the arguments and then calls Initialize, so every field, including the status that
	/// GetState returns, is set by the time construction ends.
	/// </summary>
	internal DrarovoOptimizerRun(IOptimizerInputs optimizationInputDataObject, ReceiverAreas optimizationResultDataObject, FilterChannelGroups filterChannelGroups, IRunSettings fullPowerSimulationRun, OptimizationSettings progressHandler, OptimizationStatusFactory exportedOptimizationStateFactory, NeverWarnFactory exportedSimulationRunStateFactory, ProgressStateFactory exportedSimulationStartedStateFactory, CanStartStateFactory2 exportedLastOptimizationStateState, OptimizationStateFactory exportedInputStatesToResettableTunerGainSetState)
	{
		this.optimizationStateFactory = exportedInputStatesToResettableTunerGainSetState;
		this.canStartStateFactory = exportedLastOptimizationStateState;
		this.progressStateFactory = exportedSimulationStartedStateFactory;
		this.memoryWarningStateFactory = exportedSimulationRunStateFactory;
		this.statusFactory = exportedOptimizationStateFactory;
		this.inputs = optimizationInputDataObject;
		this.receiverAreas = optimizationResultDataObject;
		this.filterChannelGroups = filterChannelGroups;
		this.runSettings = fullPowerSimulationRun;
		this.settings = progressHandler;

		this.Initialize();
	}

	public object GetResult() => this.builder.GetHostComponent();

	object IOptimizationViewModel.GetOptimizerState() => GetResult();
	void IOptimizationViewModel.StartComputation() => Start();
	void IOptimizationViewModel.StopComputation() => Stop();
	Computation IOptimizationViewModel.GetOptimizationResult() => GetState();
	void IOptimizationViewModel.ReleaseAgents() { } // the run holds no agents

	public void Start()
	{
		this.optimizerSettings.Start();
	}

	/// <summary>
	/// Cancel is called before Clear, both on the same OptimizerSettings instance that Start uses.
	/// </summary>
	public void Stop()
	{
		this.optimizerSettings.Cancel();
		this.optimizerSettings.Clear();
	}

	/// <summary>
	/// First updates the shared settings, then calls Invalidate on every data source of the inputs.
	/// When there are no sources, only the settings update runs.
	/// </summary>
	public void Refresh()
	{
		this.settings.Refresh();
		foreach (var inputGainPair in this.inputs.TargetInfos)
		{
			inputGainPair.Invalidate();
		}
	}

	public Computation GetState() => this.status;

	/// <summary>
	/// Resets the three sinks created in Initialize, in a fixed order: layout, then filter
	/// settings, then optimization.
	/// </summary>
	public void Reset()
	{
		this.layoutSink.Reset();
		this.filterSettingsSink.Reset();
		this.optimizationSink.Reset();
	}

	/// <summary>
	/// Builds the per-run object graph. The VenueItemCollection and the OptimizerSettings are
	/// created first because the builder, the states and the sinks take them. As a result, all
	/// three sinks share one venue collection, and the filter-settings and optimization sinks share
	/// one OptimizerSettings.
	/// </summary>
	private void Initialize()
	{
		this.venueItems = new VenueItemCollection();

		this.optimizerSettings = new OptimizerSettings();

		this.builder = new OptimizationBuilder(this.venueItems, this.inputs, this.settings);

		// optimization status

		var progressState = this.progressStateFactory.CreateProgressState(this.runSettings);

		// The venue collection decides whether the run can start. The memory warning comes from a
		// factory whose shown implementation never warns.
		var isStartableState = this.canStartStateFactory.CreateCanStartState(this.venueItems);

		// OptimizerSettings is passed as the first (main) output and the run settings as the
		// second. With OptimizationStateFactory2 the status therefore reads Ready once the
		// optimizer settings are valid.
		var optimizationState = this.optimizationStateFactory.CreateOptimizationState(this.optimizerSettings, this.runSettings);

		var memoryWarningState = this.memoryWarningStateFactory.CreateMemoryWarningState();

		this.status = this.statusFactory.CreateStatus(progressState, isStartableState, optimizationState, memoryWarningState);

		// optimization and related actions

		this.layoutSink = new LayoutSink(this.filterChannelGroups, this.receiverAreas, this.inputs, this.settings, this.venueItems);
		
		this.filterSettingsSink = new FilterSettingsSink(this.filterChannelGroups, this.settings, this.venueItems, this.optimizerSettings);
		
		this.optimizationSink = new OptimizationSink(this.filterChannelGroups, this.optimizerSettings, this.venueItems, this.runSettings);
	}
}
