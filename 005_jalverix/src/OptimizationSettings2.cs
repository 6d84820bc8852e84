/*
 * Optimization settings data object: receiver densities, distribution mode, weight preset and
 * weights, normalization mode, frequency range, unspecified-region mode and accuracy. Each setter
 * stores its value, calls EndUpdate and then OnPropertyChanged with the property name. It owns a weights object
 * whose WeightsChanged is forwarded to EndUpdate. Choosing a preset rewrites four weights through
 * SetPresetWeights. The constructor resets to defaults, and Load and Save persist every value
 * under prefixed keys, with the weights stored through the registry.
 */
using IPropertyStore = Persistence.ValueCodecBase;
using PropertyPrefix = Persistence.StorageKey;
using ReadContext = Persistence.ValueStore;
using WriteContext = Persistence.SaveContext;
using DataObjectVersion = Persistence.ByteRange;
using System;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.Simulation.SoundSystemOptimization;

public class OptimizationSettings2 : DataObjectBase, OptimizationSettings, IDataObject, IPersistentObject, IDataSerializable, ISettingsReader, ISettingsWriter
{
	private const string ReceiverLineDensityKey = "_receiverLineDensity";

	private const string ReceiverSurfaceDensityKey = "_receiverSurfaceDensity";

	private const string ObjectiveFunctionWeightsKey = "_objectiveFunctionWeights";

	private const string ObjectiveFunctionWeightPresetKey = "_objectiveFunctionWeightPreset";

	private const string ReceiverDistributionModeKey = "_receiverDistributionMode";

	private const string FilterNormalizationModeKey = "_filterNormalizationMode";

	private const string OptimizationFrequencyRangeMinKey = "_optimizationFrequencyRangeMin";

	private const string OptimizationFrequencyRangeMaxKey = "_optimizationFrequencyRangeMax";

	private const string UnspecifiedRegionsHandlingModeKey = "_unspecifiedRegionsHandlingMode";

	private const string OptimizationAccuracyKey = "_optimizationAccuracy";

	private const string TypeName = "BRASATRA.Simulation.SoundSystemOptimization.Settings";

	private static readonly DataObjectVersion Version = new DataObjectVersion(1, 1);

	/// <summary>
	/// DefaultSurfaceDensity = 3.0 / 50.0 = 0.06; ResetToDefaults multiplies the line density by
	/// it.
	/// </summary>
	private static readonly double SurfaceDensityReference = 50.0;

	public static readonly double DefaultSurfaceDensity = 3.0 / SurfaceDensityReference;

	private double receiverLineDensity;

	private double receiverSurfaceDensity;

	private ObjectiveFunctionWeightPresets weightPreset;

	/// <summary>
	/// Owned weights; OnWeightsChanged forwards their changes to EndUpdate.
	/// </summary>
	private ObjectiveFunctionWeightFactors weights;

	private DistributionMode distributionMode;

	private FilterNormalizationModes normalizationMode;

	private Tuple<double, double> frequencyRange;

	private DontCareMode unspecifiedRegionsMode;

	private double accuracy;

	private readonly Identity id = new Identity();

	public Identity Id => id;

	public string DataTypeName => TypeName;

	public DataObjectVersion DataTypeVersion => Version;

	public string Label => DataTypeName;

	public DataObjectVersion Metadata => DataTypeVersion;

	public void Push(IPropertyStore store, PropertyPrefix prefix, ReadContext context) => Load(store, prefix, context);

	public void Read(IPropertyStore store, PropertyPrefix prefix, WriteContext context) => Save(store, prefix, context);

	public double ReceiverLineDensity
	{
		get
		{
			return receiverLineDensity;
		}
		set
		{
			// Every setter follows this pattern with no equality check, so assigning the same
			// value still calls EndUpdate and OnPropertyChanged.
			receiverLineDensity = value;
			base.EndUpdate();
			base.OnPropertyChanged("ReceiverLineDensity");
		}
	}

	public double ReceiverSurfaceDensity
	{
		get
		{
			return receiverSurfaceDensity;
		}
		set
		{
			receiverSurfaceDensity = value;
			base.EndUpdate();
			base.OnPropertyChanged("ReceiverSurfaceDensity");
		}
	}

	public DistributionMode ReceiverDistributionMode
	{
		get
		{
			return distributionMode;
		}
		set
		{
			distributionMode = value;
			base.EndUpdate();
			base.OnPropertyChanged("ReceiverDistributionMode");
		}
	}

	public ObjectiveFunctionWeightPresets ObjectiveFunctionWeightPreset
	{
		get
		{
			return weightPreset;
		}
		set
		{
			// The preset is applied before EndUpdate and OnPropertyChanged, so the weight setters have already
			// raised their own changes, and listeners to the preset change see the updated
			// weights.
			weightPreset = value;
			ApplyWeightPreset();
			base.EndUpdate();
			base.OnPropertyChanged("ObjectiveFunctionWeightPreset");
		}
	}

	public FilterNormalizationModes FilterNormalizationMode
	{
		get
		{
			return normalizationMode;
		}
		set
		{
			normalizationMode = value;
			// The mode's own listener replaces the normalization run first, so the run it replaces does not react to this change.
			base.OnPropertyChanged("FilterNormalizationMode");
			base.EndUpdate();
		}
	}

	/// <summary>
	/// There is no setter: the weights change in place, or Load replaces them.
	/// </summary>
	public ObjectiveFunctionWeightFactors ObjectiveFunctionWeights => weights;

	public Tuple<double, double> OptimizationFrequencyRange
	{
		get
		{
			// Returns a new tuple each time; the setter also stores a new tuple built from the
			// given items, so a null value throws NullReferenceException.
			return new Tuple<double, double>(frequencyRange.Item1, frequencyRange.Item2);
		}
		set
		{
			frequencyRange = new Tuple<double, double>(value.Item1, value.Item2);
			base.EndUpdate();
			base.OnPropertyChanged("OptimizationFrequencyRange");
		}
	}

	public DontCareMode UnspecifiedRegionsHandlingMode
	{
		get
		{
			return unspecifiedRegionsMode;
		}
		set
		{
			unspecifiedRegionsMode = value;
			base.EndUpdate();
			base.OnPropertyChanged("UnspecifiedRegionsHandlingMode");
		}
	}

	public double OptimizationAccuracy
	{
		get
		{
			return accuracy;
		}
		set
		{
			accuracy = value;
			base.EndUpdate();
			base.OnPropertyChanged("OptimizationAccuracy");
		}
	}

	public OptimizationSettings2()
		: base((DataObjectType)3)
	{
		// Subscribing before ResetToDefaults routes the reset's weight changes through
		// OnWeightsChanged.
		weights = new ObjectiveFunctionWeightFactors();
		weights.WeightsChanged += OnWeightsChanged;
		ResetToDefaults();
	}

	public void Load(IPropertyStore store, PropertyPrefix prefix, ReadContext context)
	{
		// Load assigns fields directly and calls neither EndUpdate nor OnPropertyChanged.
		store.ExchangePrimitive(prefix + "_receiverLineDensity", out receiverLineDensity, 1.0);
		store.ExchangePrimitive(prefix + "_receiverSurfaceDensity", out receiverSurfaceDensity, 1.0);
		// The weights object is replaced by the one the registry builds from the store.
		weights.WeightsChanged -= OnWeightsChanged;
		weights = (ObjectiveFunctionWeightFactors)DataObjectRegistry.Read(store, prefix + "_objectiveFunctionWeights", context);
		int storedWeightPreset;
		store.ExchangePrimitive(prefix + "_objectiveFunctionWeightPreset", out storedWeightPreset, 2);
		weightPreset = (ObjectiveFunctionWeightPresets)storedWeightPreset;
		// Applying the preset right after reading it overwrites the loaded power, distribution,
		// headroom and avoidance for the four named presets, and smoothness stays as loaded; any
		// other preset value keeps all loaded weights.
		ApplyWeightPreset();
		weights.WeightsChanged += OnWeightsChanged;
		int storedDistributionMode;
		store.ExchangePrimitive(prefix + "_receiverDistributionMode", out storedDistributionMode, 0);
		distributionMode = (DistributionMode)storedDistributionMode;
		int storedNormalizationMode;
		store.ExchangePrimitive(prefix + "_filterNormalizationMode", out storedNormalizationMode, 2);
		normalizationMode = (FilterNormalizationModes)storedNormalizationMode;
		// The fallbacks here, 20 to 20000 Hz and accuracy 0.5, differ from ResetToDefaults, which
		// sets 62.5 to 16000.1 and 1.0.
		store.ExchangePrimitive(prefix + "_optimizationFrequencyRangeMin", out double minFrequency, 20.0);
		store.ExchangePrimitive(prefix + "_optimizationFrequencyRangeMax", out double maxFrequency, 20000.0);
		frequencyRange = new Tuple<double, double>(minFrequency, maxFrequency);
		int storedUnspecifiedRegionsMode;
		store.ExchangePrimitive(prefix + "_unspecifiedRegionsHandlingMode", out storedUnspecifiedRegionsMode, 1);
		unspecifiedRegionsMode = (DontCareMode)storedUnspecifiedRegionsMode;
		store.ExchangePrimitive(prefix + "_optimizationAccuracy", out accuracy, 0.5);
	}

	public void Save(IPropertyStore store, PropertyPrefix prefix, WriteContext context)
	{
		store.WriteValue(prefix + "_receiverLineDensity", receiverLineDensity);
		store.WriteValue(prefix + "_receiverSurfaceDensity", receiverSurfaceDensity);
		// The weights are written through the registry under their own key, and the enums are
		// stored as int.
		DataObjectRegistry.Write((ISettingsWriter)weights, store, prefix + "_objectiveFunctionWeights", context);
		store.WriteValue(prefix + "_objectiveFunctionWeightPreset", (int)weightPreset);
		store.WriteValue(prefix + "_receiverDistributionMode", (int)distributionMode);
		store.WriteValue(prefix + "_filterNormalizationMode", (int)normalizationMode);
		store.WriteValue(prefix + "_optimizationFrequencyRangeMin", frequencyRange.Item1);
		store.WriteValue(prefix + "_optimizationFrequencyRangeMax", frequencyRange.Item2);
		store.WriteValue(prefix + "_unspecifiedRegionsHandlingMode", (int)unspecifiedRegionsMode);
		store.WriteValue(prefix + "_optimizationAccuracy", accuracy);
	}

	public void CopyFrom(OptimizationSettings source)
	{
		receiverLineDensity = source.ReceiverLineDensity;
		receiverSurfaceDensity = source.ReceiverSurfaceDensity;
		// The weight copy raises all five flags, and the preset is copied without being applied,
		// so the weights stay exactly as in the source; ObjectiveFunctionWeights gets no OnPropertyChanged.
		weights.CopyFrom(source.ObjectiveFunctionWeights);
		weightPreset = source.ObjectiveFunctionWeightPreset;
		distributionMode = source.ReceiverDistributionMode;
		normalizationMode = source.FilterNormalizationMode;
		frequencyRange = new Tuple<double, double>(source.OptimizationFrequencyRange.Item1, source.OptimizationFrequencyRange.Item2);
		unspecifiedRegionsMode = source.UnspecifiedRegionsHandlingMode;
		accuracy = source.OptimizationAccuracy;
		base.EndUpdate();
		base.OnPropertyChanged("ReceiverLineDensity");
		base.OnPropertyChanged("ReceiverSurfaceDensity");
		base.OnPropertyChanged("ObjectiveFunctionWeightPreset");
		base.OnPropertyChanged("ReceiverDistributionMode");
		base.OnPropertyChanged("FilterNormalizationMode");
		base.OnPropertyChanged("OptimizationFrequencyRange");
		base.OnPropertyChanged("UnspecifiedRegionsHandlingMode");
		base.OnPropertyChanged("OptimizationAccuracy");
	}

	public void ResetToDefaults()
	{
		// A fresh instance restores the field defaults, including smoothness 1.0; the Balanced
		// preset below then overwrites the other four weights.
		weights.CopyFrom(new ObjectiveFunctionWeightFactors());
		receiverLineDensity = 1.0;
		// 1.0 × 0.06 = 0.06.
		receiverSurfaceDensity = receiverLineDensity * DefaultSurfaceDensity;
		distributionMode = DistributionMode.Lines;
		weightPreset = ObjectiveFunctionWeightPresets.Balanced;
		// Balanced calls SetPresetWeights(0.25, 0.2, 0.04), so avoidance becomes 0.04.
		ApplyWeightPreset();
		normalizationMode = FilterNormalizationModes.GlobalEqualizationWithRolloff;
		frequencyRange = new Tuple<double, double>(62.5, 16000.1);
		unspecifiedRegionsMode = DontCareMode.Implicit;
		accuracy = 1.0;
		base.EndUpdate();
		base.OnPropertyChanged("ReceiverLineDensity");
		base.OnPropertyChanged("ReceiverSurfaceDensity");
		base.OnPropertyChanged("ReceiverDistributionMode");
		base.OnPropertyChanged("ObjectiveFunctionWeightPreset");
		base.OnPropertyChanged("FilterNormalizationMode");
		base.OnPropertyChanged("OptimizationFrequencyRange");
		base.OnPropertyChanged("UnspecifiedRegionsHandlingMode");
		base.OnPropertyChanged("OptimizationAccuracy");
	}

	private void OnWeightsChanged(ObjectiveFunctionWeightFactors.WeightFlags flags)
	{
		// Any weight change calls EndUpdate, but OnPropertyChanged is not called for it.
		base.EndUpdate();
	}

	private void ApplyWeightPreset()
	{
		// Preset values outside these four cases leave the weights unchanged.
		switch (weightPreset)
		{
		case ObjectiveFunctionWeightPresets.HighLevel:
			SetPresetWeights(0.64, 0.2, 0.04);
			break;
		case ObjectiveFunctionWeightPresets.HighSmoothness:
			SetPresetWeights(0.04, 0.2, 0.04);
			break;
		case ObjectiveFunctionWeightPresets.Balanced:
			SetPresetWeights(0.25, 0.2, 0.04);
			break;
		case ObjectiveFunctionWeightPresets.StrongAvoidance:
			SetPresetWeights(0.25, 0.2, 0.2);
			break;
		}
	}

	private void SetPresetWeights(double levelRatio, double headroomRatio, double avoidance)
	{
		// Both ratios must lie within 0 to 1 inclusive, and avoidance is not checked; HighLevel
		// passes 0.64 and 0.2, which are inside the range.
		if (levelRatio < 0.0 || levelRatio > 1.0 || headroomRatio < 0.0 || headroomRatio > 1.0)
		{
			throw new Exception("Invalid paramters to set objective function weights.");
		}
		// Each setter raises its own WeightsChanged, so one preset can call EndUpdate up to four times.
		weights.PowerEfficiency = ReceiverSourceAdapter.BlendAdditive(headroomRatio, levelRatio);
		weights.SoundLevelDistribution = ReceiverSourceAdapter.ComplementProduct(headroomRatio, levelRatio);
		weights.Headroom = ReceiverSourceAdapter.ScaleComplement(headroomRatio, levelRatio);
		weights.NonAudienceAreaAvoidance = avoidance;
	}

	internal static void Register()
	{
		DataObjectRegistry.Register("BRASATRA.Simulation.SoundSystemOptimization.Settings", Version, CreateInstance);
	}

	private static IPersistentObject CreateInstance()
	{
		return new OptimizationSettings2();
	}
}
