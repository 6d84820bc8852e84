/*
 * Extends a spectrum by repeating its edge values: Design merges the spectrum's frequencies with
 * the requested ones through BoundaryExtension.Extend, and extrude copies the spectrum into the
 * merged list and fills every frequency below or above it with the first or last spectrum value.
 */
using System;
using Serialization;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    /// Extends a spectrum to a given set of frequencies by repeating its outermost values.
    /// </summary>
    internal class BoundaryValueExtrusion : IDesigner, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
		const string name = "BRASATRA.SignalProc.Operations.BoundaryValueExtrusion";

        #region Methods

        public UnwrappedMagPhaseTransferFunction Design(ISpectrumVector input, IFrequencyList fr)
        {
			var frequencies = BoundaryExtension.Extend (input, fr);
            return extrude (input, frequencies);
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

		private static IPersistentObject create() { return new BoundaryValueExtrusion(); }

		/// <summary>
		/// The search for the first input frequency uses exact equality, which finds it because
		/// Extend copies the spectrum frequencies unchanged. Example: merged 10, 20, 100, 200, 400,
		/// 800 with input at 100, 200, 400 gives firstInput 2 and lastLastInput 4, so indices 0 and
		/// 1 take the value at 100 and index 5 the value at 400.
		/// </summary>
		private UnwrappedMagPhaseTransferFunction extrude(ISpectrumVector inputFunc, FrequencySet frequencyIndex)
		{
			UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction((IFrequencyList)frequencyIndex);
			int outputIndex = 0;
			while (frequencyIndex[outputIndex] != inputFunc.Frequencies[0])
			{
				outputIndex++;
			}
			var firstInput = outputIndex;
			for (int i = 0; i < inputFunc.Count; i++)
			{
				result[outputIndex] = inputFunc[i];
				outputIndex++;
			}
			var lastLastInput = outputIndex - 1;
			for (int j = 0; j < firstInput; j++)
			{
				result[j] = result[firstInput];
			}
			for (int k = result.Count - 1; k > lastLastInput; k--)
			{
				result[k] = result[lastLastInput];
			}
			return result;
		}

		readonly ObjectIdentity _id = new ObjectIdentity();

		#region Version

		static readonly TypeDescriptor version = new TypeDescriptor(1, 0);

		#endregion
	}
}
