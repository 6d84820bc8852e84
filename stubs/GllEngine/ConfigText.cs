/*
 * Stand-in for the vendor engine's configuration import/export (eaba.atbq), which can't be had: writes a
 * system's configuration (frame type, cluster layout, one line per box table) as plain text lines and reads
 * it back, checking each box type against the definition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using s3;

namespace s3
{
	/// <summary>Result of an import or export (0: done).</summary>
	public enum hddh
	{
		tjat = 0,
		Failed = 1
	}

	/// <summary>What went wrong in an import.</summary>
	public class hddi
	{
		public string wfod { get; set; } = "";
	}
}

namespace eaba
{
	/// <summary>An imported configuration, not yet switched to.</summary>
	public class atcj
	{
		public string FrameName { get; set; }

		public Quantity Layout { get; } = new Quantity();

		public List<BoxPool> Pools { get; } = new List<BoxPool>();
	}

	public static class atbq
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>Exports the configuration.</summary>
		public static hddh fdkt(StreamWriter writer, ProjectModel definition, Config config)
		{
			writer.WriteLine("gllconfig " + definition.Name);
			if (config.FrameName != null)
				writer.WriteLine("frame " + config.FrameName);
			foreach (var box in config.kmuv().eqmk)
				writer.WriteLine(string.Join(" ", new[] { "place", box.Name, box.TypeName }.Concat(Numbers(box.Position, box.Orientation))));
			foreach (var pool in config.hdgw)
			{
				writer.WriteLine(string.Format(Inv, "box {0} {1} {2:R} {3:R}", pool.BoxType, pool.pcxz, pool.pcya, pool.SplayAngle));
				foreach (var code in pool.Codes())
				{
					writer.WriteLine(string.Format(Inv, "element {0} {1} {2}", code, pool.IsIndexed(code) ? 1 : 0, pool.InternalName(code) ?? "-"));
					if (pool.IsIndexed(code))
						writer.WriteLine("indexed " + code + " " + Bank(pool.xfgn(code)));
					writer.WriteLine("external " + code + " " + Bank(pool.xfgm(code)));
				}
			}
			return hddh.tjat;
		}

		/// <summary>Imports a configuration written by the export.</summary>
		public static hddh fdkt(StreamReader reader, ProjectModel definition, out atcj config, out hddi error)
		{
			config = new atcj();
			error = new hddi();
			BoxPool pool = null;
			string line;
			var number = 0;
			while ((line = reader.ReadLine()) != null)
			{
				number++;
				var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
					continue;
				try
				{
					switch (parts[0])
					{
						case "gllconfig":
							break;
						case "frame":
							config.FrameName = parts[1];
							break;
						case "place":
							var v = parts.Skip(3).Select(p => double.Parse(p, Inv)).ToArray();
							config.Layout.eqmk.Add(new ExtraBoxData(parts[1], v[0], v[1], v[2], v[3], v[4], v[5], parts[2]));
							break;
						case "box":
							pool = new BoxPool(parts[1], 0, double.Parse(parts[4], Inv)) { pcxz = parts[2], pcya = double.Parse(parts[3], Inv) };
							config.Pools.Add(pool);
							break;
						case "element":
							pool.xfgl(int.Parse(parts[1]), parts[2] == "1");
							pool.xfgl(int.Parse(parts[1]), parts[3] == "-" ? null : parts[3]);
							break;
						case "indexed":
							pool.xfgn(int.Parse(parts[1]), Bank(parts.Skip(2)));
							break;
						case "external":
							pool.xfgm(int.Parse(parts[1]), Bank(parts.Skip(2)));
							break;
						default:
							throw new FormatException("unknown entry '" + parts[0] + "'");
					}
				}
				catch (Exception ex)
				{
					error.wfod = "line " + number + ": " + ex.Message;
					return hddh.Failed;
				}
			}
			return hddh.tjat;
		}

		private static IEnumerable<string> Numbers(Vector3 a, Vector3 b)
		{
			return new[] { a[0], a[1], a[2], b[0], b[1], b[2] }.Select(x => x.ToString("R", Inv));
		}

		// delay, then gain:frequency:q per filter
		private static string Bank(BoxGain bank)
		{
			return string.Join(" ", new[] { bank.Delay.ToString("R", Inv) }.Concat(bank.efnm.Select(f => string.Format(Inv, "{0:R}:{1:R}:{2:R}", f.nmnn, f.Frequency, f.Q))));
		}

		private static BoxGain Bank(IEnumerable<string> parts)
		{
			var list = parts.ToList();
			var bank = new BoxGain { Delay = double.Parse(list[0], Inv) };
			foreach (var f in list.Skip(1).Select(p => p.Split(':').Select(x => double.Parse(x, Inv)).ToArray()))
				bank.efnm.Add(new BankFilter(f[0], f[1], f[2]));
			return bank;
		}
	}
}
