/*
 * Carries one QFlex device's data to an IWriter: type id, woofer and tweeter counts, the shared
 * frequency list and four flat arrays of real and imaginary parts. The setters store the given
 * references unchanged and check nothing.
 */
using System.Collections.Generic;

namespace SignalFilters
{
	/// <summary>
	/// Helper class for QFlexBeamSteeringFormat.
	/// </summary>
	internal class QFlexFilterSet
	{
		public int FilterType {
			get {
				return filterType;
			}
		
			set {
				filterType = value;
			}
		}
		
		public int WooferCount {
			get {
				return wooferCount;
			}
		
			set {
				wooferCount = value;
			}
		}
		
		public int TweeterCount {
			get {
				return tweeterCount;
			}
		
			set {
				tweeterCount = value;
			}
		}
		
		public System.Collections.Generic.ICollection<double> Frequencies {
			get {
				return frequencies;
			}
		
			set {
				frequencies = value;
			}
		}
		
		/// <summary>
		/// Driver-major layout as filled by QFlexBeamSteeringFormat: all bins of woofer 0, then
		/// woofer 1, and so on; with 512 bins, woofer 2's bin 5 sits at 2*512+5 = 1029.
		/// </summary>
		public System.Collections.Generic.ICollection<double> WooferRealParts {
			get {
				return wooferRealParts;
			}
		
			set {
				wooferRealParts = value;
			}
		}
		
		public System.Collections.Generic.ICollection<double> WooferImaginaryParts {
			get {
				return wooferImaginaryParts;
			}
		
			set {
				wooferImaginaryParts = value;
			}
		}
		
		/// <summary>
		/// Same layout for tweeters, counted from the first tweeter; it is empty when TweeterCount
		/// is 0, as for QFlex8.
		/// </summary>
		public System.Collections.Generic.ICollection<double> TweeterRealParts {
			get {
				return tweeterRealParts;
			}
		
			set {
				tweeterRealParts = value;
			}
		}
		
		public System.Collections.Generic.ICollection<double> TweeterImaginaryParts {
			get {
				return tweeterImaginaryParts;
			}
		
			set {
				tweeterImaginaryParts = value;
			}
		}

		#region Private backing fields

		private int filterType;
		
		private int wooferCount;
		
		private int tweeterCount;
		
		private System.Collections.Generic.ICollection<double> frequencies;
		
		private System.Collections.Generic.ICollection<double> wooferRealParts;
		
		private System.Collections.Generic.ICollection<double> wooferImaginaryParts;
		
		private System.Collections.Generic.ICollection<double> tweeterRealParts;
		
		private System.Collections.Generic.ICollection<double> tweeterImaginaryParts;

		#endregion
	}
}
