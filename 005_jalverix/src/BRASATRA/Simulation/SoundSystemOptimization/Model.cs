/*
 * Written from its callers (the first commit has no copy): the host's domain model as the optimiser
 * reads it. Channel groups of channels (each with its id, its source spectrum and the positions and
 * aims of its boxes), receiver areas made of triangles, one data source per area (its kind, weight,
 * relative target level, level decrease, channel-group weights and height), the run settings the
 * results go to, and the IIR filter candidates and choices. The data objects that hold them are
 * DataObjectBase, so the sinks recompute when they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;
using SignalFilters;

namespace BRASATRA.Simulation.SoundSystemOptimization
{
	/// <summary>
	/// The kind of a receiver area. Audience and Active name target areas in the Drarovo layout and
	/// the receiver placement; Excluded names the areas that get no receivers (don't care). In the
	/// part's namespace, as 012 has an s4sisigui.AreaKind of its own.
	/// </summary>
	public enum AreaKind
	{
		Target,
		DontCare,
		Avoid,
		Audience = Target,
		Active = Target,
		Excluded = DontCare
	}
}

public enum DistributionModeCode
{
	Lines,
	Surface
}

/// <summary>A receiver area's surface: its triangles.</summary>
public class AreaSurface
{
	public AreaSurface(IEnumerable<Triangle> triangles)
	{
		Triangles = new List<Triangle>(triangles);
	}

	public IList<Triangle> Triangles { get; }
}

public interface ReceiverAreas : IDataObject
{
	IList<AreaSurface> Areas { get; }
}

/// <summary>The receiver areas of the venue, one surface per area, in the order of the data sources.</summary>
public class ReceiverAreasDataObject : DataObjectBase, ReceiverAreas
{
	public ReceiverAreasDataObject() : base(DataObjectType.DynamicInput)
	{
	}

	public IList<AreaSurface> Areas { get; } = new List<AreaSurface>();
}

/// <summary>
/// The optimiser settings of one receiver area. RelativeTargetLevel and LevelDecreaseFromFrontToBack
/// are in dB (per doubling of distance); ChannelGroupWeights holds one weight per channel group;
/// Height and Elevation are the area's height and lowest point in the Drarovo aim plane.
/// </summary>
public class DataSource : DataObjectBase
{
	private AreaKind areaType;
	private Bound relativeTargetLevel;
	private Bound levelDecrease;

	public DataSource() : base(DataObjectType.Data)
	{
	}

	/// <summary>The area's name, as the settings views list it.</summary>
	public string Name { get; set; }

	public AreaKind AreaType
	{
		get => areaType;
		set { areaType = value; OnPropertyChanged("AreaType"); }
	}

	public double Weight { get; set; } = 1d;

	public Bound RelativeTargetLevel
	{
		get => relativeTargetLevel;
		set { relativeTargetLevel = value; OnPropertyChanged("RelativeTargetLevel"); }
	}

	public Bound LevelDecreaseFromFrontToBack
	{
		get => levelDecrease;
		set { levelDecrease = value; OnPropertyChanged("LevelDecreaseFromFrontToBack"); }
	}

	public IList<double> ChannelGroupWeights { get; set; } = new List<double>();

	public AreaSurface Geometry { get; set; }

	public Core.BoundedDouble Height { get; set; } = new Core.BoundedDouble(0d, 100d, 0d);

	public Core.BoundedDouble Elevation { get; set; } = new Core.BoundedDouble(-100d, 100d, 0d);
}

public interface IOptimizerInputs : IDataObject
{
	IList<DataSource> TargetInfos { get; }
}

/// <summary>Where a box of a channel stands and where it aims: Orientation.Forward(Axis).</summary>
public class ReceiverPosition
{
	public FilterGains Position { get; set; }

	public Geometry.Orientation Orientation { get; set; } = new Geometry.Orientation();

	public FilterGains Axis { get; set; } = new FilterGains(1d, 0d, 0d);
}

/// <summary>One channel: its id (the key of its result), its source spectrum and its boxes.</summary>
public class ChannelInfo
{
	public ChannelInfo(Identity id, ChannelSource source)
	{
		Id = id;
		Source = source;
	}

	public Identity Id { get; }

	public ChannelSource Source { get; }

	public IList<ReceiverPosition> Positions { get; } = new List<ReceiverPosition>();
}

public interface ChannelGroupDefinition
{
	string Name { get; }

	int Count { get; }

	FilterGains AveragePosition { get; }

	FilterGains AverageOffset { get; }

	ChannelInfo GetMember(int index);
}

public interface FilterChannelGroups : IDataObject
{
	IList<ChannelGroupDefinition> Groups { get; }
}

/// <summary>Base of the per-channel results in IRunSettings.Results (an AreaWrapper holding a spectrum).</summary>
public abstract class AreaBase
{
}

public interface IRunSettings : IDataObject
{
	Dictionary<Identity, AreaBase> Results { get; set; }
}

/// <summary>The run settings a run publishes its filter spectra to, one per channel id.</summary>
public class RunSettingsDataObject : DataObjectBase, IRunSettings
{
	public RunSettingsDataObject() : base(DataObjectType.Result)
	{
	}

	public Dictionary<Identity, AreaBase> Results { get; set; } = new Dictionary<Identity, AreaBase>();
}

public interface IOptimalIirFilters : IDataObject
{
	IList<FilterChannelGroup> Solution { get; set; }
}

public interface AvailableIirFilters : IDataObject
{
	IList<ReceiverGroupSet> ReceiverSets { get; }
}

/// <summary>A reference receiver: a named listening position.</summary>
public class Receiver : INotifyPropertyChanged
{
	private string label;
	private FilterGains location;

	public string Label
	{
		get => label;
		set { label = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Label")); }
	}

	public FilterGains Location
	{
		get => location;
		set { location = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); }
	}

	public event PropertyChangedEventHandler PropertyChanged;
}

/// <summary>The reference receivers of the project and the one selected.</summary>
public interface IOptimizationOptions
{
	IList<Receiver> ReferenceReceivers { get; }

	int SelectedReferenceReceiverIndex { get; set; }

	event Action<IList<Receiver>> ReferenceReceiversAdded;

	event Action<IList<Receiver>> ReferenceReceiversRemoved;

	event Action ReferenceReceiversReset;

	event Action SelectedReferenceReceiverChanged;
}

/// <summary>
/// Multiplies a simulated response by the inverse of the channel's source spectrum (ResponseFactory in
/// the first commit; renamed, as 001 has a ResponseFactory of another role).
/// </summary>
internal static class ChannelResponseFactory
{
	public static AreaGeometry Create(ChannelSource source, ComplexSpectrum response)
	{
		return new AreaGeometry(SpectrumDeconvolver.Deconvolve(source, response).ToSpectrum(ComplexSpectrum.CreateUnitSpectrum(source.Frequencies)));
	}
}

/// <summary>
/// A complex spectrum with the operations the optimiser applies to it: division by a level per
/// frequency and multiplication by a decibel curve.
/// </summary>
public class AreaGeometry : ComplexSpectrum
{
	public AreaGeometry(IFrequencyList frequencies) : base(frequencies)
	{
	}

	public AreaGeometry(ComplexSpectrum other) : base(other)
	{
	}

	public int Length => Count;

	public void SetValue(int index, Complex value) => this[index] = value;

	public static AreaGeometry operator /(AreaGeometry spectrum, AmplitudeSpectrum levels)
	{
		var result = new AreaGeometry(spectrum);
		for (int i = 0; i < result.Count; i++)
		{
			result[i] = spectrum[i] / levels[i].Value;
		}
		return result;
	}

	public static AreaGeometry operator *(AreaGeometry spectrum, LevelLogFreqTransferFunction gains)
	{
		var result = new AreaGeometry(spectrum);
		for (int i = 0; i < result.Count; i++)
		{
			result[i] = spectrum[i] * gains[i];
		}
		return result;
	}
}
