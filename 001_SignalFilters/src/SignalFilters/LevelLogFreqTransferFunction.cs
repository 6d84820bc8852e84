/*
 * Holds one decibel level per frequency of a frequency list, persists itself through a state store
 * and multiplies with other transfer functions. Serialize and Deserialize use the same two keys
 * under the node key: first the frequency list through TypeRegistry, then the level array.
 * Multiplying by a TransferFunction scales each complex value by the level's linear factor, and
 * multiplying two of these adds the levels in decibels. The operators build new results, while
 * CopyFrom and the indexer change this instance in place.
 */
using JetBrains.Annotations;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SignalFilters
{
    public class LevelLogFreqTransferFunction : IBoundVector,
                        Serialization.IPersistentObject,
                        Serialization.ISerializable,
                        Serialization.ICloneable2,
                        Serialization.IDescribable
    {
        private const string FrequenciesKey = "_frequencies";
        private const string ValuesKey = "_values";

        /// <summary>
        /// values[i] is the level at frequency i, and the field is not readonly because Deserialize
        /// may replace the array.
        /// </summary>
        private Db[] values;

        private static readonly Serialization.TypeDescriptor typeVersion = new Serialization.TypeDescriptor(1, 0);

        public LevelLogFreqTransferFunction([NotNull] IFrequencyList frequencies)
        {
            // Keeps the given list by reference, and every level starts at the default Db, 0 dB, a
            // linear factor of 1.
            frequencyList = frequencies;
            values = new Db[Frequencies.Count];
        }

        /// <summary>
        /// Each instance gets a new identity, and Serialize does not write it.
        /// </summary>
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        public void Deserialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.LoadContext context)
        {
            // The frequency list is loaded before the values, in the order Serialize writes them,
            // and the array is passed by ref so the store can replace it.
            frequencyList = (IFrequencyList)Serialization.TypeRegistry.Load(store, (key + FrequenciesKey), context);
            store.ReadValueArray<Db>(key + ValuesKey, ref values);
        }

        public SignalCore.ObjectIdentity Id
        {
            get
            {
                return id;
            }
        }

        private static readonly string streamingName = "BRASATRA.SignalProc.TransferFunctionLevelLogFreq";

        public string TypeName
        {
            get
            {
                return streamingName;
            }
        }

        public Serialization.TypeDescriptor Descriptor
        {
            get
            {
                return typeVersion;
            }
        }

        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.SaveContext context)
        {
            // The cast needs the frequency list to implement IDescribable, otherwise an
            // InvalidCastException is thrown.
            Serialization.TypeRegistry.Save((Serialization.IDescribable)frequencyList, store, key + FrequenciesKey, context);
            store.WriteValueArray<Db>(key + ValuesKey, values);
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
        /// The level at the ith frequency.
        /// </summary>
        /// <param name="index">The index for which to set/query the value.</param>
        public Db this[int index]
        {
            get
            {
                return values[index];
            }
            set
            {
                values[index] = value;
            }
        }

        /// <summary>
        /// Copies all data from the function provided in the argument into the this instance.
        ///
        /// NOTE: This function may change the persistent data values currently held by this
        /// transfer function. The frequency set must be equal otherwise an exception will be thrown.
        /// </summary>
        /// <param name="func"></param>
        public void CopyFrom(LevelLogFreqTransferFunction func)
        {
            // Only values are copied, and this instance keeps its own frequency list, which
            // Matches must accept as equal to func's.
            if (!Frequencies.Matches(func.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
            }

            for (int i = 0; i < Count; i++)
            {
                values[i] = func[i];
            }
        }

        public static TransferFunction operator *(TransferFunction func1, LevelLogFreqTransferFunction func2)
        {
            if (!func1.Frequencies.Matches(func2.Frequencies))
            {
                throw new Exception("The two transfer functions to be multiplied must have the same frequency base.");
            }
            TransferFunction prod = new TransferFunction(func1.Frequencies);
            for (int i = 0; i < prod.Count; i++)
            {
                // Uses Db * Complex, so each value is scaled by 10^(dB/20) with its phase kept,
                // e.g. 20 dB times 1+1i gives 10+10i.
                prod[i] = func1[i] * func2[i];
            }
            return prod;
        }

        public static TransferFunction operator *(LevelLogFreqTransferFunction func1, TransferFunction func2)
        {
            // The product does not depend on order, so this reuses the operator above together
            // with its frequency check.
            return func2 * func1;
        }

        public static LevelLogFreqTransferFunction operator *(LevelLogFreqTransferFunction func1, LevelLogFreqTransferFunction func2)
        {
            if (!func1.Frequencies.Matches(func2.Frequencies))
            {
                throw new Exception("The two transfer functions to be multiplied must have the same frequency base.");
            }
            LevelLogFreqTransferFunction prod = new LevelLogFreqTransferFunction(func1.Frequencies);
            for (int i = 0; i < prod.Count; i++)
            {
                // Uses Db * Db, which adds levels, e.g. 3 dB and -10 dB give -7 dB.
                prod[i] = func1[i] * func2[i];
            }
            return prod;
        }

        internal Db[] GetLevels()
        {
            // Returns the live array rather than a copy, so writes through it change this
            // instance.
            return values;
        }
    }
}
