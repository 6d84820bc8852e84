/*
 * Read-only series of values tied to a frequency axis, indexed by position or by frequency, with
 * frequency-to-index lookup.
 */
using System.Collections;
using System.Collections.Generic;

public interface IResponseSeries<T> : IReadOnlyCollection<T>, IEnumerable<T>, IEnumerable
	{

		T this[int frequencyIndex] { get; }

		T this[double frequency] { get; }

        IFrequencyAxis Axis { get; }

        int IndexOf(double frequency);
	}
