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
    /// An ordered collection of amplitude/phase values. Also called Magnitude/Phase filter.
    ///
    /// The streaming component name for this type is
    /// "BRASATRA.SignalProc.TransferFunctionMagPhase".
    /// </summary>
    public class MagPhaseTransferFunction : IStateVector,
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
        private const string StreamingName = "BRASATRA.SignalProc.TransferFunctionMagPhase";

        /// <summary>
        /// Creates a transfer function for the supplied set of frequencies
        /// and with values initialized to 0.
        /// </summary>
        /// <param name="frequencies">The set of frequency to create this transfer function on.</param>
        public MagPhaseTransferFunction(IFrequencyList frequencies)
        {
            frequencyList = frequencies;
            valueArray = new AmplitudePhase[frequencyList.Count];
        }

        /// <summary>
        /// Creates a transfer function based
        /// on a set of frequencies and a corresponding set of values.
        /// </summary>
        /// <param name="frequencies">Frequency points for which the values are provided.</param>
        /// <param name="values">Values for specified frequency points.</param>
        public MagPhaseTransferFunction(IFrequencyList frequencies, [NotNull] ICollection<AmplitudePhase> values)
        {
            if (frequencies.Count != values.Count)
            {
                throw new Exception("Number of frequencies must be the the same as the number of values.");
            }

            frequencyList = frequencies;
            valueArray = values.ToArray();
        }

        public MagPhaseTransferFunction(MagPhaseTransferFunction other)
        {
            frequencyList = other.frequencyList;
            // The values are copied and the frequency list is shared, so a clone can be changed
            // without affecting its source.
            valueArray = other.valueArray.ToArray();
        }

        /// <summary>
        /// Creates a transfer function from the values of a magnitude/phase spectrum.
        /// </summary>
        /// <param name="spectrum"></param>
        public MagPhaseTransferFunction(MagPhaseSpectrum spectrum)
        {
            // A fresh identity is assigned, as in the other conversion constructors.
            id = new ObjectIdentity();
            // The spectrum's frequency list is shared.
            frequencyList = spectrum.Frequencies;
            valueArray = new AmplitudePhase[frequencyList.Count];
            for (int i = 0; i < frequencyList.Count; i++)
            {
                valueArray[i] = spectrum[i];
            }
        }

        /// <summary>
        /// Deep copy through the copy constructor.
        /// </summary>
        public object Clone()
        {
            var result = new MagPhaseTransferFunction(this);
            return result;
        }

        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();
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

        /// <summary>
        /// The version is registered with the streaming name in RegisterType.
        /// </summary>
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
            // The frequency list is loaded before the values, because Count depends on it.
            this.frequencyList = (IFrequencyList)Serialization.TypeRegistry.Load(store, (key + FrequenciesKey), context);
            // The store may replace the array by ref, with a different length.
            store.ReadValueArray<AmplitudePhase>(key + ValuesKey, ref valueArray);
        }

        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.SaveContext context)
        {
            // The cast requires the frequency list to implement IDescribable.
            Serialization.TypeRegistry.Save((Serialization.IDescribable)this.frequencyList, store, key + FrequenciesKey, context);
            store.WriteValueArray<AmplitudePhase>(key + ValuesKey, this.valueArray);
        }

        private IFrequencyList frequencyList;
        public IFrequencyList Frequencies
        {
            get
            {
                return frequencyList;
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
        public AmplitudePhase this[int index]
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

        private AmplitudePhase[] valueArray;

        /// <summary>
        /// Copies all data from the function provided in the argument into the this instance.
        ///
        /// NOTE: This function may change the persistent data values currently held by this
        /// transfer function. The frequency set must be equal otherwise an exception will be thrown.
        /// </summary>
        /// <param name="func"></param>
        public void CopyFrom(MagPhaseTransferFunction func)
        {
            // Only the values are copied; this instance keeps its own list.
            if (!frequencyList.Matches(func.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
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
        public MagPhaseSpectrum ToMagPhaseSpectrum(MagPhaseSpectrum spectrum)
        {
            // The spectrum is copied first so that the caller's spectrum stays unchanged.
            MagPhaseSpectrum result = new MagPhaseSpectrum(spectrum);
            result.ApplyFilter(this);
            return result;
        }

        public static implicit operator TransferFunction(MagPhaseTransferFunction spec)
        {
            TransferFunction result = new TransferFunction(spec.frequencyList);
            for (int i = 0; i < spec.Count; i++)
            {
                // Each value goes through AmplitudePhase to Complex, giving amplitude times (cos,
                // sin) of the phase.
                result[i] = spec[i];
            }
            return result;
        }

        public UnwrappedMagPhaseTransferFunction ToUnwrappedMagPhase(out double ldelay)
        {
            // Its internal array is filled in place by ComputeWrapRatio through
            // GetAmplitudePhases.
            UnwrappedMagPhaseTransferFunction mPolarFunctionUnwrapped = new UnwrappedMagPhaseTransferFunction(frequencyList);
            PhaseWrapCounter.ComputeWrapRatio(valueArray, mPolarFunctionUnwrapped.GetAmplitudePhases(), out ldelay);
            return mPolarFunctionUnwrapped;
        }

        /// <summary>
        /// Direct access to the values for efficiency, clients should
        /// use this reference exclusively for read-write access.
        /// </summary>
        /// <returns>The values.</returns>
        internal AmplitudePhase[] GetMagPhases()
        {
            // This returns the internal array, not a copy.
            return valueArray;
        }





        internal static void RegisterType()
        {
          Serialization.TypeRegistry.Register(StreamingName, typeVersion, CreateDefault);
        }

        private static Serialization.IPersistentObject CreateDefault()
        {
            // A one-frequency placeholder that Deserialize replaces.
            return new MagPhaseTransferFunction(new FrequencySet(new double[] { 0 }));
        }
    }
}
