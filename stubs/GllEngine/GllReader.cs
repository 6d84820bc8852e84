/*
 * Stand-in for the vendor's GLL file reader (eaba.GllLoader), which can't be had: GLL is a binary loudspeaker
 * data format. This reads a small plain-text format of its own holding what the part asks of a definition.
 * One entry a line, '#' starts a comment, numbers are invariant-culture:
 *   gll <Cluster|Linearray|Loudspeaker> <name>
 *   box <name> [label] ; bbox x y z ; next x y z ; weight w     (a box type; next = where the following box hangs)
 *   element <name> x y z [gain]                                 (of the last box)
 *   config <name>                                               (an input configuration of the last box)
 *   input <name> <element>=<filter> ...                         (an input of the last configuration)
 *   filter <name> ; setting <name> <delay> [gain:frequency:q ...] (a filter definition and its settings)
 *   preset <name> ; place <box> <type> x y z a0 a1 a2            (a cluster preset and its boxes)
 *   frame <name> active ; anchor x y z ; com x y z ; weight w ; pick <name> x y z   (a rigging frame)
 *   connector <upper> <lower> [frame=<frame>] <name>:<angle> ... (splay angles in degrees; all frames without frame=)
 *   limit <MaxCount|MinCount|MaxTilt|MinTilt|MaxWeight|MaxCountOfType> value [target] [boxtype]
 * A file without the leading "gll" line is not a definition.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using s3;

namespace eaba
{
	public static class GllLoader
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>Reads a definition; false when the file is missing or is not a definition.</summary>
		public static bool vbvq(string path, out ProjectModel definition)
		{
			definition = null;
			if (!File.Exists(path))
				return false;
			try
			{
				definition = Read(File.ReadAllLines(path));
				return true;
			}
			catch (FormatException)
			{
				definition = null;
				return false;
			}
			catch (IndexOutOfRangeException)
			{
				definition = null;
				return false;
			}
			catch (ArgumentException)
			{
				definition = null;
				return false;
			}
		}

		private static double N(string text)
		{
			return double.Parse(text, Inv);
		}

		private static Vector3 V(string[] p, int at)
		{
			return new Vector3(N(p[at]), N(p[at + 1]), N(p[at + 2]));
		}

		private static ProjectModel Read(string[] lines)
		{
			ProjectModel model = null;
			LinkedNode box = null;
			atag config = null;
			atar filter = null;
			ataz preset = null;
			SourceNode frame = null;
			foreach (var raw in lines)
			{
				var line = raw.Split('#')[0].Trim();
				if (line.Length == 0)
					continue;
				var p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (model == null)
				{
					if (p[0] != "gll")
						throw new FormatException("not a definition");
					model = new ProjectModel { Kind = (ProjectModel.GllKind)Enum.Parse(typeof(ProjectModel.GllKind), p[1]), Name = p.Length > 2 ? p[2] : "" };
					continue;
				}
				switch (p[0])
				{
					case "box":
						box = new LinkedNode { Name = p[1], Label = p.Length > 2 ? p[2] : p[1] };
						model.BoxTypes.Add(box);
						break;
					case "bbox":
						box.BoundingBox = V(p, 1);
						break;
					case "next":
						box.StartState = V(p, 1);
						break;
					case "weight":
						if (frame != null && box == null)
							frame.Weight = N(p[1]);
						else
							box.EndTime = N(p[1]);
						break;
					case "element":
						box.Segments.Add(new atbm { Name = p[1], Position = V(p, 2), Gain = p.Length > 5 ? N(p[5]) : 0 });
						break;
					case "config":
						config = new atag { Name = p[1] };
						box.Sources.Add(config);
						break;
					case "input":
						var input = new atae { Name = p[1] };
						foreach (var pair in p.Skip(2).Select(x => x.Split('=')))
							input.FilterByElement.Add(pair[0], pair[1]);
						config.Inputs.Add(input);
						break;
					case "filter":
						filter = new atar { Name = p[1] };
						model.Banks.Add(filter);
						break;
					case "setting":
						var bank = new BoxGain { Delay = N(p[2]) };
						foreach (var f in p.Skip(3).Select(x => x.Split(':').Select(N).ToArray()))
							bank.efnm.Add(new BankFilter(f[0], f.Length > 1 ? f[1] : 0, f.Length > 2 ? f[2] : 1));
						filter.Settings.Add(new FilterSetting { Name = p[1], Description = p[1], Bank = bank });
						break;
					case "preset":
						preset = new ataz { Name = p[1], Description = p.Length > 2 ? string.Join(" ", p.Skip(2)) : p[1] };
						model.Presets.Add(preset);
						break;
					case "place":
						preset.Layout.eqmk.Add(new ExtraBoxData(p[1], N(p[3]), N(p[4]), N(p[5]), N(p[6]), N(p[7]), N(p[8]), p[2]));
						break;
					case "frame":
						frame = new SourceNode { Name = p[1], Label = p[1], IsActive = p.Length > 2 && p[2] == "active" };
						model.Frames.Add(frame);
						box = null;
						break;
					case "anchor":
						frame.Anchor = V(p, 1);
						break;
					case "com":
						frame.CenterOfMass = V(p, 1);
						break;
					case "pick":
						frame.PickPoints.Add(new PickPoint { Name = p[1], Position = V(p, 2) });
						break;
					case "connector":
						var connector = new atbb { Upper = p[1], Lower = p[2] };
						foreach (var a in p.Skip(3).Where(x => !x.StartsWith("frame=")).Select(x => x.Split(':')))
							connector.Angles.Add(Tuple.Create(a[0], N(a[1]) * Math.PI / 180));
						connector.Name = p.Where(x => x.StartsWith("frame=")).Select(x => x.Substring(6)).FirstOrDefault() ?? "";
						model.Scales.Add(connector);
						break;
					case "limit":
						model.Limits.Add(new ArgumentRecord
						{
							Kind = (ArgumentRecord.ArgumentKind)Enum.Parse(typeof(ArgumentRecord.ArgumentKind), p[1]),
							Value = N(p[2]),
							Target = p.Length > 3 && p[3] != "*" ? p[3] : "",
							BoxType = p.Length > 4 ? p[4] : ""
						});
						break;
					default:
						throw new FormatException("unknown entry '" + p[0] + "'");
				}
			}
			if (model == null)
				throw new FormatException("empty file");
			return model;
		}
	}
}
