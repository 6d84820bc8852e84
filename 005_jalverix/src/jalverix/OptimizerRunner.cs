/*
 * Runs an optimization by owning one FilterChannelCollection and one FilterParameters object and
 * handing them to everything it builds. The constructor stores its inputs and calls Initialize,
 * which creates the controller builder, the combined status from four state sources, and three
 * sinks that share those two objects. Start and Pause act on the parameters. Stop resets the
 * objective settings and revalidates the designs, and Reset resets the three sinks.
 */
using System.Windows.Forms;

namespace jalverix
{
  internal class OptimizerRunner : IOptimizationResult
  {
    #region Public members

    internal OptimizerRunner(IFilterDesignCollection filterDesigns, IFrequencyGroupCollection frequencyGroups, ISpeakerArrayCollection speakerArrays, IOptimizationConfig optimizationConfig, IObjectiveSettings objectiveSettings, IFilterStateFactory filterStateFactory, 
                  IReadyStateProvider readyStateProvider, IMeasurementFactory measurementFactory, IEventSourceFactory eventSourceFactory, ITriggerFactory triggerFactory )
    {
      _triggerFactory = triggerFactory;
      _eventSourceFactory = eventSourceFactory;
      _measurementFactory = measurementFactory;
      _readyStateProvider = readyStateProvider;
      _filterStateFactory = filterStateFactory;
      _filterDesigns = filterDesigns;
      _frequencyGroups = frequencyGroups;
      _speakerArrays = speakerArrays;
      _optimizationConfig = optimizationConfig;
      _objectiveSettings = objectiveSettings;

      Initialize();
    }

    public object GetOutput()
    {
      return _controllerBuilder.GetController();
    }

    public void Start()
    {
      _parameters.Start();
    }

    public void Pause()
    {
      _parameters.Pause();
      _parameters.Refresh();
    }

    /// <summary>
    /// Stop leaves the parameters alone; it resets the objective settings first and then calls
    /// Validate on every design in the collection.
    /// </summary>
    public void Stop()
    {
      _objectiveSettings.Reset();

      foreach( IFilterDesign design in _filterDesigns.Designs )
      {
        design.Validate();
      }
    }

    /// <summary>
    /// Returns the single status object built in Initialize; it is not rebuilt on each call.
    /// </summary>
    public ISpeakerFilterState GetStatus()
    {
      return _state;
    }

    /// <summary>
    /// Resets the sinks in the order they were built: channel builder, parameter sink, optimization
    /// sink.
    /// </summary>
    public void Reset()
    {
      _builderSink.Reset();
      _parameterSink.Reset();
      _optimizationSink.Reset();
    }

    #endregion

    #region Private members

    /// <summary>
    /// _channels and _parameters must exist before anything else here, because the controller
    /// builder, the can-start and trigger sources and every sink receive these same instances.
    /// </summary>
    private void Initialize()
    {
      _channels = new FilterChannelCollection();
      _parameters = new FilterParameters();
      _controllerBuilder = new OptimizationControllerBuilder( _channels, _filterDesigns, _objectiveSettings );

      var progress = _measurementFactory.Create( _optimizationConfig );
      var canStart = _eventSourceFactory.Create( _channels );
      var trigger = _triggerFactory.Create( _parameters, _optimizationConfig );
      // The memory warning comes from the provider and has no link to the arrays or channels.
      var memoryWarning = _readyStateProvider.Get();
      _state = _filterStateFactory.Create( progress, canStart, trigger, memoryWarning );

      _builderSink = new FilterChannelBuilderSink( _speakerArrays, _frequencyGroups, _filterDesigns, _objectiveSettings, _channels );
      _parameterSink = new FilterParameterSink( _speakerArrays, _objectiveSettings, _channels, _parameters );
      _optimizationSink = new FilterOptimizationSink( _speakerArrays, _parameters, _channels, _optimizationConfig );
    }

    private readonly IFilterDesignCollection _filterDesigns;
    private readonly IFrequencyGroupCollection _frequencyGroups;
    private readonly ISpeakerArrayCollection _speakerArrays;
    private readonly IOptimizationConfig _optimizationConfig;
    private readonly IObjectiveSettings _objectiveSettings;
    private ISpeakerFilterState _state;
    private FilterChannelCollection _channels;
    private FilterParameters _parameters;
    private FilterChannelBuilderSink _builderSink;
    private FilterParameterSink _parameterSink;
    private FilterOptimizationSink _optimizationSink;
    private OptimizationControllerBuilder _controllerBuilder;
    private readonly IFilterStateFactory _filterStateFactory;
    private readonly IReadyStateProvider _readyStateProvider;
    private readonly IMeasurementFactory _measurementFactory;
    private readonly IEventSourceFactory _eventSourceFactory;
    private readonly ITriggerFactory _triggerFactory;

    #endregion
  }
}
