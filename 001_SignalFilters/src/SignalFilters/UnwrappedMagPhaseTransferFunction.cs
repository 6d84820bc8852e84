using JetBrains.Annotations;
using SignalCore;
using Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace SignalFilters
{
    /// <summary>
    /// A collection of polar filter values with unwrapped phase.
    ///
    /// The streaming component name of this class is
    /// BRASATRA.SignalProc.TransferFunctionMagPhaseUnwrapped.
    /// </summary>
    public class UnwrappedMagPhaseTransferFunction : ISpectrumVector,
                        ICloneable,
                        Serialization.IPersistentObject,
                        Serialization.ISerializable,
                        Serialization.ICloneable2,
                        Serialization.IDescribable
    {
        private const string FrequenciesKey = "_frequencies";
        private const string ValuesKey = "_values";
        /// <summary>
        /// The registry key for stored data; changing it breaks loading.
        /// </summary>
        private const string StreamingName = "BRASATRA.SignalProc.TransferFunctionMagPhaseUnwrapped";
        /// <summary>
        /// Creates a transfer function for the supplied set of frequencies
        /// and with values initialized to 0.
        /// </summary>
        /// <param name="frequencies">The set of frequency to create this transfer function on.</param>
        public UnwrappedMagPhaseTransferFunction(IFrequencyList frequencies)
        {
            // The frequency list is shared by reference.
            Frequencies = frequencies;
            valueArray = new UnwrappedAmplitudePhase[Frequencies.Count];
        }

        /// <summary>
        /// Creates a transfer function based
        /// on a set of frequencies and a corresponding set of values.
        /// </summary>
        /// <param name="frequencies">Frequency points for which the values are provided.</param>
        /// <param name="values">Values for specified frequency points.</param>
        public UnwrappedMagPhaseTransferFunction(IFrequencyList frequencies, [NotNull] ICollection<UnwrappedAmplitudePhase> values)
        {
            if (frequencies.Count != values.Count)
            {
                throw new Exception("Number of frequencies must be the the same as the number of values.");
            }

            Frequencies = frequencies;
            // ToArray copies the values, so the caller's collection stays independent of this
            // instance.
            valueArray = values.ToArray();
        }

        public UnwrappedMagPhaseTransferFunction(UnwrappedMagPhaseTransferFunction other)
        {
            Frequencies = other.Frequencies;
            // The values are copied and the frequency list is shared.
            valueArray = other.valueArray.ToArray();
        }

        /// <summary>
        /// Creates a transfer function from the values of an unwrapped magnitude/phase spectrum.
        /// </summary>
        /// <param name="spectrum"></param>
        public UnwrappedMagPhaseTransferFunction(UnwrappedMagPhaseSpectrum spectrum)
        {
            // A fresh identity is assigned, as in the other conversion constructors.
            id = new ObjectIdentity();
            // The spectrum's frequency list is shared.
            Frequencies = spectrum.Frequencies;
            valueArray = new UnwrappedAmplitudePhase[Frequencies.Count];
            for (int i = 0; i < Frequencies.Count; i++)
            {
                valueArray[i] = spectrum[i];
            }
        }

        public object Clone()
        {
            var result = new UnwrappedMagPhaseTransferFunction(this);
            return result;
        }

        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        /// <summary>
        /// The instance ID of this object.
        /// </summary>
        public SignalCore.ObjectIdentity Id
        {
            get
            {
                return id;
            }
        }



        public string TypeName
        {
            get
            {
                return StreamingName;
            }
        }

        private static readonly Serialization.TypeDescriptor typeVersion = new Serialization.TypeDescriptor(1, 0);

        public Serialization.TypeDescriptor Descriptor
        {
            get
            {
                return typeVersion;
            }
        }



        public void Deserialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.LoadContext context)
        {
            // The frequency list is loaded first, because Count depends on it.
            this.Frequencies = (IFrequencyList)Serialization.TypeRegistry.Load(store, (key + FrequenciesKey), context);
            // The store may replace the array by ref.
            store.ReadValueArray<UnwrappedAmplitudePhase>(key + ValuesKey, ref valueArray);
        }

        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.SaveContext context)
        {
            // The cast requires the frequency list to implement IDescribable.
            Serialization.TypeRegistry.Save((Serialization.IDescribable)this.Frequencies, store, key + FrequenciesKey, context);
            store.WriteValueArray<UnwrappedAmplitudePhase>(key + ValuesKey, this.valueArray);
        }

        private IFrequencyList frequencyList;
        public IFrequencyList Frequencies
        {
            get
            {
                return frequencyList;
            }
            private set
            {
                frequencyList = value;
            }
        }

        /// <summary>
        /// The number of frequencies.
        /// </summary>
        public int Count { get { return Frequencies.Count; } }

        /// <summary>
        /// The amplitude/phase value at the ith frequency.
        /// </summary>
        /// <param name="index">The index for which to set/query the value.</param>
        public UnwrappedAmplitudePhase this[int index]
        {
            get
            {
                return valueArray[index];
            }
            set
            {
                valueArray[index] = value;
            }
        }

        private UnwrappedAmplitudePhase[] valueArray;

        /// <summary>
        /// Copies all data from the function provided in the argument into the this instance.
        ///
        /// NOTE: This function may change the persistent data values currently held by this
        /// transfer function. The frequency set must be equal otherwise an exception will be thrown.
        /// </summary>
        /// <param name="func"></param>
        public void CopyFrom(UnwrappedMagPhaseTransferFunction func)
        {
            // Only the values are copied, and only when the frequency sets match.
            if (!Frequencies.Matches(func.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set.");
            }

            for (int i = 0; i < Count; i++)
            {
                valueArray[i] = func[i];
            }
        }

        /// <summary>
        /// Returns a copy of the given spectrum with this transfer function applied.
        /// </summary>
        /// <returns></returns>
        public UnwrappedMagPhaseSpectrum ToUnwrappedSpectrum(UnwrappedMagPhaseSpectrum spectrum)
        {
            // The spectrum is copied so that the caller's spectrum stays unchanged.
            UnwrappedMagPhaseSpectrum result = new UnwrappedMagPhaseSpectrum(spectrum);
            result.ApplyFilter(this);
            return result;
        }

        public static implicit operator TransferFunction(UnwrappedMagPhaseTransferFunction spec)
        {
            TransferFunction result = new TransferFunction(spec.Frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                // Cos and sin of the unwrapped angle give the same complex value as the wrapped
                // angle would.
                result[i] = spec[i];
            }
            return result;
        }

        public static implicit operator MagPhaseTransferFunction(UnwrappedMagPhaseTransferFunction spec)
        {
            MagPhaseTransferFunction result = new MagPhaseTransferFunction(spec.Frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                // The conversion casts PhaseUnwrapped to Phase, so the unwrapping information is
                // lost.
                result[i] = spec[i];
            }
            return result;
        }

        /// <summary>
        /// Direct access to the values for efficiency, clients should
        /// use this reference exclusively for read-write access.
        /// </summary>
        /// <returns>The values.</returns>
        internal UnwrappedAmplitudePhase[] GetAmplitudePhases()
        {
            // This returns the internal array; ToUnwrappedMagPhase writes into it directly.
            return valueArray;
        }





        internal static void RegisterType()
        {
          Serialization.TypeRegistry.Register(StreamingName, typeVersion, CreateDefault);
        }

        private static Serialization.IPersistentObject CreateDefault()
        {
            // A one-frequency placeholder that Deserialize replaces.
            return new UnwrappedMagPhaseTransferFunction(new FrequencySet(new double[] { 0 }));
        }
    }
}
