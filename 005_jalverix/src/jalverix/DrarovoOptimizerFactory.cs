/*
 * Exported optimizer setup labelled "Drarovo Optimizer" that keeps five composed factories and, on
 * each Create, builds a fresh OptimizerRunner from the designs, frequency groups, arrays, config
 * and objective settings plus those factories. The runner does all of its wiring in its own
 * constructor, so Create does nothing else.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class DrarovoOptimizerFactory : IOptimizerSetup
  {
    /// <summary>
    /// Takes its memory-warning source from an IReadyStateProvider, whose Get needs no inputs,
    /// instead of the IReadyStateFactory that the flexible setup uses.
    /// </summary>
    [ImportingConstructor]
    public DrarovoOptimizerFactory( IFilterStateFactory filterStateFactory, IReadyStateProvider readyStateProvider, IMeasurementFactory measurementFactory, IEventSourceFactory eventSourceFactory, ITriggerFactory triggerFactory )
    {
      _triggerFactory = triggerFactory;
      _eventSourceFactory = eventSourceFactory;
      _measurementFactory = measurementFactory;
      _readyStateProvider = readyStateProvider;
      _filterStateFactory = filterStateFactory;
    }

    #region Implementation of IOptimizerSetup

    public string Label => "Drarovo Optimizer";

    public IOptimizationResult Create( IFilterDesignCollection filterDesigns, IFrequencyGroupCollection frequencyGroups, ISpeakerGroupModel speakerGroupModel, ISpeakerArrayCollection speakerArrays, IObjectiveProfile objectiveProfile, IFieldSolver fieldSolver, IOptimizationConfig optimizationConfig, IObjectiveSettings objectiveSettings )
    {
      return new OptimizerRunner( filterDesigns, frequencyGroups, speakerArrays, optimizationConfig, objectiveSettings, _filterStateFactory, _readyStateProvider, _measurementFactory, _eventSourceFactory, _triggerFactory );
    }

    #endregion

    private readonly IFilterStateFactory _filterStateFactory;
    private readonly IReadyStateProvider _readyStateProvider;
    private readonly IMeasurementFactory _measurementFactory;
    private readonly IEventSourceFactory _eventSourceFactory;
    private readonly ITriggerFactory _triggerFactory;
  }
}
