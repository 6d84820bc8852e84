using System;

namespace SignalFilters
{
	/// <summary>
	/// Deconvolution of complex spectra.
	/// </summary>
	public static class SpectrumDeconvolver
    {
        /// <summary>
        /// Calculates the point wise division of the elements of the two spectra.
        /// <para>For each pair of (x, y): y / x. </para>
        /// <para>The first spectrum serves as divisor.</para>
        /// <para>The two spectra must also cover the same frequencies.</para>
        /// </summary>
        /// <returns>The quotient as a transfer function.</returns>
        /// <param name="elements">The divisors.</param>
        /// <param name="divident">The divident.</param>
        /// <exception cref="Exception">Both spectra must be defined for the same frequencies.</exception>
        public static TransferFunction Deconvolve(ComplexSpectrum elements, ComplexSpectrum divident)
        {
            // Only the frequency bases are compared, so the lengths are taken to match.
            if (!elements.Frequencies.Matches(divident.Frequencies))
                throw new Exception("The two spectra must have the same frequency base " +
                                    "for deconvolution.");

            TransferFunction result = new TransferFunction(elements.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                // A zero divisor gives infinite or NaN components, according to
                // System.Numerics.Complex division.
                result[i] = divident[i] / elements[i];
            }

            return result;
        }
	}
}
