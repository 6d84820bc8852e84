/*
 * Extends a spectrum onto the merged frequency list from BoundaryExtension.Extend, copying the
 * spectrum values into their positions and leaving every frequency below or above the spectrum at
 * the initial value of the new result function.
 */
using System;
using Serialization;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    /// Extends a spectrum to a given set of frequencies, leaving the values outside of
    /// the spectrum's frequencies at their defaults.
    /// </summary>
    internal class ZeroPadding : IDesigner, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
		const string name = "BRASATRA.SignalProc.Operations.ZeroPadding";

        #region Methods

        public UnwrappedMagPhaseTransferFunction Design(ISpectrumVector input, IFrequencyList fr)
        {
            return zeroPad (input, BoundaryExtension.Extend (input, fr));
        }
		#endregion
		public ObjectIdentity Id { get { return _id;} }
		public string TypeName { get { return name; } }
		public TypeDescriptor Descriptor { get { return version; } }
		public void Deserialize(IStateStore inputpoints, NodeKey trail, LoadContext call)
		{
		}
		
		public void Serialize(IStateStore inputpoints, NodeKey trail, SaveContext call)
		{
		}

		public static void Register()
		{
			TypeRegistry.Register(name, version, new DescriptorFactory(create));
		}

		private static IPersistentObject create() { return new ZeroPadding(); }
		
		/// <summary>
		/// The exact equality search finds the first input frequency because Extend copies spectrum
		/// frequencies unchanged. Example: merged 10, 20, 100, 200, 400, 800 with input at 100,
		/// 200, 400 writes indices 2 to 4 and leaves 0, 1 and 5 untouched.
		/// </summary>
		private UnwrappedMagPhaseTransferFunction zeroPad(ISpectrumVector inputFunc, FrequencySet frequencyIndex)
		{
            UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction((IFrequencyList)frequencyIndex);
			int outputIndex = 0;
			while (frequencyIndex[outputIndex] != inputFunc.Frequencies[0])
			{
				outputIndex++;
			}
			for (int i = 0; i < inputFunc.Count; i++)
			{
				result[outputIndex] = inputFunc[i];
				outputIndex++;
			}
			return result;
		}

		readonly ObjectIdentity _id = new ObjectIdentity();

		#region Version

		static readonly TypeDescriptor version = new TypeDescriptor(1, 0);

		#endregion
	}
}
