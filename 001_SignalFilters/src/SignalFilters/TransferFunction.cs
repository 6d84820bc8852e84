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
    /// An ordered collection of complex values.
    ///
    /// The streaming component name for this type is
    /// "BRASATRA.SignalProc.TransferFunction".
    /// </summary>
    public class TransferFunction : IComplexVector,
                        ICloneable,
                        Serialization.IPersistentObject,
                        Serialization.ISerializable,
                        Serialization.ICloneable2,
                        Serialization.IDescribable
    {
        /// <summary>
        /// Storage keys are appended to the caller's key, so the frequency list and the values are
        /// stored under sibling keys of one object.
        /// </summary>
        private const string FrequenciesKey = "_frequencies";
        private const string ValuesKey = "_values";



        /// <summary>
        /// The values.
        /// </summary>
        private Complex[] valueArray;

        /// <summary>
        /// Creates a transfer function for the supplied set of frequencies
        /// and with values initialized to 0.
        /// </summary>
        /// <param name="frequencies">The set of frequency to create this transfer function on.</param>
        public TransferFunction([NotNull] IFrequencyList frequencies)
        {
            // The frequency list is held by reference and not copied, so instances built on the
            // same list share it.
            Frequencies = frequencies;
            // Count always comes from the frequency list, so the value array must keep the same
            // length as that list.
            valueArray = new Complex[Frequencies.Count];
        }

        /// <summary>
        /// Creates a transfer function based
        /// on a set of frequencies and a corresponding set of values.
        /// </summary>
        /// <param name="frequencies">Frequency points for which the values are provided.</param>
        /// <param name="values">Values for specified frequency points.</param>
        public TransferFunction([NotNull] IFrequencyList frequencies, [NotNull] ICollection<Complex> values)
        {
            // Length check only; the frequencies are not checked for order or for duplicates.
            if (frequencies.Count != values.Count)
            {
                throw new Exception("Number of frequencies must be the the same as the number of values.");
            }

            Frequencies = frequencies;
            // ToArray gives this instance its own array, so later changes to the supplied
            // collection do not show up here.
            valueArray = values.ToArray();
        }

        /// <summary>
        /// Creates a transfer function holding a copy of the values of the given vector.
        /// </summary>
        /// <param name="vector">The vector to copy.</param>
        public TransferFunction(IComplexVector vector)
        {
            // A fresh identity is assigned, so a copy never shares its Id with the source.
            id = new SignalCore.ObjectIdentity();
      // The frequency list is shared with the source vector, but the values are copied one by one
      // below.
      Frequencies = vector.Frequencies;
            valueArray = new Complex[vector.Count];
            for (int i = 0; i < vector.Count; i++)
            {
        valueArray[i] = vector[i];
            }
        }

        public TransferFunction(ComplexSpectrum input, ComplexSpectrum output)
        {
            id = new SignalCore.ObjectIdentity();
            // The input spectrum's frequency list is the one that the output spectrum is
            // checked against.
            Frequencies = input.Frequencies;
            if (!Frequencies.Matches(output.Frequencies))
            {
                throw new Exception("Frequency spectra of output and input do not match!");
            }

            valueArray = new Complex[Frequencies.Count];
            Complex[] xnum = input.GetValues();
            Complex[] yden = output.GetValues();
            for (int i = 0; i < valueArray.Length; i++)
            {
                // A bin where both spectra are zero gives 0 rather than the NaN of 0/0. A zero
                // input with a nonzero output still divides and gives an infinite or NaN value.
                if (xnum[i] == 0 && yden[i] == 0)
                {
                    valueArray[i] = 0;
                }
                else
                {
                    // The output is divided by the input, for example output 2+0i over input 1+1i
                    // gives 1-1i.
                    valueArray[i] = yden[i] / xnum[i];
                }
            }
        }

        public object Clone()
        {
            // Deep copy of the values through the vector copy constructor; the frequency list is
            // shared.
            TransferFunction result = new TransferFunction(this);
            return result;
        }



        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();
        public SignalCore.ObjectIdentity Id
        {
            get { return id; }
        }

        /// <summary>
        /// This name is the key the type registry uses to find the type, so changing it breaks
        /// loading of stored data.
        /// </summary>
        private static readonly string streamingName = "BRASATRA.SignalProc.TransferFunction";

        public string TypeName
        {
            get
            {
                return streamingName;
            }
        }

        /// <summary>
        /// Version 1.0 is registered together with the streaming name in RegisterType.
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
            // The frequency list is loaded first, as its own registered object, because Count and
            // all value access depend on it.
            this.Frequencies = (IFrequencyList)Serialization.TypeRegistry.Load(store, (key + FrequenciesKey), context);
            // The array is passed by ref, so the store may replace it with an array of a different
            // length.
            store.ReadComplexArray(key + ValuesKey, ref valueArray);
        }

        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey key, Serialization.SaveContext context)
        {
            // The cast assumes every frequency list used here also implements IDescribable;
            // otherwise the cast throws.
            Serialization.TypeRegistry.Save((Serialization.IDescribable)this.Frequencies, store, key + FrequenciesKey, context);
            store.WriteComplexArray(key + ValuesKey, valueArray);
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
        /// The complex value at the ith frequency.
        /// </summary>
        /// <param name="index">The index for which to set/query the value.</param>
        public Complex this[int index]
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

        /// <summary>
        /// Copies all data from the function provided in the argument into the this instance.
        ///
        /// NOTE: This function may change the persistent data values currently held by this
        /// transfer function. The frequency set must be equal otherwise an exception will be thrown.
        /// </summary>
        /// <param name="func"></param>
        public void CopyFrom(TransferFunction func)
        {
            // Only the values are copied; this instance keeps its own frequency list.
            if (!Frequencies.Matches(func.Frequencies))
            {
                throw new Exception("Cannot copy from spectrum with different frequency set");
            }

            for(int i = 0; i < Count; i++)
            {
                valueArray[i] = func[i];
            }
        }


        /// <summary>
        /// Returns a copy of the given spectrum with this transfer function applied.
        /// </summary>
        /// <returns></returns>
        public ComplexSpectrum ToSpectrum(ComplexSpectrum spectrum)
        {
            // The input spectrum is copied first so that the caller's spectrum is left unchanged.
            ComplexSpectrum result = new ComplexSpectrum(spectrum);
            result.ApplyFilter(this);
            return result;
        }

        /// <summary>
        /// Multiples the contents of the two spectra.
        /// </summary>
        /// <param name="func1"></param>
        /// <param name="func2"></param>
        /// <returns></returns>
        public static TransferFunction operator *(TransferFunction func1, TransferFunction func2)
        {
            // Multiplication is element by element, so both operands must share a frequency base.
            if (!func1.Frequencies.Matches(func2.Frequencies))
            {
                throw new Exception("The two transfer functions to be multiplied must have the same frequency base.");
            }
            TransferFunction prod = new TransferFunction(func1.Frequencies);
            for (int i = 0; i < prod.Count; i++)
            {
                prod[i] = func1[i] * func2[i];
            }
            return prod;
        }

        /// <summary>
        /// Each complex value goes through the Complex to AmplitudePhase conversion, so the phase
        /// is wrapped as Complex.Phase returns it.
        /// </summary>
        public static implicit operator MagPhaseTransferFunction(TransferFunction spec)
        {
            MagPhaseTransferFunction result = new MagPhaseTransferFunction(spec.Frequencies);
            for (int i = 0; i < spec.Count; i++)
            {
                result[i] = spec[i];
            }
            return result;
        }

        /// <summary>
        /// The wrapped magnitude/phase form is built first, and the unwrapped result and ldelay are
        /// then computed from it.
        /// </summary>
        public UnwrappedMagPhaseTransferFunction ToMagPhase(out double ldelay)
        {
            return ((MagPhaseTransferFunction)this).ToUnwrappedMagPhase(out ldelay);
        }




        /// <summary>
        /// Multiplies the supplied array element-wise by the values of this transfer function.
        /// </summary>
        /// <param name="target">The array whose elements are multiplied in place.</param>
        internal void MultiplyValuesBy([NotNull] Complex[] target)
        {
            // The loop runs over the target's length, so a target longer than this function goes
            // past the end of valueArray and throws.
            for (int i = 0; i < target.Length; i++)
            {
              target[i] *= valueArray[i];
            }
        }

        /// <summary>
        /// Direct access to the values for efficiency, clients should
        /// use this reference exclusively for read-write access.
        /// </summary>
        /// <returns>The values.</returns>
        internal Complex[] GetValues()
        {
            // This returns the internal array itself, not a copy, so any writes change this
            // function.
            return valueArray;
        }





        /// <summary>
        /// The default instance is what the registry creates before Deserialize fills it in.
        /// </summary>
        internal static void RegisterType()
        {
          Serialization.TypeRegistry.Register(streamingName, typeVersion, CreateDefault);
        }

        private static Serialization.IPersistentObject CreateDefault()
        {
            // A one-frequency placeholder whose contents Deserialize then replaces.
            return new TransferFunction(new FrequencySet(new double[] { 0 }));
        }
    }
}
