/*
 * Writes one to four impulse responses of equal sample rate and length into one XML file, one
 * channel-data element per response, and refuses loading. Store first runs the shared validation
 * checks, then calls Scale(0.98) on each response and measures each peak magnitude through
 * GetPeakMagnitude. Only after every peak passes does it open the file, so a gain above 0 dB
 * throws before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing FIRData.xml files for Four Audio's HD2 DUG files.
	/// </summary>
	public class Hd2XmlWriter: IRecordStore
	{
		#region Implementation of the interface IRecordStore

		public string Key { get { return "xml"; } }

		public string Label { get { return "Four Audio HD2 Files"; } }

		public int Minimum { get { return 1; } }

		public int Maximum { get { return 4; } }
		
		public void Store(string path, System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			global::SignalFilters.ImpulseResponseValidator.ValidateCountRange(responses, this);
			// Labels must match the responses in number, though Store uses them for nothing else.
			global::SignalFilters.ImpulseResponseValidator.ValidateLabelCount(responses, labels);
			global::SignalFilters.ImpulseResponseValidator.ValidateSampleRates(responses);
			global::SignalFilters.ImpulseResponseValidator.ValidateSampleCounts(responses);
			foreach (ImpulseResponse response in responses)
			{
				// Runs before the peaks are measured, so both the exported gain and the
				// coefficients reflect this call.
				response.Scale(0.98);
			}
			global::System.Collections.Generic.List<double> passbandGains = new global::System.Collections.Generic.List<double>();
			foreach (ImpulseResponse response in responses)
			{
				passbandGains.Add(GetPeakMagnitude(response));
			}
			using (global::System.IO.StreamWriter streamWriter = new global::System.IO.StreamWriter(path))
			{
			streamWriter.AutoFlush = true;
			streamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			streamWriter.WriteLine("<hd2-firdata>");
			// The file name without folder or extension becomes the name, e.g. a path ending in
			// Filter.xml gives Filter.
			streamWriter.WriteLine("\t<name>" + global::System.IO.Path.GetFileNameWithoutExtension(path) + "</name>");
			// The first response's rate, truncated to an integer, stands for all, since
			// ValidateSampleRates made them equal.
			streamWriter.WriteLine("\t<samplingrate>" + (int)global::System.Linq.Enumerable.ElementAt(responses, 0).Rate.Hertz + "</samplingrate>");
			for (int channel = 0; channel < responses.Count; ++channel)
			{
				streamWriter.WriteLine("\t<channel-data number=\"" + channel + "\">");
				// Converts the linear peak to decibels: a peak of 0.5 gives about -6.02 dB and a
				// peak of 1 gives 0; an all-zero response leaves the peak at 0 and yields negative
				// infinity.
				streamWriter.WriteLine("\t\t<passband-gain unit=\"dB\">" + (20d * global::System.Math.Log10(passbandGains[channel])).ToString().Replace(',', '.') + "</passband-gain>");
				streamWriter.WriteLine("\t\t<downsampling>1</downsampling>");
				streamWriter.WriteLine("\t\t<pre-delay>0</pre-delay>");
				streamWriter.WriteLine("\t\t<limiter reference=\"amp-output\">");
				streamWriter.WriteLine("\t\t\t<amp-gain unit=\"dB\">32</amp-gain>");
				streamWriter.WriteLine("\t\t\t<impedance>8</impedance>");
				streamWriter.WriteLine("\t\t</limiter>");
				streamWriter.WriteLine("\t\t<coeffs>");
				for (int sample = 0; sample < global::System.Linq.Enumerable.ElementAt(responses, channel).Length; ++sample)
				{
					streamWriter.WriteLine("\t\t\t" + global::System.Linq.Enumerable.ElementAt(responses, channel)[sample].ToString().Replace(',', '.'));
				}
				streamWriter.WriteLine("\t\t</coeffs>");
				streamWriter.WriteLine("\t</channel-data>");
			}
			streamWriter.WriteLine("</hd2-firdata>");
			streamWriter.Close();
			}
		}
		
		public System.Collections.Generic.ICollection<ImpulseResponse> Load(string path)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region Private functions

		private double GetPeakMagnitude(ImpulseResponse response)
		{
			// Takes the largest magnitude over every frequency bin of the transform and throws if
			// it exceeds 1, that is, 0 dB.
			TransferFunction transferFunction = global::SignalFilters.FourierTransform.Inverse(response);
			double peak = 0;
			for (int index = 0; index < ((global::System.Collections.Generic.IReadOnlyCollection<double>)transferFunction.Frequencies).Count; ++index)
			{
				double magnitude = transferFunction[index].Magnitude;
				if (magnitude > peak)
				{
					peak = magnitude;
				}
			}
			if (peak > 1)
			{
				throw new System.Exception("HD2 FIR export: the passband gain of exported filters must not exceed 0 dB.");
			}
			return peak;
		}

		#endregion
	}
}
