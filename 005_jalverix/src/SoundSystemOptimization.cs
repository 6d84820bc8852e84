/*
 * Chooses for every channel group one candidate filter, held as an index into that group's
 * receivers, so that the summed deviation over the scene's sources is as low as possible. A run
 * seeds a fixed random generator, sets every index to zero, improves the choice by random search
 * and then by up to ten rounds of trying every candidate per group. Each trial writes the index
 * straight into optimalFilters.Solution and rebuilds a real/imaginary vector per source for
 * evaluation. Progress is reported along the way, and a terminated run cancels the update instead
 * of ending it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRASATRA.ObjectModel.Interfaces;

internal class FilterSearchOptimizer : SinkBase {
  private IScene scene;
  private FilterChannelGroups channelGroups;
  private AvailableIirFilters availableFilters;
  private IOptimalIirFilters optimalFilters;
  private Random _random;
  /// <summary>
  /// These progress fields only shape the reported progress; they never affect which filters are
  /// chosen.
  /// </summary>
  private int _movementSteps;
  private int _halflife;
  private float highestAverage;
  private float _lowestAverage;
  private float _step;

  public FilterSearchOptimizer(IScene scene, FilterChannelGroups channelGroups, AvailableIirFilters availableFilters, IOptimalIirFilters optimalFilters) : base((IDataObject)optimalFilters) {
    Initialize(scene, channelGroups, availableFilters, optimalFilters);
    Start();
  }

  private FilterSearchOptimizer(IOptimalIirFilters optimalFilters) : base((IDataObject)optimalFilters) {
  }

  /// <summary>
  /// Unlike the public constructor, this neither calls Start nor takes an IScene; the
  /// FilterDesignData is used as the scene.
  /// </summary>
  public static FilterSearchOptimizer Create(FilterDesignData designData, FilterChannelGroups channelGroups, AvailableIirFilters availableFilters, IOptimalIirFilters optimalFilters) {
    FilterSearchOptimizer optimizer = new FilterSearchOptimizer(optimalFilters);
    optimizer.Initialize(designData, channelGroups, availableFilters, optimalFilters);
    return optimizer;
  }

  protected override void UpdateSink(IList<IDataObject> dataObjectList) {
    optimalFilters.BeginUpdate();
    optimalFilters.SetProgress(0.01f);
    // Reseeding on every update makes repeated runs on the same inputs give the same result.
    PrepareRand();
    InitializeSolution();
    initializeAgentVector(0.1f, 0.95f, 4);
    double highestFitness = InitializeBestFitness();
    // Each round is a full pass over every group; the loop stops as soon as a round fails to lower
    // the total, or after ten rounds.
    int tests = 10;
    for (int i = 0; i < tests; i++) {
      prepareForNextTest();
      double fitness = ComputeIndividualFitness();
      // A terminated pass returns double.MaxValue, which also ends the loop here.
      if (fitness >= highestFitness) {
        break;
      }
      highestFitness = fitness;
    }
    if (Terminated) {
      optimalFilters.CancelUpdate();
      return;
    }
    optimalFilters.SetProgress(0.999f);
    Task.Delay(200).Wait();
    optimalFilters.SetProgress(1f);
    optimalFilters.EndUpdate();
  }

  protected override void Terminate() {
  }

  /// <summary>
  /// The output optimalFilters is passed to the base constructor and is not added as an input.
  /// </summary>
  private void Initialize(IScene scene, FilterChannelGroups channelGroups, AvailableIirFilters availableFilters, IOptimalIirFilters optimalFilters) {
    AddInput((IDataObject)scene);
    AddInput(channelGroups);
    AddInput(availableFilters);
    this.scene = scene;
    this.channelGroups = channelGroups;
    this.availableFilters = availableFilters;
    this.optimalFilters = optimalFilters;
  }

  /// <summary>
  /// With (0.1, 0.95, 4), _step = 0.8 × 0.85 / 4 = 0.17.
  /// </summary>
  private void initializeAgentVector(float lowestAverageValue, float highestAverageValue, int numberOfDataPointsMoved) {
    _movementSteps = 0;
    highestAverage = highestAverageValue;
    _lowestAverage = lowestAverageValue;
    _halflife = numberOfDataPointsMoved;
    _step = 0.8f * (highestAverageValue - lowestAverageValue) / numberOfDataPointsMoved;
  }

  /// <summary>
  /// The first four calls advance 0.1 to 0.27, 0.44, 0.61 and 0.78; from then on the step is half
  /// the remaining gap to 0.95 (0.085, then 0.0425), so progress approaches 0.95 without reaching
  /// it.
  /// </summary>
  private void prepareForNextTest() {
    _lowestAverage += _step;
    _movementSteps++;
    if (_movementSteps >= _halflife) {
      _step = 0.5f * (highestAverage - _lowestAverage);
    }
  }

  /// <summary>
  /// magn runs up to 1, moving progress within one step from the current base.
  /// </summary>
  private void increaseSteps(float magn) {
    optimalFilters.SetProgress(_lowestAverage + magn * _step);
  }

  /// <summary>
  /// Builds one FilterChannelGroup per definition, with each channel's index set to zero, the first
  /// candidate.
  /// </summary>
  private void InitializeSolution() {
    var homemade = new List<FilterChannelGroup>();
    foreach (ChannelGroupDefinition definition in channelGroups.Groups) {
      var sln = new FilterChannelGroup();
      for (var i = 0; i < definition.Count; i++) {
        sln.FilterChannels.Add(0);
      }
      homemade.Add(sln);
      optimalFilters.Solution = homemade;
    }
  }

  private double InitializeBestFitness() {
    if (Terminated) {
      return double.MaxValue;
    }
    return ComputeFitness();
  }

  private void PrepareRand() {
    _random = new Random(123);
  }

  private double ComputeFitness() {
    var totalFitness = 0d;
    // Index k selects both the receiver set and Solution[k], and group indices select
    // FilterChannels entries, so both lists must line up; each set needs at least one group with
    // at least one receiver, because a count of zero makes % throw DivideByZeroException.
    for (int outputCount = availableFilters.ReceiverSets.Count, k = 0; k < outputCount; k++) {
      var _fitness = GetFunctionValueIn();
      ReceiverGroupSet partialResult = availableFilters.ReceiverSets[k];
      // A set whose groups hold three and two receivers gets five random trials.
      for (int tests = partialResult.Groups.Sum(group => group.Receivers.Count), k2 = 0; k2 < tests; k2++) {
        increaseSteps((float)(k + 1) * (float)(k2 + 1) * 1f / (outputCount * tests));
        var tempSol = optimalFilters.Solution[k].FilterChannels.ToList();
        int groupCount = partialResult.Groups.Count;
        // One random group always gets a new random candidate; Random.Next is nonnegative, so the
        // modulus lies in range.
        int resetter = _random.Next() % groupCount;
        int receiverCount = partialResult.Groups[resetter].Receivers.Count;
        optimalFilters.Solution[k].FilterChannels[resetter] = _random.Next() % receiverCount;
        for (resetter = 0; resetter < groupCount; resetter++) {
          if (Terminated) {
            return double.MaxValue;
          }
          receiverCount = partialResult.Groups[resetter].Receivers.Count;
          // Every group also changes with probability 1/groupCount, so a trial can move several
          // indices at once.
          if (_random.Next() % groupCount == 0) {
            optimalFilters.Solution[k].FilterChannels[resetter] = _random.Next() % receiverCount;
          }
        }
        var newFitness = GetFunctionValueIn();
        // Keeps the trial only if it is lower by a relative margin of 1e-9; from 100, a value of
        // 99.99999995 is still reverted because 99.9999999 < 99.99999995.
        if (_fitness * 0.999999999 < newFitness) {
          for (resetter = 0; resetter < groupCount; resetter++) {
            optimalFilters.Solution[k].FilterChannels[resetter] = tempSol[resetter];
          }
        } else {
          _fitness = newFitness;
        }
      }
      totalFitness += _fitness;
    }
    return totalFitness;
  }

  private double ComputeIndividualFitness() {
    if (Terminated) { return double.MaxValue; }
    return ComputeIndividualFitnessCore();
  }

  /// <summary>
  /// Coordinate descent: for each group in turn, tries every candidate with all others fixed and
  /// keeps the best before moving to the next group.
  /// </summary>
  private double ComputeIndividualFitnessCore() {
    var totalFitness = 0d;
    for (int outputCount = availableFilters.ReceiverSets.Count, O = 0; O < outputCount; O++) {
      var _fitness = double.MaxValue;
      ReceiverGroupSet partialResult = availableFilters.ReceiverSets[O];
      for (int groupCount = partialResult.Groups.Count, k = 0; k < groupCount; k++) {
        increaseSteps((float)(O + 1) * (float)(k + 1) * 1f / (outputCount * groupCount));
        if (Terminated) {
          return double.MaxValue;
        }
        _fitness = double.MaxValue;
        var i2 = 0;
        for (int receiverCount = partialResult.Groups[k].Receivers.Count, z = 0; z < receiverCount; z++) {
          optimalFilters.Solution[O].FilterChannels[k] = z;
          var temporaryVal = GetFunctionValueIn();
          // A candidate must beat the best so far by a relative 1e-9, so on ties the lowest index
          // wins; i2 stays 0 if none does.
          if (temporaryVal * 1.000000001 < _fitness) {
            _fitness = temporaryVal;
            i2 = z;
          }
        }
        optimalFilters.Solution[O].FilterChannels[k] = i2;
      }
      totalFitness += _fitness;
    }
    return totalFitness;
  }

  /// <summary>
  /// Every source must be a ParametricSoundSource, or the cast throws.
  /// </summary>
  private double GetFunctionValueIn() {
    var _sum = 0d;
    for (int i = 0; i < scene.Sources.Count; i++) {
      _sum += ((ParametricSoundSource)scene.Sources[i]).Evaluate(GetRemainingSolution(i));
    }
    return _sum;
  }

  /// <summary>
  /// The vector holds, for set j and group i in that order, the chosen candidate's value for this
  /// source as real then imaginary; sets with three and two groups give ten doubles.
  /// </summary>
  private double[] GetRemainingSolution(int currentFilter) {
    var remainingSolution = new List<double>();
    for (int j = 0; j < optimalFilters.Solution.Count; j++) {
      var currentSolution = optimalFilters.Solution[j];
      for (int i = 0; i < currentSolution.FilterChannels.Count; i++) {
        var index = currentSolution.FilterChannels[i];
        var value = availableFilters.ReceiverSets[j].Groups[i].Receivers[index][currentFilter];
        remainingSolution.Add(value.Real);
        remainingSolution.Add(value.Imaginary);
      }
    }
    return remainingSolution.ToArray();
  }
}

/// <summary>
/// Picks an index with probability proportional to its weight.
/// </summary>
internal class WeightedRandomSelector {
  private readonly Random random;
  private List<double> probabilities;

  internal WeightedRandomSelector(Random random, IList<double> weights) {
    this.random = random;
    SetWeights(weights);
  }

  /// <summary>
  /// Rejects empty lists and negative weights, then divides by the total; weights 1 and 3 become
  /// 0.25 and 0.75.
  /// </summary>
  private void SetWeights(IList<double> weights) {
    if (weights.Count < 1) {
      throw new Exception("There must be at least one entry in the list of probabilities.");
    }
    double total = 0d;
    foreach (double weight in weights) {
      if (weight < 0d) {
        throw new Exception("Probabilities must be nonnegative.");
      }
      total += weight;
    }
    probabilities = new List<double>();
    foreach (double weight in weights) {
      probabilities.Add(weight / total);
    }
  }

  /// <summary>
  /// Walks the cumulative sum until it reaches the random value; with 0.25 and 0.75, a draw of 0.6
  /// passes 0.25 and returns 1.
  /// </summary>
  internal int Pick() {
    double value = random.NextDouble();
    double cumulative = probabilities[0];
    int index = 0;
    while (value > cumulative) {
      index++;
      cumulative += probabilities[index];
    }
    return index;
  }
}

/// <summary>
/// Holds a list of items and a current item; nothing requires the current item to be in the list.
/// </summary>
internal class ItemHolder {
  private IDataObject currentItem;

  public ICollection<IDataObject> Items {
    get { return items; }
  }

  public IDataObject CurrentItem {
    get { return currentItem; }
    set { currentItem = value; }
  }

  private readonly List<IDataObject> items = new List<IDataObject>();
}

/// <summary>
/// An IScene built from plain fields, used as the scene when FilterSearchOptimizer.Create is
/// called; Sources and Surfaces always return the same list instances, which callers fill.
/// </summary>
internal class FilterDesignData : DataObjectBase, IScene, IDataObject {
  private ListenerState listener;
  private int depth;
  private int height;
  private int width;
  private readonly List<SoundSource> sources = new List<SoundSource>();
  private readonly List<TargetHolder> surfaces = new List<TargetHolder>();

  public FilterDesignData() : base(DataObjectType.None) {
  }

  public ListenerState Listener {
    get { return listener; }
    set { listener = value; }
  }

  public int Depth {
    get { return depth; }
    set { depth = value; }
  }

  public int Height {
    get { return height; }
    set { height = value; }
  }

  public int Width {
    get { return width; }
    set { width = value; }
  }

  public List<SoundSource> Sources {
    get { return sources; }
  }

  public List<TargetHolder> Surfaces {
    get { return surfaces; }
  }
}
