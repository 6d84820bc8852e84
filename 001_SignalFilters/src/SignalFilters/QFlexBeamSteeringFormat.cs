using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing Nelson_Dll-DUG files for Drarovo's QFlex speakers.
	/// </summary>
	public class QFlexBeamSteeringFormat: IDocumentFormat
	{
		#region Contruction

		/// <summary>
		/// Initializes a new instance of the <see cref="QFlexBeamSteeringFormat"/> class.
		/// </summary>
		public QFlexBeamSteeringFormat()
		{
			// The native bridge is the default writer; SetWriter can swap it for another IWriter.
			writer = new global::SignalFilters.NelsonNativeBridge();
			typeIds = new System.Collections.Generic.Dictionary<string, int>();
			wooferCounts = new System.Collections.Generic.Dictionary<string, int>();
			tweeterCounts = new System.Collections.Generic.Dictionary<string, int>();
			// The three tables share the same keys and must stay in step. The driver total for
			// each type (for example QFlex24: 16 + 8 = 24) is the required transfer function
			// count.
			typeIds["QFlex8"] = 1;
			wooferCounts["QFlex8"] = 8;
			tweeterCounts["QFlex8"] = 0;
			typeIds["QFlex16"] = 2;
			wooferCounts["QFlex16"] = 8;
			tweeterCounts["QFlex16"] = 8;
			typeIds["QFlex24"] = 3;
			wooferCounts["QFlex24"] = 16;
			tweeterCounts["QFlex24"] = 8;
			typeIds["QFlex32"] = 4;
			wooferCounts["QFlex32"] = 16;
			tweeterCounts["QFlex32"] = 16;
			typeIds["QFlex40"] = 5;
			wooferCounts["QFlex40"] = 24;
			tweeterCounts["QFlex40"] = 16;
			typeIds["QFlex48"] = 6;
			wooferCounts["QFlex48"] = 32;
			tweeterCounts["QFlex48"] = 16;
			typeIds["QFlex64"] = 7;
			wooferCounts["QFlex64"] = 48;
			tweeterCounts["QFlex64"] = 16;
		}

		#endregion

		#region Implementation of interface IDocumentFormat

		/// <summary>
		/// Gets a string that describes supported file types of this format.
		/// </summary>
		public string Name {
			get {
				return "bef";
			}
		}
		
		/// <summary>
		/// Gets a string that describes supported file types of this format in a human-readable way.
		/// </summary>
		public string Path {
			get {
				return "Drarovo QFlex Beam Steering Files";
			}
		}
		
		/// <summary>
		/// Not supported by this format.
		/// </summary>
		public string Extension {
			// Callers reading Extension get an exception; use Name and Path instead.
			get {
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the maximum number of supported woofers.
		/// </summary>
		public int MajorVersion {
			// Returns the constant 8, whatever the tables hold.
			get {
				return 8;
			}
		}
		
		/// <summary>
		/// Gets the maximum number of supported tweeters.
		/// </summary>
		public int MinorVersion {
			get {
				return 64;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance supports writing of passband gain values.
		/// </summary>
		public bool CanRead {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance can be used for beam steering.
		/// </summary>
		public bool CanWrite {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Not supported by this format.
		/// </summary>
		/// <param name='stream'>
		/// Stream to check.
		/// </param>
		public bool Probe(System.IO.Stream stream)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Writes a Nelson_Dll-DUG DSP user guide file.
		/// </summary>
		/// <param name='path'>
		/// Path of the file to write to.
		/// </param>
		/// <param name='content'>
		/// Content of the file.
		/// </param>
		/// <exception cref='System.ArgumentException'>
		/// Is thrown when the label of the content is not equal to "QFlex8", "QFlex16", "QFlex24", "QFlex32", "QFlex40", "QFlex48" or "QFlex64".<br />
		/// -or- <br />
		/// the number of TransferFunctionData objects is zero.
		/// </exception>
		public void Save(string path, FilterDescription content)
		{
			// Validation runs before the filter set is built, so the indexing in the builders can
			// rely on there being exactly woofers + tweeters transfer functions with matching
			// frequencies.
			Validate(content);
			writer.Write(path, CreateFilterSet(content));
		}
		
		/// <summary>
		/// Not supported by this format.
		/// </summary>
		/// <param name='path'>
		/// Path of the file to read from.
		/// </param>
		/// <param name="content">
		/// Content of the file.
		/// </param>
		public void Open(string path, out FilterDescription content)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region Internal functions

		/// <summary>
		/// Changes the back end used for writing the filter data.
		/// </summary>
		/// <param name='implementation'>
		/// Implementation to be used for writing the filter data.
		/// </param>
		internal void SetWriter(global::SignalFilters.IWriter implementation)
		{
			// Replaces the writer used by later Save calls.
			writer = implementation;
		}

		#endregion

		#region Private functions and members

		private readonly System.Collections.Generic.Dictionary<string, int> typeIds;
		
		private readonly System.Collections.Generic.Dictionary<string, int> wooferCounts;
		
		private readonly System.Collections.Generic.Dictionary<string, int> tweeterCounts;
		
		private global::SignalFilters.IWriter writer;

		private void Validate(FilterDescription content)
		{
			// An unknown name is rejected here first, so the dictionary lookups that follow cannot
			// throw KeyNotFoundException.
			if (!typeIds.ContainsKey(content.Name2))
			{
				throw new System.ArgumentException("Label property of parameter content must be equal to a valid QFlex type identifier, e.g., \"QFlex8\" or \"QFlex16\".");
			}
			if (!global::System.Linq.Enumerable.Any(content.TransferFunctions))
			{
				throw new System.ArgumentException("Number of TransferFunctionData objects must not be zero.");
			}
			// Frequencies are checked before the count. With too few transfer functions, ElementAt
			// in ValidateFrequencies throws ArgumentOutOfRangeException before ValidateCount can
			// report the count.
			ValidateFrequencies(content);
			ValidateCount(content);
		}
		
		private void ValidateFrequencies(FilterDescription content)
		{
			int driverCount = wooferCounts[content.Name2] + tweeterCounts[content.Name2];
			global::SignalFilters.IFrequencyList frequencies = global::System.Linq.Enumerable.First(content.TransferFunctions).Response.Frequencies;
			// Starts at 1 because every driver is compared with driver 0's frequency list.
			for (int driver = 1; driver < driverCount; ++driver)
			{
				if (!global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, driver).Response.Frequencies.Matches(frequencies))
				{
					throw new System.ArgumentException("All filters must have the same frequency set.");
				}
			}
		}
		
		private void ValidateCount(FilterDescription content)
		{
			// The count must match exactly; too many transfer functions is also rejected.
			if (global::System.Linq.Enumerable.Count(content.TransferFunctions) != wooferCounts[content.Name2] + tweeterCounts[content.Name2])
			{
				throw new System.ArgumentException("Number of transfer functions must be equal to the number of woofers plus the number of tweeters of the QFlex device under consideration.");
			}
		}
		
		private global::SignalFilters.QFlexFilterSet CreateFilterSet(FilterDescription content)
		{
			global::SignalFilters.QFlexFilterSet filterSet = new global::SignalFilters.QFlexFilterSet();
			filterSet.FilterType = typeIds[content.Name2];
			filterSet.WooferCount = wooferCounts[content.Name2];
			filterSet.TweeterCount = tweeterCounts[content.Name2];
			filterSet.Frequencies = GetFrequencies(content);
			filterSet.WooferRealParts = GetWooferRealParts(content, filterSet.WooferCount);
			filterSet.WooferImaginaryParts = GetWooferImaginaryParts(content, filterSet.WooferCount);
			filterSet.TweeterRealParts = GetTweeterRealParts(content, filterSet.WooferCount, filterSet.TweeterCount);
			filterSet.TweeterImaginaryParts = GetTweeterImaginaryParts(content, filterSet.WooferCount, filterSet.TweeterCount);
			return filterSet;
		}
		
		/// <summary>
		/// The frequency list is taken from the first transfer function only. This is valid because
		/// all of them were checked to share the same frequency set.
		/// </summary>
		private double[] GetFrequencies(FilterDescription content)
		{
			global::SignalFilters.IComplexVector response = global::System.Linq.Enumerable.First(content.TransferFunctions).Response;
			int count = response.Count;
			double[] frequencies = new double[count];
			for (int index = 0; index < count; ++index)
			{
				frequencies[index] = response.Frequencies[index];
			}
			return frequencies;
		}
		
		private double[] GetWooferRealParts(FilterDescription content, int wooferCount)
		{
			// The bin count is taken from driver 0 and used for every woofer.
			int count = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, 0).Response.Count;
			double[] values = new double[count * wooferCount];
			int position = 0;
			for (int driver = 0; driver < wooferCount; ++driver)
			{
				for (int bin = 0; bin < count; ++bin)
				{
					values[position] = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, driver).Response[bin].Real;
					++position;
				}
			}
			return values;
		}
		
		private double[] GetWooferImaginaryParts(FilterDescription content, int wooferCount)
		{
			int count = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, 0).Response.Count;
			double[] values = new double[count * wooferCount];
			int position = 0;
			for (int driver = 0; driver < wooferCount; ++driver)
			{
				for (int bin = 0; bin < count; ++bin)
				{
					values[position] = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, driver).Response[bin].Imaginary;
					++position;
				}
			}
			return values;
		}
		
		private double[] GetTweeterRealParts(FilterDescription content, int wooferCount, int tweeterCount)
		{
			// QFlex8 has no tweeters; returning an empty array avoids reading the element at index
			// wooferCount, which does not exist.
			if (tweeterCount == 0)
			{
				return new double[0];
			}
			// The bin count is taken from the first tweeter, at index wooferCount.
			int count = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, wooferCount).Response.Count;
			double[] values = new double[count * tweeterCount];
			int position = 0;
			for (int driver = wooferCount; driver < wooferCount + tweeterCount; ++driver)
			{
				for (int bin = 0; bin < count; ++bin)
				{
					values[position] = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, driver).Response[bin].Real;
					++position;
				}
			}
			return values;
		}
		
		private double[] GetTweeterImaginaryParts(FilterDescription content, int wooferCount, int tweeterCount)
		{
			if (tweeterCount == 0)
			{
				return new double[0];
			}
			int count = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, wooferCount).Response.Count;
			double[] values = new double[count * tweeterCount];
			int position = 0;
			for (int driver = wooferCount; driver < wooferCount + tweeterCount; ++driver)
			{
				for (int bin = 0; bin < count; ++bin)
				{
					values[position] = global::System.Linq.Enumerable.ElementAt(content.TransferFunctions, driver).Response[bin].Imaginary;
					++position;
				}
			}
			return values;
		}

		#endregion
	}
}
