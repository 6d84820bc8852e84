using System.Collections.Generic;

namespace SignalFilters
{
	/// <summary>
	/// Holds the available document format implementations.
	/// </summary>
	public class FormatCatalog
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FormatCatalog"/> class.
		/// </summary>
		public FormatCatalog()
		{
			// The list starts empty and is exposed only as IEnumerable. The shown code never adds
			// to it.
			formats = new System.Collections.Generic.List<global::SignalFilters.IDocumentFormat>();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the list of document format implementations.
		/// </summary>
		/// <value>
		/// List of document formats.
		/// </value>
		public System.Collections.Generic.IEnumerable<global::SignalFilters.IDocumentFormat> Formats {
			get {
				return formats;
			}
		}

		#endregion

		#region Private members

		private readonly System.Collections.Generic.IEnumerable<global::SignalFilters.IDocumentFormat> formats;

		#endregion
	}
}
