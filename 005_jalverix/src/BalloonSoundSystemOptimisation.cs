/*
 * Builds one optimisation run and exposes it to the host. The constructor validates its services
 * and inputs, fixes the objective weights, and obtains the filter set, render job and scene. It
 * builds the computation status from these, then runs four steps in turn: occlusion, reflection,
 * room simulation and filter design, each storing the agent it gets back. Each step's last
 * argument is the next step's first, so the filter set, render job and scene link the chain. Start
 * and stop go to the render job, and ReleaseAgents frees the four agents and the session.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BRASATRA.Simulation.SoundSystemOptimization;

/// <summary>
/// Holds a list of receiver groups; the list is created once per instance and has no setter, so
/// callers add and remove items but cannot replace it.
/// </summary>
public class ReceiverGroupSet
{
    public IList<ReceiverGroup> Groups { get; } = new List<ReceiverGroup>();
}

/// <summary>
/// Same pattern as ReceiverGroupSet: a get-only list of area geometries, created empty with each
/// instance.
/// </summary>
public class ReceiverGroup
{
    public IList<NativeAreaGeometry> Receivers { get; } = new List<NativeAreaGeometry>();
}

internal class OptimizationViewModel : IOptimizationViewModel
{
    #region Fields
    /// <summary>
    /// Written by InitialiseSettings, ResetFilterSmoothness and Reset, and handed to the occlusion
    /// and simulation steps.
    /// </summary>
    private readonly OptimizationSettings optimizationSettings;
    private readonly IOptimizerInputs optimizerInputs;
    private readonly IOptimalIirFilters optimalFilters;
    private IOptimizerHost optimizerHost;
    /// <summary>
    /// Built once in CreateComputation and returned by GetOptimizationResult; its ComputationState
    /// changes drive the host's start button.
    /// </summary>
    private Computation computation;
    /// <summary>
    /// Each agent field is assigned by the matching Run method while the constructor executes its
    /// step, and released in ReleaseAgents.
    /// </summary>
    private Agent occlusionAgent;
    private Agent reflectionAgent;
    private Agent simulationAgent;
    private Agent filterDesignAgent;
    /// <summary>
    /// Created in CreateResources; it is also the target of StartComputation and StopComputation
    /// and the last argument of the reflection step.
    /// </summary>
    private IRenderJob renderJob;
    /// <summary>
    /// Opened in OpenSession and disposed in ReleaseAgents.
    /// </summary>
    private ISession session;
    private ISessionFactory sessionFactory;
    private IFilterSet filterSet;
    /// <summary>
    /// These factory, provider and model fields are assigned once in InitializeFactories and not
    /// changed anywhere else in this class.
    /// </summary>
    private CanStartStateFactory2 canStartFactory;
    private OptimizationStateFactory stateFactory;
    private NeverWarnFactory memoryWarningFactory;
    private OptimizationStatusFactory statusFactory;
    private ProgressStateFactory progressFactory;
    private IScene scene;
    private IFilterBankProvider filterBankProvider;
    private IRenderJobProvider renderJobProvider;
    private ISceneProvider sceneProvider;
    private IOcclusionModel occlusionModel;
    private IReflectionModel reflectionModel;
    private IRoomSimulator roomSimulator;
    private IFilterDesigner filterDesigner;
    private DistributionFactory distributionFactory;
    #endregion
    #region Constructors
    /// <summary>
    /// Order matters: the resources must exist before CreateComputation and the steps use them, and
    /// the host must be attached before OpenSession hands it the opened session. Every step runs
    /// synchronously here, so an exception from any model propagates out of the constructor and no
    /// object is returned.
    /// </summary>
    public OptimizationViewModel(OptimizationStatusFactory optimizationStatusFactory, IOptimalIirFilters optimalIirFilters, IFilterBankProvider filterBankProvider, OptimizationStateFactory optimizationStateFactory, NeverWarnFactory neverWarnFactory, ProgressStateFactory progressStateFactory, IRenderJobProvider renderJobProvider, CanStartStateFactory2 canStartStateFactory, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, IOcclusionModel occlusionModel, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, IReflectionModel reflectionModel, IRoomSimulator roomSimulator, ISceneProvider sceneProvider, AvailableIirFilters availableIirFilters, IFilterDesigner filterDesigner, IOptimizerHostProvider optimizerHostProvider, ISessionFactory sessionFactory, DistributionFactory distributionFactory)
    {
        #region Check
        // Checks and stores the fifteen services first, so every later call can rely on them.
        InitializeFactories(optimizationStatusFactory, filterBankProvider, optimizationStateFactory, neverWarnFactory, progressStateFactory, renderJobProvider, canStartStateFactory, occlusionModel, reflectionModel, roomSimulator, sceneProvider, filterDesigner, optimizerHostProvider, sessionFactory, distributionFactory);
        // Checks the eight per-run inputs; nothing has been written to the settings yet at this
        // point.
        CheckInputs(optimalIirFilters, settings, receiverAreas, targetInfosDataObject, filterChannelGroups, simulationModel, simulationEngine, availableIirFilters);
        #endregion
        #region Initialize
        optimalFilters = optimalIirFilters;
        optimizerInputs = targetInfosDataObject;
        optimizationSettings = settings;
        // Overwrites the caller's weights with the fixed custom values, then zeroes filter
        // smoothness; Reset repeats these two calls.
        InitialiseSettings();
        ResetFilterSmoothness();
        // Must precede CreateComputation, which reads filterSet and renderJob, and the steps
        // below, which take all three resources.
        CreateResources();
        CreateComputation();

        // Bind stores all but the last argument, and Execute supplies the last one and runs the
        // step immediately. The filter set closes occlusion and opens reflection, the render job
        // closes reflection and opens simulation, and the scene closes simulation and opens filter
        // design.
        CreateOcclusionStep()
            .BindArguments(receiverAreas, targetInfosDataObject, filterChannelGroups, settings)
            .Execute(filterSet);
        CreateReflectionStep()
            .BindArguments(filterSet, filterChannelGroups, simulationModel, simulationEngine)
            .Execute(renderJob);
        CreateSimulationStep()
            .Bind(renderJob, targetInfosDataObject, settings)
            .Execute(scene);
        CreateFilterDesignStep()
            .Bind(scene, filterChannelGroups, availableIirFilters)
            .Execute(optimalFilters);

        // AttachHost must come before OpenSession, which calls Attach on the host obtained here.
        AttachHost(optimizerHostProvider);
        OpenSession(targetInfosDataObject);

        // Subscribed last; the button state is then set once by hand, because no change event has
        // fired yet for the initial state.
        computation.PropertyChanged += ProcessComputationStateChanged;
        UpdateIsStartButtonEnabled();
        #endregion
    }
    #endregion

    #region IOptimizationViewModel Members
    /// <summary>
    /// Delegates to the host obtained in AttachHost.
    /// </summary>
    public object GetOptimizerState()
    {
        return optimizerHost.GetState();
    }
    /// <summary>
    /// Start and stop only forward to the render job created in CreateResources; nothing here
    /// checks the current state first.
    /// </summary>
    public void StartComputation()
    {
        renderJob.Begin();
    }
    public void StopComputation()
    {
        renderJob.End();
    }
    /// <summary>
    /// Restores the settings defaults and resets every data source, then reapplies the fixed
    /// weights. After a reset, Headroom is 0.005, PowerEfficiency 0.505, SoundLevelDistribution
    /// 0.495 and FilterSmoothness 0, whatever ResetToDefaults set.
    /// </summary>
    public void Reset()
    {
        optimizationSettings.ResetToDefaults();
        foreach (DataSource dataSource in optimizerInputs.TargetInfos)
        {
            dataSource.Reset();
        }
        InitialiseSettings();
        ResetFilterSmoothness();
    }
    /// <summary>
    /// Returns the one Computation built in CreateComputation; it is never replaced.
    /// </summary>
    public Computation GetOptimizationResult()
    {
        return computation;
    }
    /// <summary>
    /// Releases the agents in the order their steps ran, then disposes the session.
    /// </summary>
    public void ReleaseAgents()
    {
        occlusionAgent.Release();
        reflectionAgent.Release();
        simulationAgent.Release();
        filterDesignAgent.Release();
        session.Dispose();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The three resources are kept in fields because CreateComputation, the steps and OpenSession
    /// all need them.
    /// </summary>
    private void CreateResources()
    {
        filterSet = filterBankProvider.GetFilterBank();
        renderJob = renderJobProvider.CreateJob();
        scene = sceneProvider.GetScene();
    }
    /// <summary>
    /// Combines four partial states into the computation: progress is built from the optimal
    /// filters, the can-start state from the filter set, the optimisation state from the render job
    /// and filters, and the memory-warning state from no input.
    /// </summary>
    private void CreateComputation()
    {
        IProgressState progressState = progressFactory.CreateProgressState(optimalFilters);
        ICanStartState canStartState = canStartFactory.CreateCanStartState(filterSet);
        IOptimizationState optimizationState = stateFactory.CreateOptimizationState(renderJob, optimalFilters);
        IMemoryWarningState memoryWarningState = memoryWarningFactory.CreateMemoryWarningState();
        computation = statusFactory.CreateStatus(progressState, canStartState, optimizationState, memoryWarningState);
    }
    private void AttachHost(IOptimizerHostProvider optimizerHostProvider)
    {
        optimizerHost = optimizerHostProvider.GetHost();
    }
    /// <summary>
    /// The session gets the optimizer inputs plus a distribution built from the filter set, and
    /// whatever Open returns is attached to the host.
    /// </summary>
    private void OpenSession(IOptimizerInputs targetInfosDataObject)
    {
        session = sessionFactory.CreateSession(targetInfosDataObject, distributionFactory.CreateReceiversInAreasTracker(filterSet));
        optimizerHost.Attach(session.Open());
    }
    /// <summary>
    /// Only ComputationState changes matter; every other property name is ignored.
    /// </summary>
    private void ProcessComputationStateChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        if (propertyChangedEventArgs.PropertyName == "ComputationState")
        {
            UpdateIsStartButtonEnabled();
        }
    }
    /// <summary>
    /// Updates whether the start button of the host is enabled
    /// </summary>
    private void UpdateIsStartButtonEnabled()
    {
        // Any state other than Running enables the button, so it is disabled only while a run is
        // in progress.
        optimizerHost.IsStartEnabled = computation.State != ComputationStates.Running;
    }
    private void InitialiseSettings()
    {
        // PowerEfficiency and SoundLevelDistribution add up to 1.0 (0.505 + 0.495), and Headroom
        // adds 0.005 on top, for a total of 1.005.
        optimizationSettings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.Custom;
        optimizationSettings.ObjectiveFunctionWeights.Headroom = 5e-3;
        optimizationSettings.ObjectiveFunctionWeights.PowerEfficiency = 0.505;
        optimizationSettings.ObjectiveFunctionWeights.SoundLevelDistribution = 0.495;
    }
    private void ResetFilterSmoothness()
    {
        // Both the constructor and Reset call this right after InitialiseSettings, so smoothness
        // is 0 after either.
        optimizationSettings.ObjectiveFunctionWeights.FilterSmoothness = 0;
    }
    /// <summary>
    /// The Create...Step helpers only wrap the matching Run method; nothing runs until Execute is
    /// called.
    /// </summary>
    private WideChainedAction<IFilterSet, FilterChannelGroups, SimulationModel, SimulationEngine, IRenderJob> CreateReflectionStep()
    {
        return new WideChainedAction<IFilterSet, FilterChannelGroups, SimulationModel, SimulationEngine, IRenderJob>(RunReflection);
    }
    private WideChainedAction<ReceiverAreas, IOptimizerInputs, FilterChannelGroups, OptimizationSettings, IFilterSet> CreateOcclusionStep()
    {
        return new WideChainedAction<ReceiverAreas, IOptimizerInputs, FilterChannelGroups, OptimizationSettings, IFilterSet>(RunOcclusion);
    }
    private ChainedAction<IRenderJob, IOptimizerInputs, OptimizationSettings, IScene> CreateSimulationStep()
    {
        return new ChainedAction<IRenderJob, IOptimizerInputs, OptimizationSettings, IScene>(RunSimulation);
    }
    private ChainedAction<IScene, FilterChannelGroups, AvailableIirFilters, IOptimalIirFilters> CreateFilterDesignStep()
    {
        return new ChainedAction<IScene, FilterChannelGroups, AvailableIirFilters, IOptimalIirFilters>(RunFilterDesign);
    }
    /// <summary>
    /// Parameter names differ from the fields they fill, and assignment goes by type: for example,
    /// the IOcclusionModel argument becomes occlusionModel. The IOptimizerHostProvider argument is
    /// only checked here, because AttachHost receives it directly from the constructor.
    /// </summary>
    private void InitializeFactories(OptimizationStatusFactory optimizationStatusFactory, IFilterBankProvider receiverDistributionDataObjectFactory, OptimizationStateFactory optimizationStateFactory, NeverWarnFactory neverWarnMemoryWarningStateFactory, ProgressStateFactory progressStateFactory, IRenderJobProvider roomTransferInfoFactory, CanStartStateFactory2 canStartStateFactory, IOcclusionModel receiverAgentFactory, IReflectionModel roomSimulationAgentFactory, IRoomSimulator objectiveFunctionAgentFactory, ISceneProvider objectiveFunctionFactory, IFilterDesigner iirOptimizationAgentFactory, IOptimizerHostProvider settingsViewFactory, ISessionFactory multiAreaSettingsControllerFactory, DistributionFactory receiverDistributionFactory)
    {
        ArgumentGuard.ThrowIfNull(optimizationStatusFactory, nameof(optimizationStatusFactory));
        ArgumentGuard.ThrowIfNull(optimizationStateFactory, nameof(optimizationStateFactory));
        ArgumentGuard.ThrowIfNull(receiverDistributionDataObjectFactory, nameof(receiverDistributionDataObjectFactory));
        ArgumentGuard.ThrowIfNull(neverWarnMemoryWarningStateFactory, nameof(neverWarnMemoryWarningStateFactory));
        ArgumentGuard.ThrowIfNull(progressStateFactory, nameof(progressStateFactory));
        ArgumentGuard.ThrowIfNull(roomTransferInfoFactory, nameof(roomTransferInfoFactory));
        ArgumentGuard.ThrowIfNull(canStartStateFactory, nameof(canStartStateFactory));
        ArgumentGuard.ThrowIfNull(receiverAgentFactory, nameof(receiverAgentFactory));
        ArgumentGuard.ThrowIfNull(roomSimulationAgentFactory, nameof(roomSimulationAgentFactory));
        ArgumentGuard.ThrowIfNull(objectiveFunctionAgentFactory, nameof(objectiveFunctionAgentFactory));
        ArgumentGuard.ThrowIfNull(objectiveFunctionFactory, nameof(objectiveFunctionFactory));
        ArgumentGuard.ThrowIfNull(iirOptimizationAgentFactory, nameof(iirOptimizationAgentFactory));
        ArgumentGuard.ThrowIfNull(settingsViewFactory, nameof(settingsViewFactory));
        ArgumentGuard.ThrowIfNull(multiAreaSettingsControllerFactory, nameof(multiAreaSettingsControllerFactory));
        ArgumentGuard.ThrowIfNull(receiverDistributionFactory, nameof(receiverDistributionFactory));
        filterDesigner = iirOptimizationAgentFactory;
        roomSimulator = objectiveFunctionAgentFactory;
        reflectionModel = roomSimulationAgentFactory;
        occlusionModel = receiverAgentFactory;
        sceneProvider = objectiveFunctionFactory;
        renderJobProvider = roomTransferInfoFactory;
        filterBankProvider = receiverDistributionDataObjectFactory;
        progressFactory = progressStateFactory;
        statusFactory = optimizationStatusFactory;
        memoryWarningFactory = neverWarnMemoryWarningStateFactory;
        stateFactory = optimizationStateFactory;
        canStartFactory = canStartStateFactory;
        sessionFactory = multiAreaSettingsControllerFactory;
        distributionFactory = receiverDistributionFactory;
    }
    private void CheckInputs(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters)
    {
        ArgumentGuard.ThrowIfNull(optimalIirFilters, nameof(optimalIirFilters));
        ArgumentGuard.ThrowIfNull(settings, nameof(settings));
        ArgumentGuard.ThrowIfNull(receiverAreas, nameof(receiverAreas));
        ArgumentGuard.ThrowIfNull(targetInfosDataObject, nameof(targetInfosDataObject));
        ArgumentGuard.ThrowIfNull(filterChannelGroups, nameof(filterChannelGroups));
        ArgumentGuard.ThrowIfNull(simulationModel, nameof(simulationModel));
        ArgumentGuard.ThrowIfNull(simulationEngine, nameof(simulationEngine));
        ArgumentGuard.ThrowIfNull(availableIirFilters, nameof(availableIirFilters));
    }
    /// <summary>
    /// Each Run method passes its arguments straight to its model and stores the returned agent for
    /// ReleaseAgents.
    /// </summary>
    private void RunReflection(IFilterSet filters, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, IRenderJob job)
    {
        reflectionAgent = reflectionModel.Reflect(filters, filterChannelGroups, simulationModel, simulationEngine, job);
    }
    private void RunOcclusion(ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, OptimizationSettings settings, IFilterSet filters)
    {
        occlusionAgent = occlusionModel.Occlude(receiverAreas, targetInfosDataObject, filterChannelGroups, settings, filters);
    }
    private void RunSimulation(IRenderJob job, IOptimizerInputs targetInfosDataObject, OptimizationSettings settings, IScene simulationScene)
    {
        simulationAgent = roomSimulator.Simulate(job, targetInfosDataObject, settings, simulationScene);
    }
    private void RunFilterDesign(IScene simulationScene, FilterChannelGroups filterChannelGroups, AvailableIirFilters availableIirFilters, IOptimalIirFilters optimalIirFilters)
    {
        filterDesignAgent = filterDesigner.Design(simulationScene, filterChannelGroups, availableIirFilters, optimalIirFilters);
    }
    #endregion
}
