using System;
using System.Collections;
using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// Arithmetic series of frequencies defined by a first value, a step and a count. Values are
    /// computed on demand from these three numbers, so only they are persisted.
    /// </summary>
    public class LinearFrequencySet : IFrequencyList, 
                        Serialization.IPersistentObject, // Load/save Io protocol 
                        Serialization.ISerializable, // Saves/loads itself
                        Serialization.ICloneable2, // Unique object id
                        Serialization.IDescribable  // Saves to existing object
    {
        /// <summary>
        /// Persistence name of the first frequency value of the series
        /// </summary>
        private const string FirstKey = "_first";

        /// <summary>
        /// Persistence name of the step between frequencies
        /// </summary>
        private const string StepKey = "_step";

        /// <summary>
        /// Persistence name of the number of frequencies of the series
        /// </summary>
        private const string CountKey = "_count";

        /// <summary>
        /// Persistence class name of the FrequencySetLinear 
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.FrequencySetLinear";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        /// <summary>
        /// First frequency of the series
        /// </summary>
        private double first;

        /// <summary>
        /// Step between frequencies
        /// </summary>
        private double step;

        /// <summary>
        /// Number of frequencies 
        /// </summary>
        private int count;

        /// <summary>
        /// Unique Id
        /// </summary>
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="first">First frequency (in Hz)</param>
        /// <param name="step">Frequency step (in Hz)</param>
        /// <param name="count">Number of frequencies in the series</param>
        public LinearFrequencySet(double first, double step, int count)
        {
            // Zero is allowed for all three arguments, so a set can start at 0 Hz, have a zero
            // step (every entry equal), or be empty.
            if (first < 0)
            {
                throw new Exception("First frequency must not be negative.");
            }
            if (step < 0)
            {
                throw new Exception("Frequency increment must not be negative.");
            }
            if (count < 0)
            {
                throw new Exception("Frequency count must not be negative.");
            }

            this.first = first;
            this.step = step;
            this.count = count;
        }

        #region Frequency list

        /// <summary>
        /// Gets the number of frequencies in the frequency set.
        /// </summary>
        public int Count => count;

        /// <summary>
        /// Gets the frequency at a given position.
        /// </summary>
        /// <param name="i">Position</param>
        /// <returns>Frequency at the given position</returns>
        public double this[int i] => first + (i * step);

        /// <summary>
        /// Gets the type of the frequencies in the set.
        /// </summary>
        public Spacing Spacing
        {
            get
            {
                // An empty set reports Stepped rather than Linear.
                if (Count == 0)
                {
                    return Spacing.Stepped;
                }
                else if (first == 0)
                {
                    // Only a series that starts at 0 Hz is reported as Linear; any other start is
                    // Stepped even though the spacing is uniform.
                    return Spacing.Linear;
                }
                else
                {
                    return Spacing.Stepped;
                }
            }
        }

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
            return IsEquivalent(other);
        }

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

        #region Persistence

        /// <summary>
        /// Interface implementation. Loads the object state from the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="context">Load context</param>
        public void Deserialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.LoadContext context)
        {
            // Each key is the caller's name with a fixed suffix, so these suffixes must stay in
            // step with Serialize or saved data will not be found.
            store.Read(name + FirstKey, out first, default(double));
            store.Read(name + StepKey, out step, default(double));
            store.Read(name + CountKey, ref count, default(int));
        }

        /// <summary>
        /// Interface implementation. Saves the object state to the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="mode">Mode</param>
        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.SaveContext mode)
        {
            store.Write(name + FirstKey, first);
            store.Write(name + StepKey, step);
            store.Write(name + CountKey, count);
        }

        #endregion

        #region Generic enumerator

        /// <summary>
        /// Interface implementation.  Returns the frequency set enumerator.
        /// </summary>
        /// <returns>Frequency set enumerator</returns>
        public IEnumerator<double> GetEnumerator()
        {
            return new LinearFrequencyEnumerator(this);
        }

        /// <summary>
        /// Interface implementation.  Returns the frequency set enumerator.
        /// </summary>
        /// <returns>Frequency set enumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Enumerates by index through the owner's indexer, so values reflect the owner's current
        /// first, step and count at each step.
        /// </summary>
        private class LinearFrequencyEnumerator : IEnumerator<double>
        {
            private LinearFrequencySet owner;

            private int index;

            public LinearFrequencyEnumerator(LinearFrequencySet owner)
            {
                this.owner = owner;
                // Starts before the first element, as IEnumerator requires; MoveNext must be
                // called before Current.
                index = -1;
            }

            public void Dispose()
            {
                owner = null;
            }

            public bool MoveNext()
            {
                ++index;
                // With a count of zero, the first call returns false and nothing is enumerated.
                return index < owner.count;
            }

            public void Reset()
            {
                index = -1;
            }

            public double Current => owner[index];

            object IEnumerator.Current => Current;
        }

        #endregion

        /// <summary>
        /// Checks whether both frequency sets have the same number of items
        /// and approximately the same frequencies (1e-7).
        /// </summary>
        /// <param name="other">Frequency set to compare with</param>
        /// <returns>true if both frequency sets are equivalent</returns>
        private bool IsEquivalent(IFrequencyList other)
        {
            // Compares element by element with an absolute tolerance of 1e-7 Hz, so any
            // IFrequencyList, including a log set, can match if its values agree.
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
            // Placeholder state for the registry; Deserialize overwrites all three fields
            // afterwards.
            return new LinearFrequencySet(0, 1.0, 1);
        }
    }
}
