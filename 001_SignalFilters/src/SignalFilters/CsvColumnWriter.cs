/*
 * Writes exactly one impulse response to a text file as one sample value per line, with any comma
 * in a value's text turned into a period; loading is refused. Minimum and Maximum are both 1, so
 * Store accepts only a one-element collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing CSV files with just one column (that is, FIR coefficients are separated by line breaks).
	/// </summary>
	public class CsvColumnWriter: IRecordStore
	{
		#region Implementation of the interface IRecordStore

		public string Key { get { return "csv"; } }

		public string Label { get { return "CSV Files, Single Column"; } }

		public int Minimum { get { return 1; } }

		public int Maximum { get { return 1; } }
		
		public void Store(string path, System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			// Throws unless the collection holds exactly one response, which also keeps
			// ElementAt(responses, 0) below in range.
			global::SignalFilters.ImpulseResponseValidator.ValidateCountRange(responses, this);
			using (global::System.IO.StreamWriter streamWriter = new global::System.IO.StreamWriter(path))
			{
			streamWriter.AutoFlush = true;
			for (int sample = 0; sample < global::System.Linq.Enumerable.ElementAt(responses, 0).Length; ++sample)
			{
				streamWriter.WriteLine(global::System.Linq.Enumerable.ElementAt(responses, 0)[sample].ToString().Replace(",", "."));
			}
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
