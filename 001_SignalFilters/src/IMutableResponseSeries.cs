/*
 * Writable counterpart of a response series: values can be set by position or by frequency, and
 * the Changed event is raised with an integer argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public interface IMutableResponseSeries<T> : IReadOnlyCollection<T>, IEnumerable<T>, IEnumerable
    {
		T this[int frequencyIndex] { get; set; }

		T this[double frequency] { get; set; }

        IFrequencyAxis Axis { get; }

        int IndexOf(double frequency);


        event Action<int> Changed;
    }
