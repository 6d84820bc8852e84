/*
 * Builds and owns one optimization run. The constructor checks and stores its collaborators,
 * zeroes the filter smoothness weight, obtains a filter set, render job and scene, and wires four
 * stages whose agents it keeps. The stage inputs chain through shared objects: the filter set
 * feeds occlusion and reflection, the render job feeds reflection and simulation, and the scene
 * feeds simulation and filter design. The host gets three attached resources, and its flag follows
 * the computation's state through a property-changed handler. Start and Stop drive the render job,
 * ResetOptimization restores defaults, and ReleaseResources tears down the agents and the attached
 * resources.
 */
using System.ComponentModel;

internal class OptimizationController : IOptimizationViewModel
{
	/// <summary>
	/// Shared settings object; its smoothness weight is forced to zero at construction and again
	/// after every reset.
	/// </summary>
	private readonly OptimizationSettings settings;

	private readonly IOptimizerInputs targetInfos;

	private readonly DistributionFactory distributionFactory;

	private readonly IOptimalIirFilters optimalIirFilters;

	/// <summary>
	/// Set by ConnectHost; every Attach method and UpdateHostState call into it, so it must be set
	/// before them.
	/// </summary>
	private IOptimizerHost optimizerHost;

	/// <summary>
	/// Status built in CreateComputation from four state objects; its property changes drive
	/// UpdateHostState.
	/// </summary>
	private Computation computation;

	/// <summary>
	/// The four agents are returned by the stage callbacks; ReleaseResources calls Release on each of
	/// them.
	/// </summary>
	private Agent occlusionAgent;

	private Agent reflectionAgent;

	private Agent simulationAgent;

	private Agent filterDesignAgent;

	/// <summary>
	/// One render job shared by the optimization state, the reflection and simulation stages, and
	/// Start and Stop.
	/// </summary>
	private IRenderJob renderJob;

	/// <summary>
	/// These holders are kept from the Attach methods so that ReleaseResources can dispose, prepare
	/// or release them.
	/// </summary>
	private IBufferLease bufferLease;

	private IBufferCycle bufferCycle;

	private IResultSource resultSource;

	private IAcousticLookup acousticLookup;

	private IMaterialResolver materialResolver;

	private ICoefficientSource coefficientSource;

	/// <summary>
	/// Filter bank from filterBankProvider; it feeds the can-start state, the occlusion and
	/// reflection stages, and the distribution passed to the coefficient source.
	/// </summary>
	private IFilterSet filterSet;

	private CanStartStateFactory2 canStartStateFactory;

	private OptimizationStateFactory optimizationStateFactory;

	private NeverWarnFactory neverWarnFactory;

	private OptimizationStatusFactory optimizationStatusFactory;

	private ProgressStateFactory progressStateFactory;

	/// <summary>
	/// Scene from sceneProvider, passed to the simulation stage and then to the filter-design
	/// stage.
	/// </summary>
	private IScene scene;

	private IFilterBankProvider filterBankProvider;

	private IRenderJobProvider renderJobProvider;

	private ISceneProvider sceneProvider;

	private IOcclusionModel occlusionModel;

	private IReflectionModel reflectionModel;

	private IRoomSimulator roomSimulator;

	private IFilterDesigner filterDesigner;

	public OptimizationController(OptimizationStatusFactory optimizationStatusFactory, IOptimalIirFilters optimalIirFilters, IFilterBankProvider filterBankProvider, OptimizationStateFactory optimizationStateFactory, NeverWarnFactory neverWarnFactory, ProgressStateFactory progressStateFactory, IRenderJobProvider renderJobProvider, CanStartStateFactory2 canStartStateFactory, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfos, IOcclusionModel occlusionModel, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, IReflectionModel reflectionModel, IRoomSimulator roomSimulator, ISceneProvider sceneProvider, AvailableIirFilters availableIirFilters, IFilterDesigner filterDesigner, IOptimizerHostProvider hostProvider, ICoefficientSource coefficientSource, IMaterialResolver materialResolver, IAcousticLookup acousticLookup, DistributionFactory distributionFactory)
	{
		// Collaborators are checked and stored before anything uses them; the run inputs are only
		// checked here, and four of them are stored just below.
		StoreDependencies(optimizationStatusFactory, filterBankProvider, optimizationStateFactory, neverWarnFactory, progressStateFactory, renderJobProvider, canStartStateFactory, occlusionModel, reflectionModel, roomSimulator, sceneProvider, filterDesigner, hostProvider, coefficientSource, materialResolver, acousticLookup);
		ValidateInputs(optimalIirFilters, settings, receiverAreas, targetInfos, filterChannelGroups, simulationModel, simulationEngine, availableIirFilters, distributionFactory);
		this.optimalIirFilters = optimalIirFilters;
		this.targetInfos = targetInfos;
		this.distributionFactory = distributionFactory;
		this.settings = settings;
		// The smoothness weight is zeroed before any stage sees the settings.
		ClearFilterSmoothnessWeight();
		// Components must exist before CreateComputation and the stages, because all of them take
		// the filter set, the render job or the scene.
		CreateComponents();
		CreateComputation();
		// Each stage wraps a Run callback that stores the resulting agent; the bound values and
		// the argument to Execute match its parameters in order. Occlusion runs against the filter
		// set, then reflection on the render job, simulation on the scene, and filter design into
		// the optimal filter settings.
		CreateOcclusionAction().BindArguments(receiverAreas, targetInfos, filterChannelGroups, settings).Execute(filterSet);
		CreateReflectionAction().BindArguments(filterSet, filterChannelGroups, simulationModel, simulationEngine).Execute(renderJob);
		CreateSimulationAction().Bind(renderJob, targetInfos, settings).Execute(scene);
		CreateFilterDesignAction().Bind(scene, filterChannelGroups, availableIirFilters).Execute(this.optimalIirFilters);
		// The host must exist before the three Attach calls, which hand it their resources in this
		// order: lookup, materials, coefficients.
		ConnectHost(hostProvider);
		AttachLookup(targetInfos);
		AttachMaterials(settings);
		AttachCoefficients(targetInfos);
		// The handler is subscribed so that later state changes keep the host flag current; the
		// direct call sets the flag for the present state.
		computation.PropertyChanged += OnComputationPropertyChanged;
		UpdateHostState();
	}

	object IOptimizationViewModel.GetOptimizerState() => GetResults();
	void IOptimizationViewModel.StartComputation() => Start();
	void IOptimizationViewModel.StopComputation() => Stop();
	void IOptimizationViewModel.Reset() => ResetOptimization();
	Computation IOptimizationViewModel.GetOptimizationResult() => GetComputation();
	void IOptimizationViewModel.ReleaseAgents() => ReleaseResources();

	public object GetResults()
	{
		// Results come from the host, not from the computation or the agents.
		return optimizerHost.GetState();
	}

	public void Start()
	{
		// Start and Stop act only on the shared render job.
		renderJob.Begin();
	}

	public void Stop()
	{
		renderJob.End();
	}

	public void ResetOptimization()
	{
		// Resetting restores the default weights, which can give the smoothness weight a non-zero
		// value, so it is cleared again after the data sources have run.
		settings.ResetToDefaults();
		foreach (DataSource item in targetInfos.TargetInfos)
		{
			// Each target data source is run again after the settings have been reset.
			item.Refresh();
		}
		ClearFilterSmoothnessWeight();
	}

	public Computation GetComputation()
	{
		return computation;
	}

	public void ReleaseResources()
	{
		// Teardown order: the agents first, then the lease is disposed, the buffer cycle prepared
		// and the result source released.
		occlusionAgent.Release();
		reflectionAgent.Release();
		simulationAgent.Release();
		filterDesignAgent.Release();
		bufferLease.Dispose();
		bufferCycle.Prepare();
		resultSource.Release();
	}

	private void CreateComponents()
	{
		filterSet = filterBankProvider.GetFilterBank();
		renderJob = renderJobProvider.CreateJob();
		scene = sceneProvider.GetScene();
	}

	private void CreateComputation()
	{
		// The computation is built from four states: progress from the optimal filters, can-start
		// from the filter set, the optimization state from the render job and filters, and memory
		// warnings from the never-warn factory.
		IProgressState a = progressStateFactory.CreateProgressState(optimalIirFilters);
		ICanStartState b = canStartStateFactory.CreateCanStartState(filterSet);
		IOptimizationState c = optimizationStateFactory.CreateOptimizationState(renderJob, optimalIirFilters);
		IMemoryWarningState d = neverWarnFactory.CreateMemoryWarningState();
		computation = optimizationStatusFactory.CreateStatus(a, b, c, d);
	}

	private void ConnectHost(IOptimizerHostProvider hostProvider)
	{
		// Only the constructor calls this, after the stages have been set up.
		optimizerHost = hostProvider.GetHost();
	}

	private void AttachCoefficients(IOptimizerInputs inputs)
	{
		// Needs filterSet, so this must run after CreateComponents; the fetched source is kept for
		// release, and its result is handed to the host.
		resultSource = coefficientSource.Fetch(inputs, distributionFactory.CreateReceiversInAreasTracker(filterSet));
		optimizerHost.Attach(resultSource.Result());
	}

	private void AttachMaterials(OptimizationSettings optimizationSettings)
	{
		// The lease stays open until ReleaseResources disposes it; its content goes to the host.
		bufferLease = materialResolver.Resolve(optimizationSettings);
		optimizerHost.Attach(bufferLease.Get());
	}

	private void AttachLookup(IOptimizerInputs inputs)
	{
		// The cycle is kept so that ReleaseResources can call Prepare on it.
		bufferCycle = acousticLookup.Lookup(inputs);
		optimizerHost.Attach(bufferCycle.Take());
	}

	private void OnComputationPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Only the ComputationState property triggers an update; other property names are ignored.
		if (e.PropertyName == "ComputationState")
		{
			UpdateHostState();
		}
	}

	private void UpdateHostState()
	{
		// The host flag is true for every computation state except Running.
		optimizerHost.IsStartEnabled = computation.State != ComputationStates.Running;
	}

	private void ClearFilterSmoothnessWeight()
	{
		// If the weight is already zero, the setter raises no change event.
		settings.ObjectiveFunctionWeights.FilterSmoothness = 0.0;
	}

	private WideChainedAction<IFilterSet, FilterChannelGroups, SimulationModel, SimulationEngine, IRenderJob> CreateReflectionAction()
	{
		// Occlusion and reflection take five values, so they use the wide action form; simulation
		// and filter design take four.
		return new WideChainedAction<IFilterSet, FilterChannelGroups, SimulationModel, SimulationEngine, IRenderJob>(RunReflection);
	}

	private WideChainedAction<ReceiverAreas, IOptimizerInputs, FilterChannelGroups, OptimizationSettings, IFilterSet> CreateOcclusionAction()
	{
		return new WideChainedAction<ReceiverAreas, IOptimizerInputs, FilterChannelGroups, OptimizationSettings, IFilterSet>(RunOcclusion);
	}

	private ChainedAction<IRenderJob, IOptimizerInputs, OptimizationSettings, IScene> CreateSimulationAction()
	{
		return new ChainedAction<IRenderJob, IOptimizerInputs, OptimizationSettings, IScene>(RunSimulation);
	}

	private ChainedAction<IScene, FilterChannelGroups, AvailableIirFilters, IOptimalIirFilters> CreateFilterDesignAction()
	{
		return new ChainedAction<IScene, FilterChannelGroups, AvailableIirFilters, IOptimalIirFilters>(RunFilterDesign);
	}

	private void StoreDependencies(OptimizationStatusFactory optimizationStatusFactory, IFilterBankProvider filterBankProvider, OptimizationStateFactory optimizationStateFactory, NeverWarnFactory neverWarnFactory, ProgressStateFactory progressStateFactory, IRenderJobProvider renderJobProvider, CanStartStateFactory2 canStartStateFactory, IOcclusionModel occlusionModel, IReflectionModel reflectionModel, IRoomSimulator roomSimulator, ISceneProvider sceneProvider, IFilterDesigner filterDesigner, IOptimizerHostProvider hostProvider, ICoefficientSource coefficientSource, IMaterialResolver materialResolver, IAcousticLookup acousticLookup)
	{
		// Each collaborator goes through ArgumentGuard.NotNull with a label before any of them is
		// stored; hostProvider is checked here and then used by ConnectHost.
		ArgumentGuard.NotNull(optimizationStatusFactory, "optimizationStatusFactory");
		ArgumentGuard.NotNull(optimizationStateFactory, "optimizationStateFactory");
		ArgumentGuard.NotNull(filterBankProvider, "receiverDistributionDataObjectFactory");
		ArgumentGuard.NotNull(neverWarnFactory, "neverWarnMemoryWarningStateFactory");
		ArgumentGuard.NotNull(progressStateFactory, "progressStateFactory");
		ArgumentGuard.NotNull(renderJobProvider, "roomTransferInfoFactory");
		ArgumentGuard.NotNull(canStartStateFactory, "canStartStateFactory");
		ArgumentGuard.NotNull(occlusionModel, "receiverAgentFactory");
		ArgumentGuard.NotNull(reflectionModel, "roomSimulationAgentFactory");
		ArgumentGuard.NotNull(roomSimulator, "objectiveFunctionAgentFactory");
		ArgumentGuard.NotNull(sceneProvider, "objectiveFunctionFactory");
		ArgumentGuard.NotNull(filterDesigner, "iirOptimizationAgentFactory");
		ArgumentGuard.NotNull(hostProvider, "settingsViewFactory");
		ArgumentGuard.NotNull(coefficientSource, "multiAreaSettingsControllerFactory");
		ArgumentGuard.NotNull(materialResolver, "loudnessDirectivityControllerFactory");
		ArgumentGuard.NotNull(acousticLookup, "levelFalloffControllerFactory");
		this.filterDesigner = filterDesigner;
		this.roomSimulator = roomSimulator;
		this.reflectionModel = reflectionModel;
		this.occlusionModel = occlusionModel;
		this.sceneProvider = sceneProvider;
		this.renderJobProvider = renderJobProvider;
		this.filterBankProvider = filterBankProvider;
		this.progressStateFactory = progressStateFactory;
		this.optimizationStatusFactory = optimizationStatusFactory;
		this.neverWarnFactory = neverWarnFactory;
		this.optimizationStateFactory = optimizationStateFactory;
		this.canStartStateFactory = canStartStateFactory;
		this.coefficientSource = coefficientSource;
		this.materialResolver = materialResolver;
		this.acousticLookup = acousticLookup;
	}

	private void ValidateInputs(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfos, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters, DistributionFactory distributionFactory)
	{
		// Run inputs are checked the same way; the constructor stores four of them and passes the
		// rest straight to the stages.
		ArgumentGuard.NotNull(optimalIirFilters, "optimalIirFilters");
		ArgumentGuard.NotNull(settings, "settings");
		ArgumentGuard.NotNull(receiverAreas, "receiverAreas");
		ArgumentGuard.NotNull(targetInfos, "targetInfosDataObject");
		ArgumentGuard.NotNull(filterChannelGroups, "filterChannelGroups");
		ArgumentGuard.NotNull(simulationModel, "simulationModel");
		ArgumentGuard.NotNull(simulationEngine, "simulationEngine");
		ArgumentGuard.NotNull(availableIirFilters, "availableIirFilters");
		ArgumentGuard.NotNull(distributionFactory, "receiverDistributionFactory");
	}

	private void RunReflection(IFilterSet filters, FilterChannelGroups groups, SimulationModel model, SimulationEngine engine, IRenderJob job)
	{
		// Called through the reflection action; the agent is stored for ReleaseResources, as in
		// the three callbacks below.
		reflectionAgent = reflectionModel.Reflect(filters, groups, model, engine, job);
	}

	private void RunOcclusion(ReceiverAreas areas, IOptimizerInputs inputs, FilterChannelGroups groups, OptimizationSettings optimizationSettings, IFilterSet filters)
	{
		occlusionAgent = occlusionModel.Occlude(areas, inputs, groups, optimizationSettings, filters);
	}

	private void RunSimulation(IRenderJob job, IOptimizerInputs inputs, OptimizationSettings optimizationSettings, IScene targetScene)
	{
		simulationAgent = roomSimulator.Simulate(job, inputs, optimizationSettings, targetScene);
	}

	private void RunFilterDesign(IScene sourceScene, FilterChannelGroups groups, AvailableIirFilters availableFilters, IOptimalIirFilters filters)
	{
		filterDesignAgent = filterDesigner.Design(sourceScene, groups, availableFilters, filters);
	}
}
