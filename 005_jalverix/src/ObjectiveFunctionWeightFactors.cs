using IPropertyStore = Persistence.ValueCodecBase;
using PropertyPrefix = Persistence.StorageKey;
using ReadContext = Persistence.ValueStore;
using WriteContext = Persistence.SaveContext;
using DataObjectVersion = Persistence.ByteRange;
/// <summary>
/// Holds five objective weights, persists them under prefixed keys, and reports changes through
/// WeightsChanged with one flag per changed weight. Setters raise only on a real change, SetWeights
/// batches three changes into one event, and CopyFrom raises all five flags at once. Defaults start
/// non-audience avoidance at zero and smoothness at 1.0.
/// </summary>
public class ObjectiveFunctionWeightFactors : IPersistentObject, IDataSerializable, ISettingsReader, ISettingsWriter
{
	[System.Flags]
	public enum WeightFlags
	{
		None = 0,
		PowerEfficiencyFlag = 1,
		SoundLevelDistributionFlag = 2,
		NonAudienceAreaAvoidanceFlag = 4,
		HeadroomFlag = 8,
		FilterSmoothnessFlag = 0x10
	}

	private const string PowerEfficiencyKey = "_powerEfficiency";

	private const string SoundLevelDistributionKey = "_soundLevelDistribution";

	private const string NonAudienceAreaAvoidanceKey = "_nonAudienceAreaAvoidance";

	private const string HeadroomKey = "_headroom";

	private const string FilterSmoothnessKey = "_filterSmoothness";

	private const string TypeName = "BRASATRA.Simulation.SoundSystemOptimization.ObjectiveFunctionWeightFactors";

	private static readonly DataObjectVersion Version = new DataObjectVersion(1, 0);

	/// <summary>
	/// These initial values also serve the settings reset, which copies from a fresh instance.
	/// </summary>
	private double powerEfficiency = 0.44444444444444442;

	private double soundLevelDistribution = 0.55555555555555558;

	private double nonAudienceAreaAvoidance;

	private double headroom = 0.44444444444444442;

	private double filterSmoothness = 1.0;

	private readonly Identity id = new Identity();

	public event System.Action<WeightFlags> WeightsChanged;

	/// <summary>
	/// Copies all five values and raises every flag even when nothing differs, so listeners always
	/// refresh.
	/// </summary>
	public void CopyFrom(ObjectiveFunctionWeightFactors source)
	{
		powerEfficiency = source.powerEfficiency;
		soundLevelDistribution = source.soundLevelDistribution;
		nonAudienceAreaAvoidance = source.nonAudienceAreaAvoidance;
		headroom = source.headroom;
		filterSmoothness = source.filterSmoothness;
		this.RaiseWeightsChanged(WeightFlags.PowerEfficiencyFlag | WeightFlags.SoundLevelDistributionFlag | WeightFlags.NonAudienceAreaAvoidanceFlag | WeightFlags.HeadroomFlag | WeightFlags.FilterSmoothnessFlag);
	}

	public ObjectiveFunctionWeightFactors()
	{
	}

	/// <summary>
	/// Copies the values without raising WeightsChanged.
	/// </summary>
	public ObjectiveFunctionWeightFactors(ObjectiveFunctionWeightFactors source)
	{
		powerEfficiency = source.powerEfficiency;
		soundLevelDistribution = source.soundLevelDistribution;
		nonAudienceAreaAvoidance = source.nonAudienceAreaAvoidance;
		headroom = source.headroom;
		filterSmoothness = source.filterSmoothness;
	}

	public double PowerEfficiency
	{
		get
		{
			return powerEfficiency;
		}
		set
		{
			// Comparison is exact: setting the same value raises nothing, while NaN always counts
			// as a change because NaN != NaN.
			if (powerEfficiency != value)
			{
				powerEfficiency = value;
				this.RaiseWeightsChanged(WeightFlags.PowerEfficiencyFlag);
			}
		}
	}

	public double SoundLevelDistribution
	{
		get
		{
			return soundLevelDistribution;
		}
		set
		{
			if (soundLevelDistribution != value)
			{
				soundLevelDistribution = value;
				this.RaiseWeightsChanged(WeightFlags.SoundLevelDistributionFlag);
			}
		}
	}

	public double NonAudienceAreaAvoidance
	{
		get
		{
			return nonAudienceAreaAvoidance;
		}
		set
		{
			if (nonAudienceAreaAvoidance != value)
			{
				nonAudienceAreaAvoidance = value;
				this.RaiseWeightsChanged(WeightFlags.NonAudienceAreaAvoidanceFlag);
			}
		}
	}

	public double Headroom
	{
		get
		{
			return headroom;
		}
		set
		{
			if (headroom != value)
			{
				headroom = value;
				this.RaiseWeightsChanged(WeightFlags.HeadroomFlag);
			}
		}
	}

	public double FilterSmoothness
	{
		get
		{
			return filterSmoothness;
		}
		set
		{
			if (filterSmoothness != value)
			{
				filterSmoothness = value;
				this.RaiseWeightsChanged(WeightFlags.FilterSmoothnessFlag);
			}
		}
	}

	/// <summary>
	/// Power, distribution and headroom are changed together, and one event carries the flags of
	/// only those that differed; avoidance and smoothness are untouched. If only power changes,
	/// listeners get flag 1.
	/// </summary>
	public void SetWeights(double power, double distribution, double headroomWeight)
	{
		WeightFlags a = WeightFlags.None;
		if (powerEfficiency != power)
		{
			powerEfficiency = power;
			a |= WeightFlags.PowerEfficiencyFlag;
		}
		if (soundLevelDistribution != distribution)
		{
			soundLevelDistribution = distribution;
			a |= WeightFlags.SoundLevelDistributionFlag;
		}
		if (headroom != headroomWeight)
		{
			headroom = headroomWeight;
			a |= WeightFlags.HeadroomFlag;
		}
		this.RaiseWeightsChanged(a);
	}

	private void RaiseWeightsChanged(WeightFlags flags)
	{
		// No event is raised when nothing changed.
		if (flags != 0)
		{
			WeightsChanged?.Invoke(flags);
		}
	}

	public Identity Id => id;

	public string DataTypeName => TypeName;

	public DataObjectVersion DataTypeVersion => Version;

	public string Label => DataTypeName;

	public DataObjectVersion Metadata => DataTypeVersion;

	public void Push(IPropertyStore store, PropertyPrefix prefix, ReadContext context) => Load(store, prefix, context);

	public void Read(IPropertyStore store, PropertyPrefix prefix, WriteContext context) => Save(store, prefix, context);

	/// <summary>
	/// Each value is read straight into its field, so no WeightsChanged is raised; the fallback
	/// passed to ExchangePrimitive is 1.0 for every weight except avoidance, which gets 0.0.
	/// </summary>
	public void Load(IPropertyStore store, PropertyPrefix prefix, ReadContext context)
	{
		store.ExchangePrimitive(prefix + "_powerEfficiency", out powerEfficiency, 1.0);
		store.ExchangePrimitive(prefix + "_soundLevelDistribution", out soundLevelDistribution, 1.0);
		store.ExchangePrimitive(prefix + "_nonAudienceAreaAvoidance", out nonAudienceAreaAvoidance, 0.0);
		store.ExchangePrimitive(prefix + "_headroom", out headroom, 1.0);
		store.ExchangePrimitive(prefix + "_filterSmoothness", out filterSmoothness, 1.0);
	}

	public void Save(IPropertyStore store, PropertyPrefix prefix, WriteContext context)
	{
		store.WriteValue(prefix + "_powerEfficiency", powerEfficiency);
		store.WriteValue(prefix + "_soundLevelDistribution", soundLevelDistribution);
		store.WriteValue(prefix + "_nonAudienceAreaAvoidance", nonAudienceAreaAvoidance);
		store.WriteValue(prefix + "_headroom", headroom);
		store.WriteValue(prefix + "_filterSmoothness", filterSmoothness);
	}

	internal static void Register()
	{
		// Registers CreateInstance under TypeName and Version with the registry.
		DataObjectRegistry.Register("BRASATRA.Simulation.SoundSystemOptimization.ObjectiveFunctionWeightFactors", Version, CreateInstance);
	}

	private static IPersistentObject CreateInstance()
	{
		return new ObjectiveFunctionWeightFactors();
	}
}
