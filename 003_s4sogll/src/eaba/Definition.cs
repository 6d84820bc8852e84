/*
 * The data model of a loaded loudspeaker definition (eaba), missing from the first commit and written from
 * its callers: the definition (kind, box types, cluster presets, rigging frames, connector scales, limits,
 * filter banks), the per-box tables an engine works on (BoxPool), and a cluster's box list (Quantity of
 * ExtraBoxData). The GLL reader in stubs/GllEngine fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace s3
{
	/// <summary>An ordered list with the count and the add/remove calls the part uses.</summary>
	public class BoxCollection<T> : List<T>
	{
		public BoxCollection()
		{
		}

		public BoxCollection(IEnumerable<T> items) : base(items)
		{
		}

		public int xaqz
		{
			get { return Count; }
		}

		public T get_xaqz(int index)
		{
			return this[index];
		}

		/// <summary>Appends an item.</summary>
		public void uder(T item)
		{
			Add(item);
		}

		/// <summary>Removes the item at index.</summary>
		public void uder(int index)
		{
			RemoveAt(index);
		}
	}
}

namespace eaba
{
	using s3;

	/// <summary>A loaded definition.</summary>
	public class ProjectModel
	{
		public enum GllKind
		{
			Cluster,
			Transducer = Cluster,
			Linearray,
			Loudspeaker
		}

		public GllKind Kind { get; set; }

		public string Name { get; set; } = "";

		/// <summary>The box types (radiators) of the definition.</summary>
		public BoxCollection<LinkedNode> BoxTypes { get; } = new BoxCollection<LinkedNode>();

		/// <summary>Cluster presets.</summary>
		public BoxCollection<ataz> Presets { get; } = new BoxCollection<ataz>();

		/// <summary>Rigging frame types of a line array.</summary>
		public BoxCollection<SourceNode> Frames { get; } = new BoxCollection<SourceNode>();

		/// <summary>Connectors of a line array: the splay angles a box type allows after another.</summary>
		public BoxCollection<atbb> Scales { get; } = new BoxCollection<atbb>();

		/// <summary>Rigging limits.</summary>
		public BoxCollection<ArgumentRecord> Limits { get; } = new BoxCollection<ArgumentRecord>();

		/// <summary>Filter definitions, by name.</summary>
		public BoxCollection<atar> Banks { get; } = new BoxCollection<atar>();

		public atar FindBank(string name)
		{
			return Banks.FirstOrDefault(bank => bank.Name == name);
		}

		public LinkedNode FindBoxType(string name)
		{
			return BoxTypes.FirstOrDefault(type => type.Name == name);
		}

		/// <summary>Makes input configuration number index the active one of a box table.</summary>
		public void ApplyInputConfig(BoxPool pool, int index)
		{
			pool.InputConfigIndex = index;
		}
	}

	/// <summary>One point of a box (element, acoustic centre) with its own filter.</summary>
	public class atbm
	{
		public string Name { get; set; }

		public Vector3 Position { get; set; }

		/// <summary>Gain of the element's own filter in dB.</summary>
		public double Gain { get; set; }
	}

	/// <summary>A box type: radiating elements, input configurations, mass and geometry.</summary>
	public class LinkedNode
	{
		public string Name { get; set; }

		public string Label { get; set; } = "";

		public string ObjectType { get; set; } = "";

		public Vector3 StartState { get; set; }

		public Vector3 FinalState { get; set; }

		public double EndTime { get; set; }

		public Vector3 BoundingBox { get; set; }

		public double SphereRadius { get; set; }

		public double TransitionPeriod { get; set; }

		public Amount Timing { get; set; } = new Amount();

		/// <summary>The elements of the box.</summary>
		public BoxCollection<atbm> Segments { get; } = new BoxCollection<atbm>();

		/// <summary>The input configurations of the box.</summary>
		public BoxCollection<atag> Sources { get; } = new BoxCollection<atag>();
	}

	/// <summary>Wireframe of a box or frame.</summary>
	public class Amount
	{
		public Wireframe Wireframe { get; set; } = new Wireframe();
	}

	public class Wireframe
	{
		public BoxCollection<NodeElement> Nodes { get; } = new BoxCollection<NodeElement>();

		public BoxCollection<LineElement> Lines { get; } = new BoxCollection<LineElement>();
	}

	public class NodeElement
	{
		public Vector3 Position { get; set; }
	}

	/// <summary>A line between two nodes (1-based; negative mirrors the node's y).</summary>
	public class LineElement
	{
		private readonly int[] nodes;

		public LineElement(int from, int to, bool mirrored)
		{
			nodes = new[] { from, to };
			IsMirrored = mirrored;
		}

		public int this[int index]
		{
			get { return nodes[index]; }
		}

		public bool IsMirrored { get; }
	}

	/// <summary>An input configuration of a box type: its inputs.</summary>
	public class atag
	{
		public string Name { get; set; }

		public string Kind { get; set; } = "";

		public BoxCollection<atae> Inputs { get; } = new BoxCollection<atae>();
	}

	/// <summary>One input: the elements it feeds, each with the filter definition it goes through.</summary>
	public class atae
	{
		public string Name { get; set; }

		/// <summary>Filter definition name per element name.</summary>
		public Dictionary<string, string> FilterByElement { get; } = new Dictionary<string, string>();

		public string[] Elements()
		{
			return FilterByElement.Keys.ToArray();
		}

		public void FilterOf(string element, ref string filter)
		{
			filter = FilterByElement[element];
		}

		/// <summary>The first element and its filter definition.</summary>
		public void FirstFilter(out string element, out string filter)
		{
			var first = FilterByElement.First();
			element = first.Key;
			filter = first.Value;
		}
	}

	/// <summary>A filter definition: its selectable filter settings (bands).</summary>
	public class atar
	{
		public string Name { get; set; }

		public BoxCollection<FilterSetting> Settings { get; } = new BoxCollection<FilterSetting>();
	}

	public class FilterSetting
	{
		public string Name { get; set; }

		public string Description { get; set; } = "";

		public BoxGain Bank { get; set; } = new BoxGain();
	}

	/// <summary>A cluster preset.</summary>
	public class ataz
	{
		public string Name { get; set; }

		public string Description { get; set; } = "";

		public Quantity Layout { get; set; } = new Quantity();
	}

	/// <summary>A box of a cluster layout: name, place, box type.</summary>
	public class ExtraBoxData
	{
		public ExtraBoxData(string name, double x, double y, double z, double a0, double a1, double a2, string typeName)
		{
			Name = name;
			Position = new Vector3(x, y, z);
			Orientation = new Vector3(a0, a1, a2);
			TypeName = typeName;
		}

		public string Name { get; set; }

		public Vector3 Position { get; set; }

		public Vector3 Orientation { get; set; }

		public string TypeName { get; set; }
	}

	/// <summary>The boxes of a cluster layout.</summary>
	public class Quantity
	{
		public BoxCollection<ExtraBoxData> eqmk { get; } = new BoxCollection<ExtraBoxData>();
	}

	/// <summary>A rigging frame type of a line array.</summary>
	public class SourceNode
	{
		public string Name { get; set; }

		public string Label { get; set; } = "";

		/// <summary>True when the boxes hang with splay angles relative to each other (else fixed).</summary>
		public bool IsActive { get; set; } = true;

		/// <summary>Centre of mass of the frame in its own coordinates.</summary>
		public Vector3 CenterOfMass { get; set; }

		/// <summary>Where the first box hangs.</summary>
		public Vector3 Anchor { get; set; }

		public double Weight { get; set; }

		public Amount Timing { get; set; } = new Amount();

		/// <summary>Pick points of the frame.</summary>
		public BoxCollection<PickPoint> PickPoints { get; } = new BoxCollection<PickPoint>();
	}

	public class PickPoint
	{
		public string Name { get; set; }

		public Vector3 Position { get; set; }
	}

	/// <summary>A rigging limit, aimed at one frame type (or every one when Target is empty).</summary>
	public class ArgumentRecord
	{
		public enum ArgumentKind
		{
			MaxCount,
			MinCount,
			MaxTilt,
			MinTilt,
			MaxWeight,
			MaxCountOfType
		}

		public string Target { get; set; } = "";

		/// <summary>Box type the limit counts (MaxCountOfType).</summary>
		public string BoxType { get; set; } = "";

		public ArgumentKind Kind { get; set; }

		public double Value { get; set; }
	}

	/// <summary>A connector: the splay angles allowed between two box types (or a frame and a box type).</summary>
	public class atbb
	{
		public string Upper { get; set; }

		public string Lower { get; set; }

		public string Name { get; set; } = "";

		public BoxCollection<Tuple<string, double>> Angles { get; } = new BoxCollection<Tuple<string, double>>();
	}

	/// <summary>
	/// The table of one box an engine works on: its type, active input configuration, gain, splay angle and,
	/// per element, the internal filter (by setting name or an individual filter bank) and an external filter.
	/// </summary>
	public class BoxPool
	{
		private readonly Dictionary<int, string> internalNames = new Dictionary<int, string>();
		private readonly Dictionary<int, bool> indexed = new Dictionary<int, bool>();
		private readonly Dictionary<int, BoxGain> indexedBanks = new Dictionary<int, BoxGain>();
		private readonly Dictionary<int, BoxGain> externalBanks = new Dictionary<int, BoxGain>();

		public BoxPool()
		{
		}

		public BoxPool(string boxType, int inputCount, double splayAngle)
		{
			BoxType = boxType;
			SplayAngle = splayAngle;
		}

		public string BoxType { get; set; }

		/// <summary>Name of the active input configuration.</summary>
		public string pcxz { get; set; }

		public int InputConfigIndex { get; set; }

		public double SplayAngle { get; set; }

		/// <summary>Gain of the box in dB.</summary>
		public double pcya { get; set; }

		/// <summary>The box type.</summary>
		public string xfgl()
		{
			return BoxType;
		}

		/// <summary>Sets the box type.</summary>
		public void xfgl(string boxType, int inputCount)
		{
			BoxType = boxType;
		}

		/// <summary>Sets whether element code has an individual filter bank.</summary>
		public void xfgl(int code, bool individual)
		{
			indexed[code] = individual;
		}

		/// <summary>Sets the internal filter setting of element code.</summary>
		public void xfgl(int code, string setting)
		{
			internalNames[code] = setting;
		}

		public bool IsIndexed(int code)
		{
			bool value;
			return indexed.TryGetValue(code, out value) && value;
		}

		public string InternalName(int code)
		{
			string value;
			return internalNames.TryGetValue(code, out value) ? value : null;
		}

		/// <summary>The filter bank that works on element code: the individual one or the chosen setting's.</summary>
		public BoxGain FilterBank(int code)
		{
			if (IsIndexed(code))
				return xfgn(code);
			var name = InternalName(code) ?? InternalName(Lead(code));
			return name == null || Settings == null || !Settings.ContainsKey(code) || !Settings[code].ContainsKey(name) ? new BoxGain() : Settings[code][name];
		}

		/// <summary>Available internal filter settings per element code, by setting name (filled from the definition).</summary>
		public Dictionary<int, Dictionary<string, BoxGain>> Settings { get; set; }

		/// <summary>The box type (filled with the settings): its inputs tell which elements share a setting.</summary>
		public LinkedNode Node { get; set; }

		// An input's setting is stored on its first element: the first element of the active configuration's input that feeds code.
		private int Lead(int code)
		{
			var input = Node == null ? null : Node.Sources.Where(c => c.Name == pcxz).SelectMany(c => c.Inputs).FirstOrDefault(i => i.FilterByElement.ContainsKey(Node.Segments[code].Name));
			return input == null ? code : Node.Segments.FindIndex(s => s.Name == input.Elements()[0]);
		}

		public BoxGain xfgn(int code)
		{
			BoxGain bank;
			return indexedBanks.TryGetValue(code, out bank) ? bank : new BoxGain();
		}

		public void xfgn(int code, BoxGain bank)
		{
			indexedBanks[code] = bank;
		}

		public BoxGain xfgm(int code)
		{
			BoxGain bank;
			return externalBanks.TryGetValue(code, out bank) ? bank : new BoxGain();
		}

		public void xfgm(int code, BoxGain bank)
		{
			externalBanks[code] = bank;
		}

		/// <summary>The element codes that have an entry.</summary>
		public IEnumerable<int> Codes()
		{
			return indexed.Keys.Union(internalNames.Keys).Union(indexedBanks.Keys).Union(externalBanks.Keys).OrderBy(c => c).ToList();
		}

		public BoxPool Copy()
		{
			var copy = new BoxPool(BoxType, 0, SplayAngle) { pcxz = pcxz, pcya = pcya, InputConfigIndex = InputConfigIndex, Settings = Settings, Node = Node };
			foreach (var code in Codes())
			{
				copy.xfgl(code, IsIndexed(code));
				copy.xfgl(code, InternalName(code));
				copy.xfgn(code, xfgn(code).lhmh());
				copy.xfgm(code, xfgm(code).lhmh());
			}
			return copy;
		}
	}
}
