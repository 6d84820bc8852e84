using System.Collections.Generic;

namespace SignalFilters
{
	/// <summary>
	/// Additional arguments that need to be passed to IRecordStore.Store() that are not required by most implementations.
	/// </summary>
	public class ResponseLabels
	{
		/// <summary>
		/// Both the getter and the setter copy the list, so changing a returned list or the list
		/// that was passed in never changes the stored labels.
		/// </summary>
		public System.Collections.Generic.IList<string> Labels {
			get {
				return new System.Collections.Generic.List<string>(labels);
			}
			set {
				labels = new System.Collections.Generic.List<string>(value);
			}
		}

		private System.Collections.Generic.List<string> labels = new global::System.Collections.Generic.List<string>();
	}
}
