/// <summary>
/// Wires the filter design stages to one set of shared objects. ResultCalculator2 is built on the
/// weights and resultSink, and ModelSolver on resultSink and designData. EqualizationSink is built
/// on designData and spectraData, and ResultCalculator on resultSink, spectraData and resultHolder.
/// Start activates the stages in that order and only then asks the weight provider to recalculate,
/// so every stage is already active when new weights arrive. Stop resets the two intermediate
/// objects and Pause suspends them, while the stages stay activated.
/// </summary>
internal class ProcessorHub : IProcessingStage
{
  private readonly IWeightProvider weightProvider;
  private readonly ResultSink resultSink;
  private readonly ComplexSpectraData spectraData;
  private readonly ResultCalculator2 processor;
  private readonly ModelSolver filter;
  private readonly EqualizationSink equalizer;
  private readonly ResultHolder resultHolder;
  private readonly ResultCalculator mixer;

  public ProcessorHub (IWeightProvider weightProvider, IOptimizerInputs inputs, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, OptimizationSettings settings)
  {
    this.weightProvider = weightProvider;
    resultSink = new ResultSink ();
    var designData = new FilterDesignData ();
    spectraData = new ComplexSpectraData ();
    processor = new ResultCalculator2 (weightProvider.Weights, channelGroups, model, engine, resultSink);
    filter = new ModelSolver (resultSink, inputs, settings, designData, false);
    equalizer = new EqualizationSink (designData, spectraData);
    resultHolder = new ResultHolder ();
    mixer = new ResultCalculator (inputs, resultSink, spectraData, resultHolder);
  }

  public ComplexSpectraData Input => spectraData;

  public ResultHolder Output => resultHolder;

  public void Start ()
  {
    processor.Activate ();
    filter.Activate ();
    equalizer.Activate ();
    mixer.Activate ();
    weightProvider.Recalculate ();
  }

  public ResultCalculator2 GetProcessor ()
  {
    return processor;
  }

  public ModelSolver GetFilter ()
  {
    return filter;
  }

  public EqualizationSink GetEqualizer ()
  {
    return equalizer;
  }

  public ResultCalculator GetMixer ()
  {
    return mixer;
  }

  public void Stop ()
  {
    resultSink.Reset ();
    spectraData.Reset ();
  }

  public void Pause ()
  {
    resultSink.Suspend ();
    spectraData.Suspend ();
  }
}
