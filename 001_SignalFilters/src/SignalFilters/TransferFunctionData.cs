using System.Collections.Generic;

namespace SignalFilters
{
	/// <summary>
	/// Represents the contents of a Nelson_Dll-DUG filter data file for one driver.
	/// </summary>
	public class TransferFunctionData: IManifestEntry
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="TransferFunctionData"/> class.
		/// </summary>
		/// <param name='driver'>
		/// Driver of the corresponding signal chain.
		/// </param>
		/// <param name='channel'>
		/// Channel of the corresponding signal chain.
		/// </param>
		/// <param name='transferFunction'>
		/// Transfer function of the signal chain specified by driver and channel.
		/// </param>
		/// <param name='attributes'>
		/// Additional information about the signal chain.
		/// </param>
		public TransferFunctionData(string driver, string channel, global::SignalFilters.IComplexVector transferFunction, System.Collections.Generic.IDictionary<string, string> attributes)
		{
			// References are stored as given; no copy is made and null is not checked.
			Identifier = driver;
			Category = channel;
			Response = transferFunction;
			// The dictionary is shared with the caller, so later changes made by the caller show
			// up here.
			Attributes = attributes;
		}

		#endregion

		#region Implementation of interface IManifestEntry

		/// <summary>
		/// Identifier of the driver. For example "QFlexDriver1" ... "QFlexDriver8" for woofers or "QFlexDriver9" ... "QFlexDriver64" for tweeters.
		/// </summary>
		public string Identifier {
			get {
				return identifier;
			}
			private set {
				identifier = value;
			}
		}

		/// <summary>
		/// Identifier of the channel.
		/// </summary>
		public string Category {
			get {
				return category;
			}
			private set {
				category = value;
			}
		}

		/// <summary>
		/// Additional information about the signal chain, keyed by identifier, for example "scPassbandGain".
		/// </summary>
		public System.Collections.Generic.IDictionary<string, string> Attributes {
			get {
				return attributes;
			}
			private set {
				attributes = value;
			}
		}

		/// <summary>
		/// Transfer function of the signal chain specified by driver and channel.
		/// </summary>
		public global::SignalFilters.IComplexVector Response {
			get {
				return response;
			}
			private set {
				response = value;
			}
		}

		#endregion

		#region Private backing fields

		private string identifier;
		
		private string category;
		
		private System.Collections.Generic.IDictionary<string, string> attributes;

		private global::SignalFilters.IComplexVector response;

		#endregion
	}
}
