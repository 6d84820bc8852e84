/*
 * Written from their callers (the first commit has no copy): the factory and run contracts of the
 * optimiser, and the parts of the Flexible run's settings view (its area list, weights, level
 * falloff and advanced settings presenters) as far as the run uses them: it builds them, shows the
 * composite they make (GetResult), refreshes the settings through it and detaches it on reset.
 * The views themselves are 012's (the jalverix presenters come with the settings-views issue).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

/// <summary>A run as the host holds it; each kind of run has its own commands.</summary>
public interface IOptimizationViewModel
{
}

public interface IOptimizerFactory
{
	string DisplayName { get; }

	IOptimizationViewModel CreateRun(IOptimizerInputs inputs, ReceiverAreas receiverAreas, IOptimizationOptions options, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, IRunSettings runSettings, OptimizationSettings settings);
}

public interface IOptimizationFactory
{
	IOptimizationViewModel Create(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters);
}

public interface IFactoryBase
{
}

public abstract class FactoryBase
{
}

public interface CanStartStateFactory2
{
	ICanStartState CreateCanStartState(IPlayable receiverDistribution);
}

public interface IReceiversInAreasTracker
{
	IList<ReceiverArea> ReceiversInAreas { get; }

	event Action AreasChanged;
}

public interface DistributionFactory
{
	IReceiversInAreasTracker CreateReceiversInAreasTracker(IFilterSet receiverDistributionDataObject);
}

public interface IMemoryWarningStateFactory
{
	IMemoryWarningState CreateMemoryWarningState(FilterChannelGroups filterChannelGroups, IFilterSet receiverDistributionDataObject);
}

public interface IVenueItemFactory
{
	ChannelGroupDefinition CreateReceiverSet(IEnumerable<ChannelInfo> channels, string name);
}

/// <summary>The settings view of an IIR-selection run: it shows the parts attached to it.</summary>
public interface IOptimizerHost
{
	bool IsStartEnabled { get; set; }

	void Attach(object part);

	object GetState();
}

public interface IOptimizerHostProvider
{
	IOptimizerHost GetHost();
}

/// <summary>Result of ICostEvaluator (no implementation in the part).</summary>
public class ProcessingResult
{
}

/// <summary>How a target's values are spread (TargetInfo).</summary>
public class Distribution
{
}

/// <summary>The settings view of an IIR-selection run: the attached parts, in order.</summary>
internal class OptimizerHost : IOptimizerHost
{
	private readonly List<object> parts = new List<object>();

	public bool IsStartEnabled { get; set; }

	public void Attach(object part) => parts.Add(part);

	public object GetState() => parts.AsReadOnly();
}

[Export(typeof(IOptimizerHostProvider))]
public class OptimizerHostProvider : IOptimizerHostProvider
{
	public IOptimizerHost GetHost() => new OptimizerHost();
}

/// <summary>A part handed to a settings view and what it presents.</summary>
internal class SettingsPart : IResultSource, IBufferLease, IBufferCycle, ISession
{
	private readonly object presented;

	internal SettingsPart(object presented)
	{
		this.presented = presented;
	}

	public object Result() => presented;

	public object Get() => presented;

	public object Take() => presented;

	public object Open() => presented;

	public void Prepare()
	{
	}

	public void Finish()
	{
	}

	public void Release()
	{
	}

	public void Dispose()
	{
	}
}

/// <summary>The area list part: the receivers of each area, as the tracker counts them.</summary>
[Export(typeof(ICoefficientSource))]
public class CoefficientSource : ICoefficientSource
{
	public IResultSource Fetch(IOptimizerInputs inputs, IReceiversInAreasTracker tracker) => new SettingsPart(tracker);
}

/// <summary>The loudness-directivity part: the objective weights.</summary>
[Export(typeof(IMaterialResolver))]
public class MaterialResolver : IMaterialResolver
{
	public IBufferLease Resolve(OptimizationSettings settings) => new SettingsPart(settings.ObjectiveFunctionWeights);
}

/// <summary>The level-falloff part: the areas' data sources.</summary>
[Export(typeof(IAcousticLookup))]
public class AcousticLookup : IAcousticLookup
{
	public IBufferCycle Lookup(IOptimizerInputs inputs) => new SettingsPart(inputs.TargetInfos);
}

/// <summary>The multi-area settings part of OptimizationViewModel.</summary>
[Export(typeof(ISessionFactory))]
public class SettingsSessionFactory : ISessionFactory
{
	public ISession CreateSession(IOptimizerInputs inputs, IReceiversInAreasTracker tracker) => new SettingsPart(tracker);
}

/// <summary>Creates the view parts of a Flexible run by type.</summary>
[Export]
public class ObjectResolver
{
	public object Resolve(Type type) => Activator.CreateInstance(type, true);
}

/// <summary>Orders the area models of the area list by their data source's place in the inputs.</summary>
[Export]
public class ModelComparer
{
	internal int Compare(IOptimizerInputs inputs, DataSource first, DataSource second) => inputs.TargetInfos.IndexOf(first).CompareTo(inputs.TargetInfos.IndexOf(second));
}

/// <summary>The weights part's owner of the gain set (the objective weights).</summary>
[Export]
public class GainSetOwner
{
}

/// <summary>The level-falloff part's calculator of the gain set.</summary>
[Export]
public class GainSetCalculator
{
}

/// <summary>Builds the model of one area for the area list.</summary>
internal class ModelBuilder
{
	internal KeyValuePair<DataSource, int> Build(DataSource source, int receivers) => new KeyValuePair<DataSource, int>(source, receivers);
}

/// <summary>The area list of the Flexible run: every data source with its receiver count.</summary>
internal class ModelHost
{
	private readonly ModelBuilder builder;
	private readonly ModelComparer comparer;
	private readonly IOptimizerInputs inputs;
	private readonly IReceiversInAreasTracker tracker;

	internal ModelHost(ModelBuilder builder, ModelComparer comparer, IOptimizerInputs inputs, IReceiversInAreasTracker tracker)
	{
		this.builder = builder;
		this.comparer = comparer;
		this.inputs = inputs;
		this.tracker = tracker;
	}

	internal List<KeyValuePair<DataSource, int>> Areas
	{
		get
		{
			var areas = new List<KeyValuePair<DataSource, int>>();
			for (int i = 0; i < inputs.TargetInfos.Count; i++)
			{
				IList<ReceiverArea> receivers = tracker.ReceiversInAreas;
				areas.Add(builder.Build(inputs.TargetInfos[i], receivers != null && i < receivers.Count ? receivers[i].Positions.Count : 0));
			}
			areas.Sort((a, b) => comparer.Compare(inputs, a.Key, b.Key));
			return areas;
		}
	}
}

/// <summary>The level-falloff part: the level decrease of each area.</summary>
internal class FilterSourceAdapter
{
	internal FilterSourceAdapter(GainSetCalculator calculator, IOptimizerInputs inputs)
	{
		Inputs = inputs;
	}

	internal IOptimizerInputs Inputs { get; }
}

/// <summary>The settings view of a Flexible run, filled by RunComposite.</summary>
public class ResultStore
{
	public IList<object> Parts { get; } = new List<object>();
}

/// <summary>What a Flexible run shows: the view it was given.</summary>
public class ResultAccessor
{
	private object source;

	public void SetSource(object value) => source = value;

	public object GetResult() => source;
}

/// <summary>
/// The settings view of a Flexible run made of its parts: Take fills and returns the view, Finish
/// tells the sinks to compute again from the settings, Prepare detaches the advanced-settings
/// presenter from the settings.
/// </summary>
internal class RunComposite : ICacheCycle
{
	private readonly ResultStore store;
	private readonly ReceiverOptimizationBinder binder;
	private readonly OptimizationSettings settings;
	private readonly object[] parts;

	internal RunComposite(ResultStore store, ModelHost areas, ReceiverSourceAdapter weights, ReceiverOptimizationBinder binder, FilterSourceAdapter falloff, OptimizationSettings settings, IOptimizationState state)
	{
		this.store = store;
		this.binder = binder;
		this.settings = settings;
		parts = new object[] { areas, weights, binder.Current(), falloff, state };
	}

	public void Prepare() => binder.Advance();

	public object Take()
	{
		store.Parts.Clear();
		foreach (object part in parts)
		{
			store.Parts.Add(part);
		}
		return store;
	}

	public void Finish() => settings.Refresh();
}

/// <summary>
/// The advanced settings view of a Flexible run (012's AdvancedSettingsEditor plays this role):
/// receiver density, normalisation mode, frequency range and the reference receiver.
/// </summary>
public class SoundSystemModel : INotifyPropertyChanged
{
	private double receiverLineDensity;
	private NormalizationModeCode filterNormalizationMode;
	private Tuple<double, double> frequencyRange;
	private int selectedIndex;

	public double ReceiverLineDensity
	{
		get => receiverLineDensity;
		set => Set(ref receiverLineDensity, value, "ReceiverLineDensity");
	}

	public NormalizationModeCode FilterNormalizationMode
	{
		get => filterNormalizationMode;
		set => Set(ref filterNormalizationMode, value, "FilterNormalizationMode");
	}

	public Tuple<double, double> OptimizationFrequencyRange
	{
		get => frequencyRange;
		set => Set(ref frequencyRange, value, "OptimizationFrequencyRange");
	}

	public int SelectedReferenceReceiverIndex
	{
		get => selectedIndex;
		set => Set(ref selectedIndex, value, "SelectedReferenceReceiverIndex");
	}

	public List<string> ReferenceReceiverLabels { get; set; } = new List<string>();

	public bool ReceiversAvailable { get; private set; }

	public event PropertyChangedEventHandler PropertyChanged;

	public void SetReceiversAvailable(bool available) => ReceiversAvailable = available;

	public object GetView() => this;

	/// <summary>As a view does, tells of a value only when it changes.</summary>
	private void Set<T>(ref T field, T value, string name)
	{
		if (!EqualityComparer<T>.Default.Equals(field, value))
		{
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
