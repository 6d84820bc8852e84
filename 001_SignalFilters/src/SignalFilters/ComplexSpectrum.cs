using System;
using System.Linq;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Complex values over a shared frequency list, one value per frequency.
    /// </summary>
    public class ComplexSpectrum : ICloneable,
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
        /// Persistence class name of the SignalBlockSpectrum
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.SignalBlockSpectrum";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        private IFrequencyList frequencies;
        private Complex[] values;
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        /// <summary>
        /// Values start at zero, one per frequency.
        /// </summary>
        public ComplexSpectrum(IFrequencyList frequencies)
        {
            this.frequencies = frequencies;
            values = new Complex[frequencies.Count];
        }

        public ComplexSpectrum(ComplexSpectrum other)
        {
            // The frequency list is shared by reference, while the values array is copied.
            frequencies = other.frequencies;
            values = other.values.ToArray();
        }

        public object Clone()
        {
            return new ComplexSpectrum(this);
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
            // The frequency list is restored as its own persistent object before the values, so
            // Count reflects the loaded list.
            frequencies = (IFrequencyList)Serialization.TypeRegistry.Process(store, name + FrequenciesKey, context);
            store.Read(name + ValuesKey, ref values, null);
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
            store.Write(name + ValuesKey, values);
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
        public Complex this[int i]
        {
            get => values[i];
            set => values[i] = value;
        }

        public static ComplexSpectrum Create(
            IFrequencyList frequencies)
        {
            return new ComplexSpectrum(frequencies);
        }

        public static ComplexSpectrum CreateUnitSpectrum(
            IFrequencyList frequencies)
        {
            ComplexSpectrum result = new ComplexSpectrum(frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = new Complex(1.0, 0.0);
            }
            return result;
        }

        public void CopyFrom(
            ComplexSpectrum other)
        {
            // On a mismatch the target takes over the other's frequency list and is reallocated
            // only if the length differs; a matching list keeps this object's own list.
            if (!frequencies.Matches(other.Frequencies))
            {
                frequencies = other.Frequencies;
                if (values.Length != other.values.Length)
                {
                    values = new Complex[other.Count];
                }
            }
            // Count comes from the frequency list, so after the switch it has the other's length.
            for (int i = 0; i < Count; i++)
            {
                values[i] = other[i];
            }
        }

        public static implicit operator AmplitudeSpectrum(ComplexSpectrum spec)
        {
            AmplitudeSpectrum result = new AmplitudeSpectrum(spec.frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                // Only the magnitude is kept; phase is lost.
                result[i] = new Amplitude(spec[i].Magnitude);
            }
            return result;
        }

        public void ApplyFilter(
            TransferFunction filter)
        {
            // Frequencies must agree within the list's tolerance; the filter then multiplies into
            // this array in place.
            if (!frequencies.Matches(filter.Frequencies))
            {
                throw new Exception("Cannot apply filter with different frequency set");
            }
            filter.MultiplyValuesBy(values);
        }

        public void ApplyWindow(
            IComplexResponse response)
        {
            for (int i = 0; i < Count; i++)
            {
                // The window is evaluated at each actual frequency, not by index, so it works with
                // any spacing.
                values[i] *= response.Response(frequencies[i]);
            }
        }

        public void Multiply(
            Db gain)
        {
            for (int i = 0; i < Count; i++)
            {
                values[i] *= gain;
            }
        }

        public void MultiplyByScalar(
            double gain)
        {
            for (int i = 0; i < Count; i++)
            {
                values[i] *= gain;
            }
        }

        public void Add(ComplexSpectrum other)
        {
            // Only the frequencies are compared; the result keeps this object's frequency list.
            if (!frequencies.Matches(other.frequencies))
            {
                throw new Exception("The two spectra to be added must have the same frequency base.");
            }
            for (int i = 0; i < Count; i++)
            {
                values[i] += other.values[i];
            }
        }

        public static ComplexSpectrum operator +(ComplexSpectrum spec1, ComplexSpectrum spec2)
        {
            if (!spec1.frequencies.Matches(spec2.frequencies))
            {
                throw new Exception("The two spectra to be added must have the same frequency base.");
            }
            ComplexSpectrum result = new ComplexSpectrum(spec1.frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = spec1[i] + spec2[i];
            }
            return result;
        }

        /// <summary>
        /// The exception message says "added" here too, although this is subtraction.
        /// </summary>
        public static ComplexSpectrum operator -(ComplexSpectrum spec1, ComplexSpectrum spec2)
        {
            if (!spec1.frequencies.Matches(spec2.frequencies))
            {
                throw new Exception("The two spectra to be added must have the same frequency base.");
            }
            ComplexSpectrum result = new ComplexSpectrum(spec1.frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = spec1[i] - spec2[i];
            }
            return result;
        }

        public static ComplexSpectrum operator -(ComplexSpectrum spec)
        {
            ComplexSpectrum result = new ComplexSpectrum(spec.frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = -spec[i];
            }
            return result;
        }

        public static implicit operator MagPhaseSpectrum(ComplexSpectrum spec)
        {
            MagPhaseSpectrum result = new MagPhaseSpectrum(spec.frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                // Each element is converted through the explicit conversion from Complex to
                // AmplitudePhase.
                result[i] = (AmplitudePhase)spec[i];
            }
            return result;
        }

        /// <summary>
        /// Goes through a MagPhaseSpectrum conversion first, so a temporary copy is created.
        /// </summary>
        public UnwrappedMagPhaseSpectrum Unwrap(out double gain)
        {
            return ((MagPhaseSpectrum)this).UnwrapPhase(out gain);
        }

        /// <summary>
        /// Save/export support. This method returns the phasor in internal
        /// unscaled format as a memory buffer, to avoid copying the buffer.  The caller 
        /// must be cautious not to modify or free the returned buffer.
        /// </summary>
        /// <returns>The memory buffer</returns>
        internal Complex[] GetValues()
        {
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
            return new ComplexSpectrum(new FrequencySet(new double[1]));
        }
    }
}
