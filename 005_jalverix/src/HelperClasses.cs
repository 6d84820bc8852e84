/*
 * Turns the per-channel spectra of a processing stage into normalized filter spectra, with the
 * method chosen by the filter normalization mode. NormalizationController listens for mode
 * changes, aborts the running sink, waits until it is idle and then asks the IEqualizerSolver for
 * a new one; ProcessorFactory maps each request to a concrete sink. Every sink is handed the
 * single NormalizedSpectraData held by PipelineHost, so only one run should write into it at a
 * time. Both normalizers shown find the in-band bins, copy the band-edge values outward and scale
 * magnitudes so the peak becomes one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.Simulation.SoundSystemOptimization;

/// <summary>
/// Each method only constructs a sink; the two normalizers shown call Start in their own
/// constructors, so the Agent they return is already running.
/// </summary>
internal class ProcessorFactory : IEqualizerSolver {
  public Agent SolveWeights(FrameHolder frames, ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalized) {
    return new SpectrumSmoother(frames, spectra, channelGroups, settings, normalized);
  }

  public Agent SolveMagnitudes(ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalized) {
    return new UnityMaxGainNormalizer(spectra, channelGroups, settings, normalized);
  }

  public Agent SolvePhases(ResultHolder result, ComplexSpectraData spectra, OptimizationSettings settings, NormalizedSpectraData normalized) {
    return new BandLimitedNormalizer(result, spectra, settings, normalized);
  }
}

/// <summary>
/// Keeps exactly one normalization run alive and rebuilds it whenever FilterNormalizationMode
/// changes.
/// </summary>
internal class NormalizationController : IResettable {
  private readonly OptimizationSettings properties;
  private readonly FilterChannelGroups channelGroups;
  private readonly IEqualizerSolver strategy;
  private readonly IProcessingStage stage;
  private readonly ITargetCurve targetCurve;
  private readonly IPresetProvider presetProvider;
  /// <summary>
  /// The run currently writing into the shared preset; it is replaced on every mode change and
  /// aborted by Reset.
  /// </summary>
  private Agent currentRun;
  /// <summary>
  /// Set by Reset; the property handler checks it so that no new run is built once Reset has begun.
  /// </summary>
  private bool disposed;

  public NormalizationController(OptimizationSettings properties, FilterChannelGroups channelGroups, IEqualizerSolver strategy, IProcessingStage stage, ITargetCurve targetCurve, IPresetProvider presetProvider) {
    this.properties = properties;
    this.channelGroups = channelGroups;
    this.strategy = strategy;
    this.stage = stage;
    this.targetCurve = targetCurve;
    this.presetProvider = presetProvider;
    // Subscribing before Update means a mode change made during construction still reaches the
    // handler.
    properties.PropertyChanged += Properties_PropertyChanged;
    Update();
  }

  /// <summary>
  /// The flag is set and the handler detached first, so none of the calls that follow can trigger a
  /// rebuild.
  /// </summary>
  public void Reset() {
    disposed = true;
    properties.PropertyChanged -= Properties_PropertyChanged;
    stage.Pause();
    targetCurve.Refresh();
    presetProvider.Apply();
    currentRun.Abort();
  }

  internal Agent GetActiveSink() => currentRun;

  private void Properties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
    // Only mode changes rebuild the run; the normalizers list the settings among their own inputs.
    if (!disposed && e.PropertyName == nameof(properties.FilterNormalizationMode)) {
      Update();
    }
  }

  private void Update() {
    UpdateCurrentRun();
    PositionNextRun();
  }

  private void UpdateCurrentRun() {
    // Null on the first Update from the constructor, so there is nothing to stop.
    if (!(currentRun is null)) {
      currentRun.Abort();
      MakeSureRunIsFinished(currentRun);
    }
  }

  /// <summary>
  /// Spins, yielding the thread with Sleep(0), until a SinkBase run reports Idle, so the old run
  /// has stopped touching the shared preset before the next one is created; runs that are not
  /// SinkBase are not waited for.
  /// </summary>
  private void MakeSureRunIsFinished(Agent run) {
    var sinkRun = run as SinkBase;
    if (!(sinkRun is null)) {
      while (sinkRun.RunState != SinkBase.RunStates.Idle) {
        System.Threading.Thread.Sleep(0);
      }
    }
  }

  /// <summary>
  /// Both global-equalization modes map to the same sink, which checks the rolloff mode itself.
  /// </summary>
  private void PositionNextRun() {
    switch (properties.FilterNormalizationMode) {
      case FilterNormalizationModes.RetainReferenceReceiverResponse:
        currentRun = strategy.SolveWeights(targetCurve.Target, stage.Input, channelGroups, properties, presetProvider.Preset);
        break;
      case FilterNormalizationModes.GlobalEqualization:
      case FilterNormalizationModes.GlobalEqualizationWithRolloff:
        currentRun = strategy.SolvePhases(stage.Output, stage.Input, properties, presetProvider.Preset);
        break;
      case FilterNormalizationModes.UnityMaxGain:
        currentRun = strategy.SolveMagnitudes(stage.Input, channelGroups, properties, presetProvider.Preset);
        break;
    }
  }
}

/// <summary>
/// Owns the one NormalizedSpectraData that every normalization run writes into, plus a
/// ReceiverMapper created on it.
/// </summary>
internal class PipelineHost : IPresetProvider {
  private readonly NormalizedSpectraData preset;
  private readonly ReceiverMapper receiverMapper;

  public PipelineHost(FilterChannelGroups channelGroups, IRunSettings runSettings) {
    preset = new NormalizedSpectraData();
    receiverMapper = new ReceiverMapper(preset, channelGroups, runSettings);
  }

  public NormalizedSpectraData Preset {
    get { return preset; }
  }

  /// <summary>
  /// Abort is the only thing Apply does, which is why NormalizationController.Reset calls it.
  /// </summary>
  public void Apply() {
    receiverMapper.Abort();
  }

  public ReceiverMapper GetSink() {
    return receiverMapper;
  }
}

/// <summary>
/// Holds the input spectra, one AreaGeometry per channel; the normalizers read the frequency grid
/// from the first entry only, so all entries are expected to share it.
/// </summary>
internal class ComplexSpectraData : DataObjectBase {
  private double noramlizationConstant;
  private List<AreaGeometry> filters;

  public ComplexSpectraData() : base(DataObjectType.OrderedFiltersData) {
    AddUsingProperties();
  }

  public List<AreaGeometry> Spectra {
    get { return filters; }
    set { filters = value; }
  }
}

/// <summary>
/// Divides the input spectra by result.Result, then equalizes them within the settings' frequency
/// range, optionally with roll-off, and scales them to a single global peak of one.
/// </summary>
internal class BandLimitedNormalizer : SinkBase {
  private readonly ResultHolder result;
  private readonly ComplexSpectraData inputData;
  private readonly OptimizationSettings settings;
  private readonly NormalizedSpectraData filtersData;
  private int lowIndex;
  private int highIndex;

  public BandLimitedNormalizer(ResultHolder result, ComplexSpectraData inputData, OptimizationSettings settings, NormalizedSpectraData filtersData) : base(filtersData) {
    this.result = result;
    this.inputData = inputData;
    this.settings = settings;
    this.filtersData = filtersData;
    AddInput(result);
    AddInput(inputData);
    AddInput(settings);
    Start();
  }

  protected override void Terminate() {
  }

  /// <summary>
  /// Order matters: edges are held before roll-off so the tails get shaped too, and the peak is
  /// found last so it includes the rolled-off values.
  /// </summary>
  protected override void UpdateSink(IList<IDataObject> dataObjectList) {
    filtersData.BeginUpdate();
    GetFilters();
    FindBandLimits();
    HoldBandEdges();
    if (settings.FilterNormalizationMode == FilterNormalizationModes.GlobalEqualizationWithRolloff) {
      ApplyRolloff();
    }
    NormalizeToMaxGain();
    filtersData.EndUpdate();
  }

  /// <summary>
  /// lowIndex becomes the first bin at or above the lower limit and highIndex the last bin at or
  /// below the upper limit; with bins 50, 100, 200, 400 Hz and range (100, 300) they are 1 and 2.
  /// </summary>
  private void FindBandLimits() {
    lowIndex = 0;
    while (inputData.Spectra[0].Frequencies[lowIndex] < settings.OptimizationFrequencyRange.Item1) {
      lowIndex++;
    }
    highIndex = ((IReadOnlyCollection<double>)inputData.Spectra[0].Frequencies).Count - 1;
    while (inputData.Spectra[0].Frequencies[highIndex] > settings.OptimizationFrequencyRange.Item2) {
      highIndex--;
    }
  }

  /// <summary>
  /// Builds a fresh list, so the input spectra are never modified in place.
  /// </summary>
  private void GetFilters() {
    List<AreaGeometry> output = new List<AreaGeometry>();
    foreach (AreaGeometry filter in inputData.Spectra) {
      output.Add(filter / result.Result);
    }
    filtersData.Spectra = output;
  }

  /// <summary>
  /// A single divisor for every bin and channel keeps the level ratios between channels, unlike the
  /// per-bin scaling in UnityMaxGainNormalizer.
  /// </summary>
  private void NormalizeToMaxGain() {
    double maxMagnitude = GetMaxMagnitude();
    for (int i = 0; i < filtersData.Spectra[0].Length; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[i] / maxMagnitude;
      }
    }
  }

  /// <summary>
  /// Per bin, folds the running maximum into the channels' magnitudes, so the result is the largest
  /// magnitude over all bins and channels.
  /// </summary>
  private double GetMaxMagnitude() {
    double maxMagnitude = 0d;
    for (int index = 0; index < filtersData.Spectra[0].Length; index++) {
      maxMagnitude = filtersData.Spectra.Select(spectrum => spectrum[index].Magnitude).Concat(new[] { maxMagnitude }).Max();
    }
    return maxMagnitude;
  }

  /// <summary>
  /// Bins below lowIndex take the lowIndex value and bins above highIndex take the highIndex value,
  /// giving flat tails outside the band.
  /// </summary>
  private void HoldBandEdges() {
    for (int i = 0; i < lowIndex; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[lowIndex];
      }
    }
    for (int i = highIndex + 1; i < ((IReadOnlyCollection<double>)filtersData.Spectra[0].Frequencies).Count; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[highIndex];
      }
    }
  }

  /// <summary>
  /// Multiplies by a low-pass factor with corner 8000 Hz and a high-pass factor with corner 125 Hz;
  /// at 8000 Hz the first factor is sqrt(1/2) ≈ 0.707, and so is the second at 125 Hz. A bin at 0
  /// Hz makes 125/f infinite, so that bin becomes zero.
  /// </summary>
  private void ApplyRolloff() {
    ListenerState frequencies = filtersData.Spectra[0].Frequencies;
    for (int i = 0; i < ((IReadOnlyCollection<double>)frequencies).Count; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[i] * Math.Sqrt(1d / (1d + Math.Pow(frequencies[i] / 8000d, 8d)));
        spectrum[i] = spectrum[i] * Math.Sqrt(1d / (1d + Math.Pow(125d / frequencies[i], 4d)));
      }
    }
  }
}

/// <summary>
/// Rescales the band bin by bin so that at each frequency the strongest channel has magnitude one,
/// then holds the edges outward.
/// </summary>
internal class UnityMaxGainNormalizer : SinkBase {
  private readonly ComplexSpectraData inputData;
  private readonly NormalizedSpectraData filtersData;
  private readonly OptimizationSettings settings;
  private int lowIndex;
  private int highIndex;

  public UnityMaxGainNormalizer(ComplexSpectraData inputData, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData filtersData) : base(filtersData) {
    this.inputData = inputData;
    this.settings = settings;
    this.filtersData = filtersData;
    AddInput(inputData);
    AddInput(channelGroups);
    AddInput(settings);
    Start();
  }

  protected override void Terminate() {
  }

  /// <summary>
  /// HoldBandEdges must follow NormalizeBand because it copies the already normalized edge bins.
  /// </summary>
  protected override void UpdateSink(IList<IDataObject> dataObjectList) {
    filtersData.BeginUpdate();
    CreateSpectra();
    FindBandLimits();
    NormalizeBand();
    HoldBandEdges();
    filtersData.EndUpdate();
  }

  /// <summary>
  /// Allocates a new empty spectrum per input channel on the first channel's frequency grid,
  /// replacing the previous list instead of reusing it.
  /// </summary>
  private void CreateSpectra() {
    filtersData.Spectra = new List<AreaGeometry>();
    for (int i = 0; i < inputData.Spectra.Count; i++) {
      filtersData.Spectra.Add(new AreaGeometry(inputData.Spectra[0].Frequencies));
    }
  }

  private void FindBandLimits() {
    lowIndex = 0;
    while (inputData.Spectra[0].Frequencies[lowIndex] < settings.OptimizationFrequencyRange.Item1) {
      lowIndex++;
    }
    highIndex = ((IReadOnlyCollection<double>)inputData.Spectra[0].Frequencies).Count - 1;
    while (inputData.Spectra[0].Frequencies[highIndex] > settings.OptimizationFrequencyRange.Item2) {
      highIndex--;
    }
  }

  /// <summary>
  /// At each in-band bin, divides every channel by the largest magnitude there; magnitudes 2 and
  /// 0.5 become 1 and 0.25, and phases are kept.
  /// </summary>
  private void NormalizeBand() {
    for (int i = lowIndex; i <= highIndex; i++) {
      double maxMagnitude = 0d;
      for (int j = 0; j < filtersData.Spectra.Count; j++) {
        double magnitude = inputData.Spectra[j][i].Magnitude;
        if (magnitude > maxMagnitude) {
          maxMagnitude = magnitude;
        }
      }
      for (int j = 0; j < filtersData.Spectra.Count; j++) {
        filtersData.Spectra[j][i] = inputData.Spectra[j][i] / maxMagnitude;
      }
    }
  }

  /// <summary>
  /// Out-of-band bins are never written by NormalizeBand; they get their values only here.
  /// </summary>
  private void HoldBandEdges() {
    for (int i = 0; i < lowIndex; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[lowIndex];
      }
    }
    for (int i = highIndex + 1; i < ((IReadOnlyCollection<double>)filtersData.Spectra[0].Frequencies).Count; i++) {
      foreach (AreaGeometry spectrum in filtersData.Spectra) {
        spectrum[i] = spectrum[highIndex];
      }
    }
  }
}

/// <summary>
/// The normalized spectra produced by whichever normalizer is active; PipelineHost creates one
/// instance and shares it.
/// </summary>
internal class NormalizedSpectraData : DataObjectBase {
  private List<AreaGeometry> spectra;

  internal NormalizedSpectraData() : base(DataObjectType.None) {
  }

  internal List<AreaGeometry> Spectra {
    get { return spectra; }
    set { spectra = value; }
  }
}
