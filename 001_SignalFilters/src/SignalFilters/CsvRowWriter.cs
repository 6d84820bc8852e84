/*
 * Writes exactly one impulse response as a single text line of sample values separated by comma
 * and space, ending with a line break; loading is refused. Minimum and Maximum both being 1
 * restricts Store to a one-element collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing CSV files with just one row (that is, FIR coefficients are separated by commas).
	/// </summary>
	public class CsvRowWriter: IRecordStore
	{
		#region Implementation of the interface IRecordStore

		public string Key { get { return "csv"; } }

		public string Label { get { return "CSV Files, Single Row"; } }

		public int Minimum { get { return 1; } }

		public int Maximum { get { return 1; } }
		
		public void Store(string path, System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			global::SignalFilters.ImpulseResponseValidator.ValidateCountRange(responses, this);
			using (global::System.IO.StreamWriter streamWriter = new global::System.IO.StreamWriter(path))
			{
				streamWriter.AutoFlush = true;
				for (int sample = 0; sample < global::System.Linq.Enumerable.ElementAt(responses, 0).Length; ++sample)
				{
					streamWriter.Write(global::System.Linq.Enumerable.ElementAt(responses, 0)[sample].ToString().Replace(",", "."));
					// The separator goes after every value except the last, so three samples a, b,
					// c give "a, b, c"; a zero-length response writes only the line break.
					if (sample < global::System.Linq.Enumerable.ElementAt(responses, 0).Length - 1)
					{
						streamWriter.Write(", ");
					}
				}
				streamWriter.WriteLine();
				streamWriter.Close();
			}
		}
		
		public System.Collections.Generic.ICollection<ImpulseResponse> Load(string path)
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}
}
