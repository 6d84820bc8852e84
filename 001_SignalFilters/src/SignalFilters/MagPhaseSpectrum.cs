using System;
using System.Linq;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Spectrum stored as amplitude and phase per frequency over a shared frequency list.
    /// </summary>
    public class MagPhaseSpectrum : ICloneable,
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
        /// Persistence class name of the SignalBlockSpectrumMagPhase
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.SignalBlockSpectrumMagPhase";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        private IFrequencyList frequencies;
        private AmplitudePhase[] values;
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        public MagPhaseSpectrum(IFrequencyList frequencies)
        {
            this.frequencies = frequencies;
            values = new AmplitudePhase[frequencies.Count];
        }

        public MagPhaseSpectrum(MagPhaseSpectrum other)
        {
            frequencies = other.frequencies;
            // The frequency list is shared by reference, while the values array is copied.
            values = other.values.ToArray();
        }

        public object Clone()
        {
            return new MagPhaseSpectrum(this);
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
            frequencies = (IFrequencyList)Serialization.TypeRegistry.Process(store, name + FrequenciesKey, context);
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
            Serialization.TypeRegistry.Process((Serialization.IDescribable)frequencies, store, name + FrequenciesKey, mode);
            store.WriteStruct(name + ValuesKey, values);
        }

        #endregion

        /// <summary>
        /// Frequency set
        /// </summary>
        public IFrequencyList Frequencies => frequencies;

        /// <summary>
        /// Interface implementation.  Gets the number of frequencies in the frequency set.
        /// </summary>
        public int Count => frequencies.Count;

        /// <summary>
        /// Interface implementation. Gets or sets the value at a given position.
        /// </summary>
        /// <param name="i">Position</param>
        /// <returns>Value at the given position</returns>
        public AmplitudePhase this[int i]
        {
            get => values[i];
            set => values[i] = value;
        }

        public void CopyFrom(
            MagPhaseSpectrum other)
        {
            // Throws on a frequency mismatch rather than adopting the other list.
            if (!frequencies.Matches(other.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
            }
            for (int i = 0; i < Count; i++)
            {
                values[i] = other[i];
            }
        }

        public void ApplyFilter(
            MagPhaseTransferFunction response)
        {
            if (!frequencies.Matches(response.Frequencies))
            {
                throw new Exception("Cannot apply filter with different frequency set");
            }
            for (int i = 0; i < Count; i++)
            {
                // Multiplication is defined on the AmplitudePhase and transfer-function element
                // types.
                values[i] *= response[i];
            }
        }

        public MagPhaseSpectrum Filtered(MagPhaseTransferFunction response)
        {
            // Copies first so this spectrum is left unchanged.
            MagPhaseSpectrum result = new MagPhaseSpectrum(this);
            result.ApplyFilter(response);
            return result;
        }

        public static implicit operator ComplexSpectrum(MagPhaseSpectrum spec)
        {
            ComplexSpectrum result = new ComplexSpectrum(spec.frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                result[i] = (Complex)spec[i];
            }
            return result;
        }

        public UnwrappedMagPhaseSpectrum UnwrapPhase(out double gain)
        {
            // The result is allocated to the same length and then filled in place through its
            // internal array.
            UnwrappedMagPhaseSpectrum result = new UnwrappedMagPhaseSpectrum(frequencies);

            // The gain output is set by ComputeWrapRatio.
            PhaseWrapCounter.ComputeWrapRatio(values, result.GetValues(), out gain);

            return result;
        }

        /// <summary>
        /// Save/export support. This method returns the phasor in internal
        /// unscaled format as a memory buffer, to avoid copying the buffer.  The caller 
        /// must be cautious not to modify or free the returned buffer.
        /// </summary>
        /// <returns>The memory buffer</returns>
        internal AmplitudePhase[] GetValues()
        {
            // Returns the live array; changes through it alter this spectrum.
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
            return new MagPhaseSpectrum(new FrequencySet(new double[1]));
        }
    }
}
