using System;
using System.Collections.Generic;
using System.Linq;

namespace SignalFilters
{
	/// <summary>
	/// Class for writing FIRData.xml files for Four Audio's HD24 DUG files. HD24 files have a special characteristic: they contain pairs of FIR filters that are virtually identical.
	/// </summary>
	public class Hd24XmlWriter: IRecordStore
	{
		#region Private members

		private readonly Hd2XmlWriter hd2Writer = new global::SignalFilters.Hd2XmlWriter();

		#endregion

		#region Implementation of the interface IRecordStore

		public string Key { get { return hd2Writer.Key; } }

		public string Label { get { return "Four Audio HD24 Files Repeating Each Filter Twice"; } }

		public int Minimum { get { return 1; } }

		/// <summary>
		/// Each input is written twice, so half the HD2 maximum is allowed: 4 / 2 = 2 inputs.
		/// </summary>
		public int Maximum { get { return hd2Writer.Maximum / 2; } }
		
		public void Store(string path, System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			// Each response object is repeated next to itself (A,B becomes A,A,B,B), not copied,
			// so the HD2 writer scales each shared object twice: 0.98² ≈ 0.9604.
			global::System.Collections.Generic.List<ImpulseResponse> doubledResponses = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.SelectMany(responses, response => new global::System.Collections.Generic.List<ImpulseResponse>
			{
				response,
				response
			}));
			// Labels are passed unchanged, and HD2 needs one label per doubled response, so
			// callers must give twice as many labels as responses.
			hd2Writer.Store(path, doubledResponses, labels);
		}
		
		public System.Collections.Generic.ICollection<ImpulseResponse> Load(string path)
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}
}
