using System;
using System.Collections.Generic;
using System.Linq;
using SignalCore;
using s4ut;

namespace SignalFilters
{
	/// <summary>
    /// A series of values with one value for each frequency of a given frequency list.
	/// </summary>
	public class FrequencySeries<c> : IMutableResponseSet<c>, IReadOnlyCollection<c>
	{
		private readonly IFrequencyList mFrequencies;
        private readonly c[] mAmounts;

		/// <summary>
		/// Initializes a new instance of the <see cref="FrequencySeries{c}"/> class.
		/// </summary>
		/// <param name="frequencies">Frequencies.</param>
		public FrequencySeries (IFrequencyList frequencies)
		 : this (frequencies, new c[frequencies.Count])
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencySeries{c}"/> class.
        /// </summary>
        /// <param name="frequencies">Frequencies.</param>
        /// <param name="initialValues">Initial values.</param>
        /// <exception cref="ArgumentException"></exception>
        public FrequencySeries (IFrequencyList frequencies, c[] initialValues)
		{
            Guard.NotNull(frequencies, "Frequencies");
            Guard.NotNull(initialValues, "initialValues");
			if (frequencies.Count != initialValues.Length) {
				throw new ArgumentException ("The number of initial values provided does not match the number of given frequencies.");
			}
			mFrequencies = frequencies;
            // The array is kept without a copy, so later writes by the caller change this series
            // and raise no event.
            mAmounts = initialValues;
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="FrequencySeries{c}"/> class as a copy of another one.
		/// </summary>
		/// <param name="other">Other.</param>
		public FrequencySeries (FrequencySeries<c> other)
			: this (other.Frequencies, 
			        other.ToArray ())
		{
		}

		#region IReadOnlyCollection<c> implementation

		public int Count { 
			get
			{
				return Frequencies.Count;
			}
		}

        public IFrequencyList Frequencies
		{
			get { return mFrequencies; }
		}

		#endregion
		
		#region Indexers

        public virtual c this [int frequencyIndex] 
		{
			get
			{
                return mAmounts[frequencyIndex];
			}
			set
			{
                mAmounts[frequencyIndex] = value;
                // Raised only by the integer indexer setter; the frequency indexer setter reaches
                // it through this setter.
                Changed.safeCall(frequencyIndex);
			}
		}

        public c this [double frequency]
        {
            get { return mAmounts[IndexOf(frequency)]; }
            set { this[IndexOf(frequency)] = value; }
        }

        public event Action<int> Changed;

		#region Getting objects through interfaces

		public IEnumerator<c> GetEnumerator ()
		{
            return ((IEnumerable<c>) mAmounts).GetEnumerator(); 
		}

        /// <summary>
        /// Finds the index of the given frequency. If the frequency is not part of the set,
        /// an ArgumentException will be thrown.
        /// </summary>
        /// <returns>The index of the frequency.</returns>
        /// <param name="frequency">A frequency in Hz.</param>
        public int IndexOf(double frequency)
        {
            // A linear scan that returns the first frequency almost equal to the argument to five
            // places; the meaning of the tolerance depends on almost.
            foreach (var item in Frequencies.Select((hz, i) => new { hz, i }))
            {
                if (item.hz.almost(frequency, 5))
                {
                    return item.i;
                }
            }

            throw new ArgumentException(string.Format("{0} is not part of the set.", frequency));
        }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return this.GetEnumerator (); 
		}

		#endregion

		#endregion
	}
}
