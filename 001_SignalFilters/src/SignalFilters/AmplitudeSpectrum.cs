using System;
using System.Linq;

namespace SignalFilters
{
    /// <summary>
    /// Amplitude-only spectrum over a shared frequency list.
    /// </summary>
    public class AmplitudeSpectrum : ICloneable,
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
        /// Persistence class name of the SignalBlockSpectrumAmplitude
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.SignalBlockSpectrumAmplitude";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        private Amplitude[] amplitudes;
        private readonly SignalCore.ObjectIdentity id;
        private IFrequencyList frequencies;

        public AmplitudeSpectrum(IFrequencyList frequencies)
        {
            id = new SignalCore.ObjectIdentity();

            Frequencies = frequencies;
            amplitudes = new Amplitude[Frequencies.Count];
        }

        public AmplitudeSpectrum(AmplitudeSpectrum other)
        {
            id = new SignalCore.ObjectIdentity();

            Frequencies = other.Frequencies;
            // The frequency list is shared by reference, while the amplitudes are copied.
            amplitudes = other.amplitudes.ToArray();
        }

        public object Clone()
        {
            return new AmplitudeSpectrum(this);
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
            // Amplitudes are read as a struct array, matching WriteStruct in Serialize.
            store.ReadStruct(name + ValuesKey, ref amplitudes, null);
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
            store.WriteStruct(name + ValuesKey, amplitudes);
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

        public Amplitude this[int i]
        {
            get => amplitudes[i];
            set => amplitudes[i] = value;
        }

        public void CopyFrom(
            MagPhaseSpectrum spectrum)
        {
            // Requires matching frequencies, unlike ComplexSpectrum.CopyFrom, which adopts the
            // other list.
            if (!Frequencies.Matches(spectrum.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
            }
            for (int i = 0; i < Count; i++)
            {
                // Only the amplitude part is taken; phase is dropped.
                amplitudes[i] = spectrum[i].Amplitude;
            }
        }

        /// <summary>
        /// Save/export support. This method returns the amplitudes in internal
        /// unscaled format as a memory buffer, to avoid copying the buffer.  The caller 
        /// must be cautious not to modify or free the returned buffer.
        /// </summary>
        /// <returns>The memory buffer</returns>
        internal Amplitude[] GetAmplitudes()
        {
            // Returns the live array; changes through it alter this spectrum.
            return amplitudes;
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
            return new AmplitudeSpectrum(new FrequencySet(new double[1]));
        }
    }
}
