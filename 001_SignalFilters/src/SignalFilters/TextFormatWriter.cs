/*
 * Writes exactly one impulse response as an etx text file: a header of lines starting with an
 * asterisk, a Normalized line, then one sample value per line with commas turned into periods.
 * Loading is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing SDA Tools etx files.
	/// </summary>
	public class TextFormatWriter: IRecordStore
	{
		#region Implementation of the interface IRecordStore

		public string Key { get { 
			return "etx"; 
		} }

		public string Label { get { 
			return "Text Files [SDA]"; 
		} }

		public int Minimum { get { 
			return 1; 
		} }

		public int Maximum { get { 
			return 1; 
		} }
		
		public void Store(string path, System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			global::SignalFilters.ImpulseResponseValidator.ValidateCountRange(responses, this);
			using (global::System.IO.StreamWriter streamWriter = new global::System.IO.StreamWriter(path))
			{
			streamWriter.AutoFlush = true;
			streamWriter.WriteLine("* SDA etx");
			// The rate is truncated to an integer, so 44100.9 Hz is written as 44100.
			streamWriter.WriteLine("* SampleRate [Hz] " + (int)global::System.Linq.Enumerable.ElementAt(responses, 0).Rate.Hertz);
			streamWriter.WriteLine("* DataType Time");
			streamWriter.WriteLine("* DataSubType Impulse Response");
			streamWriter.WriteLine("* Unit Normalized");
			// Both counts are the sample length; a 3-sample response gives TimeSamples 3 and Data
			// 3 Lines, followed by the Normalized line and three values.
			streamWriter.WriteLine("* TimeSamples " + global::System.Linq.Enumerable.ElementAt(responses, 0).Length);
			streamWriter.WriteLine("* Data " + global::System.Linq.Enumerable.ElementAt(responses, 0).Length + " Lines");
			streamWriter.WriteLine("Normalized");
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
