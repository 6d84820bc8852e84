/*
 * Assembles the flexible optimization setup. Create builds a FitPipeline and a FilterPipeline over
 * the given designs and arrays, fetches three views from the service locator, wires controllers
 * and a presenter around them, and combines four state sources into one ISpeakerFilterState
 * through the injected filter-state factory. Every object is created anew per Create call; only
 * the factories and providers passed to the constructor are kept. The result bundles the state,
 * the optimization view, the presenter, the normalization controller and the input pipeline.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class FlexibleOptimizerFactory : IOptimizerSetup
  {
    public FlexibleOptimizerFactory( global::s4sisigui.IServiceLocator serviceLocator, global::s4sisigui.IPluginSettings pluginSettings, IReadyStateFactory readyStateFactory, IEventSourceFactory eventSourceFactory, ITriggerFactory triggerFactory, IMeasurementFactory measurementFactory, IFilterStateFactory filterStateFactory, 
              global::s4sisigui.IGuiFrameworkProvider guiFrameworkProvider, global::s4sisigui.IDataObjectProvider dataObjectProvider, IStageSourceFactory stageSourceFactory )
    {
      _measurementFactory = measurementFactory;
      _filterStateFactory = filterStateFactory;
      _triggerFactory = triggerFactory;
      _eventSourceFactory = eventSourceFactory;
      _readyStateFactory = readyStateFactory;
      _serviceLocator = serviceLocator;
      _pluginSettings = pluginSettings;
      _guiFrameworkProvider = guiFrameworkProvider;
      _dataObjectProvider = dataObjectProvider;
      _stageSourceFactory = stageSourceFactory;
    }

    #region Implementation of IOptimizerSetup

    public string Label => "Flexible Optimizer";

    public IOptimizationResult Create( IFilterDesignCollection filterDesigns, IFrequencyGroupCollection frequencyGroups, ISpeakerGroupModel speakerGroupModel, ISpeakerArrayCollection speakerArrays, IObjectiveProfile objectiveProfile, IFieldSolver fieldSolver, IOptimizationConfig optimizationConfig, IObjectiveSettings objectiveSettings )
    {
      var optimizerSetup = new FitPipeline( frequencyGroups, filterDesigns, speakerArrays, objectiveSettings );

      // The State of this pipeline is shared by the stage source, the can-start source and the
      // memory-warning source below.
      var physicalSetup = optimizerSetup.State;

      // Direct casts: a service of another type throws InvalidCastException, while a null result
      // passes through as null.
      var cimGui = (global::s4sisigui.IOptimizationView)_serviceLocator.GetService( typeof(global::s4sisigui.IOptimizationView) );
      var cimGui2 = (global::s4sisigui.IOptimizationPanel)_serviceLocator.GetService( typeof(global::s4sisigui.IOptimizationPanel) );
      var listenerPosRenderer = new AreaTargetListController( new AreaTargetInfoFactory(), _pluginSettings, filterDesigns, _stageSourceFactory.Create( physicalSetup ) );
      var userInfoControl = new ObjectiveWeightsController( _guiFrameworkProvider, objectiveSettings );
      var cuiGui = (global::s4sisigui.ISettingsPanel)_serviceLocator.GetService( typeof(global::s4sisigui.ISettingsPanel) );
      // The same ModelDataObject instance goes to both OptimizationSettingsController and
      // BandLimitingPipeline, so the two work on one object.
      var targetCurveParser = new ModelDataObject();
      var resetChecker = new OptimizationSettingsController( cuiGui, speakerGroupModel, objectiveSettings, targetCurveParser );

      var lpmmmGui = new LevelDecreaseSynchronizer( _dataObjectProvider, filterDesigns );
      var objectiveFunctionSettings = new FilterNormalizerFactory();
      // Built before the state sources because the progress source and the trigger source both
      // take its Input node.
      var inputConverter = new FilterPipeline( optimizerSetup, filterDesigns, speakerArrays, objectiveProfile, fieldSolver, objectiveSettings );

      var progressState = _measurementFactory.Create( inputConverter.Input );
      var canStartState = _eventSourceFactory.Create( physicalSetup );
      var optimizationState = _triggerFactory.Create( inputConverter.Input, optimizationConfig );
      // Here the memory-warning source is built through IReadyStateFactory from the arrays and the
      // pipeline state.
      var memoryWarningState = _readyStateFactory.Create( speakerArrays, physicalSetup );

      var optimizer = _filterStateFactory.Create( progressState, canStartState, optimizationState, memoryWarningState );

      // The presenter receives the same trigger source that feeds the combined state, so both
      // observe one trigger.
      var compListProgressRenderer = new OptimizationPresenter( cimGui2, listenerPosRenderer, userInfoControl, resetChecker, lpmmmGui, objectiveSettings, optimizationState );
      var targetCurveSetter = new BandLimitingPipeline( targetCurveParser, speakerArrays, objectiveProfile, fieldSolver );

      var resultPublisher = new NormalizationContext( speakerArrays, optimizationConfig );

      // Depends on the input pipeline and the band-limiting pipeline, so it is created after both.
      var outputConverter = new FilterNormalizationController( objectiveSettings, speakerArrays, objectiveFunctionSettings, inputConverter, targetCurveSetter, resultPublisher );

      return new OptimizerResult( optimizer, cimGui, compListProgressRenderer, outputConverter, inputConverter );
    }

    #endregion

    private readonly global::s4sisigui.IServiceLocator _serviceLocator;
    private readonly global::s4sisigui.IPluginSettings _pluginSettings;
    private readonly IReadyStateFactory _readyStateFactory;
    private readonly IEventSourceFactory _eventSourceFactory;
    private readonly ITriggerFactory _triggerFactory;
    private readonly IMeasurementFactory _measurementFactory;
    private readonly IFilterStateFactory _filterStateFactory;
    private readonly global::s4sisigui.IGuiFrameworkProvider _guiFrameworkProvider;
    private readonly global::s4sisigui.IDataObjectProvider _dataObjectProvider;
    private readonly IStageSourceFactory _stageSourceFactory;
  }
}
