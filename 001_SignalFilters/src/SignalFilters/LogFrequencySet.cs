using System;
using System.Collections;
using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// Set of frequencies evenly spaced on a log scale between a start and an end, stored as an
    /// explicit array.
    /// </summary>
    public class LogFrequencySet : IFrequencyList,
                        Serialization.IPersistentObject, // Load/save Io protocol 
                        Serialization.ISerializable, // Saves/loads itself
                        Serialization.ICloneable2, // Unique object id
                        Serialization.IDescribable  // Saves to existing object
    {
        /// <summary>
        /// Name for the list of frequencies
        /// </summary>
        private const string FrequenciesKey = "_frequencies";

        /// <summary>
        /// Persistence class name of FrequencySetLog
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.FrequencySetLog";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        /// <summary>
        /// Logarithmically spaced series of frequencies
        /// </summary>
        private double[] frequencies;

        /// <summary>
        /// Unique Id
        /// </summary>
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        /// <summary>
        /// Constructor. Create a set of logarithmically spaced frequencies.
        /// </summary>
        /// <param name="start">Starting frequency (in Hz)</param>
        /// <param name="end">Ending frequency (in Hz)</param>
        /// <param name="count">Number of frequencies to create (3 minimum)</param>
        public LogFrequencySet(double start, double end, int count)
        {
            // Start must be positive because its logarithm is taken; a count of at least 3 also
            // keeps the divisor count - 1 above zero.
            if (start <= 0)
            {
                throw new ArgumentException("Starting frequency must be strictly positive.");
            }
            if (start >= end)
            {
                throw new ArgumentException("Starting frequency must be strictly smaller than ending frequency.");
            }
            if (count < 3)
            {
                throw new ArgumentException("Frequency count must be at least 3.");
            }

            frequencies = new double[count];
            double logStart = Math.Log(start);
            double logEnd = Math.Log(end);
            for (int i = 0; i < count; i++)
            {
                // Equal steps in ln(f) make the ratio between neighbours constant. Example: start
                // 100, end 10000, count 3 gives 100, 1000, 10000.
                double logFrequency = logStart + (i * (logEnd - logStart) / (count - 1));
                // The exponent of the end point may differ slightly from end in floating point, so
                // the last entry is not guaranteed to equal end exactly.
                frequencies[i] = Math.Exp(logFrequency);
            }
        }

        #region Frequency list

        /// <summary>
        /// Gets the number of frequencies in the frequency set.
        /// </summary>
        public int Count => frequencies.Length;

        /// <summary>
        /// Gets the frequency at a given position.
        /// </summary>
        /// <param name="i">Position</param>
        /// <returns>Frequency at the given position</returns>
        public double this[int i] => frequencies[i];

        /// <summary>
        /// Gets the type of the frequencies in the set.
        /// </summary>
        public Spacing Spacing => Spacing.Logarithmic;

        #endregion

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

        #region IFrequencyList

        /// <summary>
        /// Partial interface implementation. Checks if this frequency set is 
        /// equivalent to another.  Both frequency sets are equivalent if they
        /// contain the same number of items and the frequencies are approximately 
        /// the same (1e-7).
        /// </summary>
        /// <param name="other">Frequency set to compare with</param>
        /// <returns>true of both frequency sets are equivalent</returns>
        public bool Matches(IFrequencyList other)
        {
            // Same-instance shortcut; otherwise the comparison uses the same 1e-7 absolute
            // tolerance as the linear set.
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            if (Count != other.Count)
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                if (Math.Abs(this[i] - other[i]) > 1e-7)
                {
                    return false;
                }
            }

            return true;
        }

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
            // Replaces the whole array, so Count follows the loaded data rather than the
            // constructor's count.
            store.Read(name + FrequenciesKey, ref frequencies, null);
        }

        /// <summary>
        /// Interface implementation. Saves the object state to the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="mode">Mode</param>
        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.SaveContext mode)
        {
            store.Write(name + FrequenciesKey, frequencies);
        }

        #endregion

        #region IEnumerable<double> Members

        /// <summary>
        /// Interface implementation. Return a frequency set enumerator.
        /// </summary>
        /// <returns>Frequency set enumerator</returns>
        public IEnumerator<double> GetEnumerator()
        {
            // Enumerates the internal array directly, so no copy is made.
            return ((IEnumerable<double>)frequencies).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Interface implementation. Return a frequency set enumerator.
        /// </summary>
        /// <returns>Frequency set enumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Factory methods for common use cases

        /// <summary>
        /// Factory method (10 frequencies, 1 per octave, lowest 5 steps below 1 kHz).  
        /// Initializes a new instance with logarithmically spaced frequencies.
        /// </summary>
        /// <returns>The frequency set</returns>
        public static LogFrequencySet CreateDefault()
        {
            // 1 per octave with 5 steps below 1 kHz gives 1000 * 2^-5 = 31.25 Hz up to 1000 * 2^4
            // = 16 kHz in 10 points.
            return Create(10, 1, 5);
        }

        /// <summary>
        /// Factory method (30 frequencies, 3 per octave, lowest 16 steps below 1 kHz).  
        /// Initializes a new instance with logarithmically spaced frequencies.
        /// </summary>
        /// <returns>The frequency set</returns>
        public static LogFrequencySet CreatePreset30()
        {
            return Create(30, 3, 16);
        }

        /// <summary>
        /// Factory method (241 frequencies, 24 per octave, lowest 132 steps below 1 kHz).  
        /// Initializes a new instance with logarithmically spaced frequencies.
        /// </summary>
        /// <returns>The frequency set</returns>
        public static LogFrequencySet CreatePreset241()
        {
            // 24 per octave, 132 below: lowest is 1000 * 2^(-5.5), about 22.1 Hz; highest is 1000
            // * 2^(108/24), about 22.6 kHz.
            return Create(241, 24, 132);
        }

        /// <summary>
        /// Factory method (21 frequencies, 3 per octave, lowest 10 steps below 1 kHz).  
        /// Initializes a new instance with logarithmically spaced frequencies.
        /// </summary>
        /// <returns>The frequency set</returns>
        public static LogFrequencySet CreatePreset21()
        {
            return Create(21, 3, 10);
        }

        /// <summary>
        /// Factory method (7 frequencies, 1 per octave, lowest 3 steps below 1 kHz).  
        /// Initializes a new instance with logarithmically spaced frequencies.
        /// </summary>
        /// <returns>The frequency set</returns>
        public static LogFrequencySet CreatePreset7()
        {
            return Create(7, 1, 3);
        }

        #endregion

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
            // Minimal valid arguments (start < end, count 3) to satisfy the constructor checks;
            // Deserialize replaces the array.
            return new LogFrequencySet(1, 2, 3);
        }

        /// <summary>
        /// Internal. Create a new logarithmically spaced frequency set.
        /// </summary>
        /// <param name="count">Number of frequencies in frequency set</param>
        /// <param name="perOctave">Number of frequencies per octave</param>
        /// <param name="stepsBelow">Number of steps of the lowest frequency below 1 kHz</param>
        /// <returns>The frequency set</returns>
        private static LogFrequencySet Create(int count, int perOctave, int stepsBelow)
        {
            // The lowest and highest frequencies sit on the same 2^(1/perOctave) grid anchored at
            // 1 kHz, so 1 kHz is itself one of the points when 0 <= stepsBelow < count.
            double lowest = LowerFrequency(perOctave, stepsBelow);
            double highest = UpperFrequency(count, perOctave, stepsBelow);
            return new LogFrequencySet(lowest, highest, count);
        }

        /// <summary>
        /// Internal helper function. Find the lower frequency 
        /// </summary>
        /// <param name="perOctave">Number of frequencies per octave</param>
        /// <param name="stepsBelow">Number of steps below 1 kHz</param>
        /// <returns>Smallest frequency value</returns>
        private static double LowerFrequency(int perOctave, int stepsBelow)
        {
            // Multiplying by 1.0 forces floating-point division; integer division would truncate
            // the exponent.
            return 1000 * Math.Pow(2, -stepsBelow * 1.0 / perOctave);
        }

        /// <summary>
        /// Internal helper function. Find the higher frequency.
        /// </summary>
        /// <param name="count">Number of frequencies</param>
        /// <param name="perOctave">Number of frequencies per octave</param>
        /// <param name="stepsBelow">Number of steps of the lowest frequency below 1 kHz</param>
        /// <returns>Highest frequency value</returns>
        private static double UpperFrequency(int count, int perOctave, int stepsBelow)
        {
            // count - stepsBelow - 1 steps above 1 kHz. Example: count 7, stepsBelow 3, perOctave
            // 1 gives 1000 * 2^3 = 8 kHz.
            return 1000 * Math.Pow(2, ((count - stepsBelow - 1) * 1.0) / perOctave);
        }
    }
}
