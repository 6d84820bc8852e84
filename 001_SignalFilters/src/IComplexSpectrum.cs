/*
 * Complex values with a length and a frequency axis, readable and writable by index.
 */
using System.Numerics;

public interface IComplexSpectrum
	{
        IFrequencyAxis Axis { get; }

        int Length { get; }

		Complex this[int i] { get; set; }
    }
