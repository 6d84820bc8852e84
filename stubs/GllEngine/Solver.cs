/*
 * Stand-in for the vendor's acoustic engine (eaba.IRendererCore and what it hands out), which can't be had.
 * Free field: each element of each box radiates its input's filtered signal; its complex pressure at a point
 * is the filter response (internal x external bank, box gain) times e^(-i 2 pi f (r/c + delay)) / r, summed
 * over the elements (the free-field term is stubs/SimulationEngine's FreeField, shared with 005). Boxes are placed from the cluster layout, or hung one below the other (line array,
 * splay angles from the box tables; on a frame that is not active, stacked as the model's SpeakerFrame places them),
 * then turned and moved by the system's orientation and position.
 * Level ranges are the lowest and highest level per frequency over a ring of points around the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using s3;

namespace s3
{
	public interface IDirectionPlugin
	{
	}

	/// <summary>The direction towards the receiver (unused by a free-field engine: it looks at the point).</summary>
	public class Direction : IDirectionPlugin
	{
	}

	/// <summary>Levels in dB per frequency.</summary>
	public class Bounds
	{
		public Bounds(Precision frequencies, double[] levels)
		{
			Frequencies = frequencies;
			Levels = levels;
		}

		public Precision Frequencies { get; }

		public double[] Levels { get; }
	}
}

namespace eaba
{
	/// <summary>Where level ranges are looked for: a ring of points around the source.</summary>
	public class RenderSettings
	{
		public double Radius { get; set; } = 10;

		public int Points { get; set; } = 36;
	}

	/// <summary>The state of a system in the engine: its place and its configuration.</summary>
	public class SystemState
	{
		public Vector3 Position { get; set; }

		/// <summary>Euler angles (rad).</summary>
		public Vector3 Orientation { get; set; }

		public Config memf { get; internal set; } = new Config();

		internal ProjectModel Definition { get; private set; }

		/// <summary>Initialises from a definition: one box for a loudspeaker, the first frame and box type for a line array.</summary>
		public void ahtk(ProjectModel definition)
		{
			Definition = definition;
			memf = new Config { Definition = definition };
			if (definition.Frames.Count > 0)
				memf.FrameName = definition.Frames[0].Name;
			if (definition.Kind != ProjectModel.GllKind.Cluster && definition.BoxTypes.Count > 0)
				memf.hdgw.Add(memf.NewPool(definition.BoxTypes[0].Name, 0));
		}

		/// <summary>Switches to an imported configuration; false (with the reason) when it does not fit the definition.</summary>
		public bool ahtk(ProjectModel definition, atcj imported, out string error)
		{
			foreach (var pool in imported.Pools)
				if (definition.FindBoxType(pool.BoxType) == null)
				{
					error = "unknown box type " + pool.BoxType;
					return false;
				}
			Definition = definition;
			memf = new Config { Definition = definition, FrameName = imported.FrameName };
			memf.hdgw.AddRange(imported.Pools);
			memf.Layout = imported.Layout;
			error = "";
			return true;
		}

		/// <summary>A copy of this state.</summary>
		public SystemState ahtk()
		{
			return new SystemState { Position = Position, Orientation = Orientation, Definition = Definition, memf = memf.Copy() };
		}

		/// <summary>Gives every box table the filter settings of its box type.</summary>
		public void ahtl(ProjectModel definition)
		{
			Definition = definition;
			memf.Definition = definition;
			foreach (var pool in memf.hdgw)
				memf.FillSettings(pool);
		}
	}

	/// <summary>The configuration: frame type, cluster layout and one table per box.</summary>
	public class Config
	{
		internal ProjectModel Definition { get; set; }

		public s3.BoxCollection<BoxPool> hdgw { get; private set; } = new s3.BoxCollection<BoxPool>();

		public string FrameName { get; set; }

		internal Quantity Layout { get; set; } = new Quantity();

		/// <summary>The cluster layout.</summary>
		public Quantity kmuv()
		{
			return Layout;
		}

		/// <summary>Chooses the frame type by its rank in the definition.</summary>
		public void kmuv(ProjectModel.GllKind kind, int rank)
		{
			FrameName = Definition.Frames[rank].Name;
		}

		/// <summary>Takes a cluster layout: one box table per placed box, kept where the box type stays.</summary>
		public void kmuw(Quantity layout, ProjectModel.GllKind kind)
		{
			Layout = layout;
			var pools = new s3.BoxCollection<BoxPool>();
			for (var i = 0; i < layout.eqmk.Count; i++)
			{
				var type = layout.eqmk[i].TypeName;
				pools.Add(i < hdgw.Count && hdgw[i].BoxType == type ? hdgw[i] : NewPool(type, 0));
			}
			hdgw = pools;
		}

		internal BoxPool NewPool(string type, double splay)
		{
			var pool = new BoxPool(type, 0, splay);
			var node = Definition == null ? null : Definition.FindBoxType(type);
			if (node != null && node.Sources.Count > 0)
				pool.pcxz = node.Sources[0].Name;
			FillSettings(pool);
			return pool;
		}

		internal void FillSettings(BoxPool pool)
		{
			var node = Definition == null ? null : Definition.FindBoxType(pool.BoxType);
			if (node == null)
				return;
			pool.Settings = new Dictionary<int, Dictionary<string, BoxGain>>();
			pool.Node = node;
			foreach (var config in node.Sources)
				foreach (var input in config.Inputs)
					foreach (var pair in input.FilterByElement)
					{
						var code = node.Segments.FindIndex(s => s.Name == pair.Key);
						var bank = Definition.FindBank(pair.Value);
						if (code < 0 || bank == null)
							continue;
						pool.Settings[code] = bank.Settings.ToDictionary(s => s.Name, s => s.Bank);
					}
		}

		internal Config Copy()
		{
			var copy = new Config { Definition = Definition, FrameName = FrameName, Layout = Layout };
			copy.hdgw.AddRange(hdgw.Select(p => p.Copy()));
			return copy;
		}
	}

	/// <summary>The engine of one system.</summary>
	public class IRendererCore
	{
		public SystemState fykx { get; private set; } = new SystemState();

		public IRendererCore Snapshot()
		{
			return new IRendererCore { fykx = fykx.ahtk() };
		}

		/// <summary>Re-reads the box tables (nothing is cached by this engine).</summary>
		public void cmmh()
		{
		}

		/// <summary>Prepares the engine for the current configuration.</summary>
		public void cmmi()
		{
			if (fykx.Definition != null)
				fykx.ahtl(fykx.Definition);
		}

		public void Evaluate(Vector3 position, IDirectionPlugin direction, bool useGain, Precision frequencies, out AudioBuffer response)
		{
			response = Sum(Enumerable.Range(0, fykx.memf.hdgw.Count), null, position, useGain, frequencies);
		}

		// One box (or some of its elements): the response without the box gain, which is given apart.
		public void Evaluate(int box, Vector3 position, IDirectionPlugin direction, bool useGain, Precision frequencies, out AudioBuffer response, out double gain)
		{
			response = Sum(new[] { box }, null, position, false, frequencies);
			gain = fykx.memf.hdgw[box].pcya;
		}

		public void Evaluate(int box, Vector3 position, IDirectionPlugin direction, bool useGain, Vector3 origin, int[] elements, Precision frequencies, out AudioBuffer response, out double gain)
		{
			response = Sum(new[] { box }, elements, position, false, frequencies);
			gain = fykx.memf.hdgw[box].pcya;
		}

		public void Evaluate(bool useGain, Precision frequencies, RenderSettings settings, out Bounds lower, out Bounds upper, out double minimum, out double maximum)
		{
			Range(Enumerable.Range(0, fykx.memf.hdgw.Count), null, useGain, frequencies, settings, out lower, out upper, out minimum, out maximum);
		}

		public void Evaluate(int box, int[] elements, bool useGain, Precision frequencies, RenderSettings settings, out Bounds lower, out Bounds upper, out double minimum, out double maximum)
		{
			Range(new[] { box }, elements, useGain, frequencies, settings, out lower, out upper, out minimum, out maximum);
		}

		/// <summary>World position of element code of a box.</summary>
		public Vector3 ElementPosition(int box, int code)
		{
			var place = Places()[box];
			var node = fykx.Definition.FindBoxType(fykx.memf.hdgw[box].BoxType);
			return place.Item1 + Turn(place.Item2, node.Segments[code].Position);
		}

		private void Range(IEnumerable<int> boxes, int[] elements, bool useGain, Precision frequencies, RenderSettings settings, out Bounds lower, out Bounds upper, out double minimum, out double maximum)
		{
			var f = frequencies.dcgp();
			var low = Enumerable.Repeat(double.MaxValue, f.Length).ToArray();
			var high = Enumerable.Repeat(double.MinValue, f.Length).ToArray();
			var centre = fykx.Position;
			for (var p = 0; p < settings.Points; p++)
			{
				var angle = 2 * Math.PI * p / settings.Points;
				var point = centre + new Vector3(settings.Radius * Math.Cos(angle), settings.Radius * Math.Sin(angle), 0);
				var response = Sum(boxes, elements, point, useGain, frequencies);
				for (var i = 0; i < f.Length; i++)
				{
					var level = 20 * Math.Log10(Math.Max(response[i].Magnitude, 1e-12));
					low[i] = Math.Min(low[i], level);
					high[i] = Math.Max(high[i], level);
				}
			}
			lower = new Bounds(frequencies, low);
			upper = new Bounds(frequencies, high);
			minimum = low.Min();
			maximum = high.Max();
		}

		private AudioBuffer Sum(IEnumerable<int> boxes, int[] elements, Vector3 point, bool useGain, Precision frequencies)
		{
			var f = frequencies.dcgp();
			var values = new Complex[f.Length];
			var places = Places();
			foreach (var box in boxes)
			{
				var pool = fykx.memf.hdgw[box];
				var node = fykx.Definition.FindBoxType(pool.BoxType);
				var gain = useGain ? Math.Pow(10, pool.pcya / 20) : 1.0;
				foreach (var code in elements ?? Fed(node, pool))
				{
					var position = places[box].Item1 + Turn(places[box].Item2, node.Segments[code].Position);
					var inner = pool.FilterBank(code);
					var outer = pool.xfgm(code);
					var delay = inner.Delay + outer.Delay;
					var own = Math.Pow(10, node.Segments[code].Gain / 20);
					for (var i = 0; i < f.Length; i++)
						values[i] += gain * own * inner.Response(f[i]) * outer.Response(f[i]) * Complex.FromPolarCoordinates(1, -2 * Math.PI * f[i] * delay)
							* StandIns.Simulation.FreeField.Transfer(position.X, position.Y, position.Z, point.X, point.Y, point.Z, f[i]);
				}
			}
			return new AudioBuffer(frequencies, values, 0);
		}

		// The elements fed by the inputs of the active input configuration.
		private static IEnumerable<int> Fed(LinkedNode node, BoxPool pool)
		{
			var config = node.Sources.FirstOrDefault(c => c.Name == pool.pcxz) ?? node.Sources.FirstOrDefault();
			if (config == null)
				return Enumerable.Empty<int>();
			return config.Inputs.SelectMany(i => i.FilterByElement.Keys).Select(e => node.Segments.FindIndex(s => s.Name == e)).Where(c => c >= 0).Distinct();
		}

		// World position and orientation of each box.
		private List<Tuple<Vector3, Vector3>> Places()
		{
			var result = new List<Tuple<Vector3, Vector3>>();
			var def = fykx.Definition;
			var pools = fykx.memf.hdgw;
			if (def.Kind == ProjectModel.GllKind.Cluster)
			{
				for (var i = 0; i < pools.Count; i++)
				{
					var entry = i < fykx.memf.Layout.eqmk.Count ? fykx.memf.Layout.eqmk[i] : null;
					var local = entry == null ? new Vector3() : entry.Position;
					var turn = entry == null ? new Vector3() : entry.Orientation;
					result.Add(Tuple.Create(fykx.Position + Turn(fykx.Orientation, local), fykx.Orientation + turn));
				}
				return result;
			}
			var frame = def.Frames.FirstOrDefault(f => f.Name == fykx.memf.FrameName);
			var hook = frame == null ? new Vector3() : frame.Anchor;
			var stacked = frame != null && !frame.IsActive; // the model's rule for a frame that is not active: each box at the hook less its turned next
			double splay = 0;
			foreach (var pool in pools)
			{
				var node = def.FindBoxType(pool.BoxType);
				splay += stacked ? pool.SplayAngle : -pool.SplayAngle;
				var angles = new Vector3(0, splay, 0);
				if (stacked)
					hook = hook - Turn(angles, node.StartState);
				result.Add(Tuple.Create(fykx.Position + Turn(fykx.Orientation, hook), fykx.Orientation + angles));
				if (!stacked)
					hook = hook + Turn(angles, node.StartState);
			}
			return result;
		}

		// Turns a local vector by euler angles: about +z by [0], about -x by [1], about -y by [2].
		private static Vector3 Turn(Vector3 angles, Vector3 v)
		{
			return Geometry.EulerConversions.FromEulerAngles(angles[0], angles[1], angles[2]).MapForward(v);
		}
	}
}
