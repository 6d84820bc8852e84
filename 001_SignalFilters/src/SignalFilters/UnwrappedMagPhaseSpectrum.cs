using System;
using System.Linq;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Magnitude and phase spectrum whose phase is kept unwrapped, over a shared frequency list.
    /// </summary>
    public class UnwrappedMagPhaseSpectrum : ICloneable,
                        Serialization.IPersistentObject, // Load/save Io protocol 
                        Serialization.ISerializable, // Saves/loads itself
                        Serialization.ICloneable2, // Unique object id
                        Serialization.IDescribable  // Saves to existing object
    {
        /// <summary>
        /// Persistence name of the frequencies
        /// </summary>
        private const string FrequenciesKey = "_frequencies";

        /// <summary>
        /// Persistence name of the values
        /// </summary>
        private const string ValuesKey = "_values";

        /// <summary>
        /// Persistence class name of the SignalBlockSpectrumMagPhaseUnwrapped
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.SignalBlockSpectrumMagPhaseUnwrapped";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        private UnwrappedAmplitudePhase[] values;
        private readonly SignalCore.ObjectIdentity id;
        private IFrequencyList frequencies;

        public UnwrappedMagPhaseSpectrum(IFrequencyList frequencies)
        {
            id = new SignalCore.ObjectIdentity();

            Frequencies = frequencies;
            values = new UnwrappedAmplitudePhase[Frequencies.Count];
        }

        public UnwrappedMagPhaseSpectrum(UnwrappedMagPhaseSpectrum other)
        {
            id = new SignalCore.ObjectIdentity();

            Frequencies = other.Frequencies;
            // The frequency list is shared by reference, while the values array is copied.
            values = other.values.ToArray();
        }

        public object Clone()
        {
            return new UnwrappedMagPhaseSpectrum(this);
        }

        #region Identity

        /// <summary>
        /// Interface implementation.  The unique id of the object.
        /// </summary>
        public SignalCore.ObjectIdentity Id => id;

        /// <summary>
        /// Interface implementation.  The persistence name of the object.
        /// </summary>
        public string TypeName => PersistenceName;

        /// <summary>
        /// Interface implementation.  The persistence type descriptor.
        /// </summary>
        public Serialization.TypeDescriptor Descriptor => descriptor;

        #endregion

        #region Persistence

        /// <summary>
        /// Interface implementation. Loads the object state from the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="context">Load context</param>
        public void Deserialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.LoadContext context)
        {
            Frequencies = (IFrequencyList)Serialization.TypeRegistry.Process(store, name + FrequenciesKey, context);
            // Values are read as a struct array, matching WriteStruct in Serialize.
            store.ReadStruct(name + ValuesKey, ref values, null);
        }

        /// <summary>
        /// Interface implementation. Saves the object state to the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="mode">Mode</param>
        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.SaveContext mode)
        {
            Serialization.TypeRegistry.Process((Serialization.IDescribable)Frequencies, store, name + FrequenciesKey, mode);
            store.WriteStruct(name + ValuesKey, values);
        }

        #endregion

        /// <summary>
        /// Frequency set
        /// </summary>
        public IFrequencyList Frequencies
        {
            get => frequencies;
            private set => frequencies = value;
        }

        public int Count => Frequencies.Count;

        public UnwrappedAmplitudePhase this[int i]
        {
            get => values[i];
            set => values[i] = value;
        }

        public void CopyFrom(
            UnwrappedMagPhaseSpectrum other)
        {
            // Throws on a frequency mismatch rather than adopting the other list.
            if (!Frequencies.Matches(other.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
            }
            for (int i = 0; i < Count; i++)
            {
                values[i] = other[i];
            }
        }

        public void ApplyFilter(
            UnwrappedMagPhaseTransferFunction filter)
        {
            if (!Frequencies.Matches(filter.Frequencies))
            {
                throw new Exception("Cannot apply filter with different frequency set");
            }
            for (int i = 0; i < Count; i++)
            {
                // Applies the filter element by element by index, once the frequency lists match.
                values[i] *= filter[i];
            }
        }

        public UnwrappedMagPhaseSpectrum Filtered(
            UnwrappedMagPhaseTransferFunction filter)
        {
            // Copies first so this spectrum is left unchanged.
            UnwrappedMagPhaseSpectrum result = new UnwrappedMagPhaseSpectrum(this);
            result.ApplyFilter(filter);
            return result;
        }

        public static implicit operator ComplexSpectrum(UnwrappedMagPhaseSpectrum spec)
        {
            ComplexSpectrum result = new ComplexSpectrum(spec.Frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                result[i] = (Complex)spec[i];
            }
            return result;
        }

        public static implicit operator MagPhaseSpectrum(UnwrappedMagPhaseSpectrum spec)
        {
            MagPhaseSpectrum result = new MagPhaseSpectrum(spec.Frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                // Each element is converted through the explicit conversion to AmplitudePhase.
                result[i] = (AmplitudePhase)spec[i];
            }
            return result;
        }

        /// <summary>
        /// Save/export support. This method returns the phasor in internal
        /// unscaled format as a memory buffer, to avoid copying the buffer.  The caller 
        /// must be cautious not to modify or free the returned buffer.
        /// </summary>
        /// <returns>The memory buffer</returns>
        internal UnwrappedAmplitudePhase[] GetValues()
        {
            // Returns the live array; UnwrapPhase in MagPhaseSpectrum writes into it directly.
            return values;
        }

        /// <summary>
        /// Registers the type for persistence.
        /// </summary>
        internal static void RegisterType()
        {
            Serialization.TypeRegistry.Process(
               PersistenceName,
               descriptor,
               CreateInstance);
        }

        /// <summary>
        /// Factory used by the type registry.
        /// </summary>
        /// <returns>New object</returns>
        private static Serialization.IPersistentObject CreateInstance()
        {
            // One-element placeholder list, replaced by Deserialize.
            return new UnwrappedMagPhaseSpectrum(new FrequencySet(new double[1]));
        }
    }
}
