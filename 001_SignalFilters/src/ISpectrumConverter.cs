/*
 * Turns values on a frequency axis, or a mutable series, into a read-only response series.
 */
using System;
using System.Collections.Generic;

public interface ISpectrumConverter
    {
        IResponseSeries<T> Convert<T>(IFrequencyAxis axis, IEnumerable<T> values);
		IResponseSeries<T> Convert<T>(IMutableResponseSeries<T> series);
	}
