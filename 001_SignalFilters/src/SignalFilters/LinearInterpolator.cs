namespace SignalFilters
{
	/// <summary>
	/// Linear interpolation of amplitude spectra.
	/// </summary>
	public static class LinearInterpolator
	{
        /// <summary>
        /// Calculates the linearly interpolated value at Zx between (x1, Z1) and (x2, Z2).
        /// </summary>
        /// <param name="Zx">The position to interpolate at.</param>
        /// <param name="x1">The first position.</param>
        /// <param name="Z1">The value at the first position.</param>
        /// <param name="x2">The second position.</param>
        /// <param name="Z2">The value at the second position.</param>
        private static double performInterpolation(double Zx, double x1, double Z1, double x2, double Z2)
		{
			// Equal positions x1 and x2 give a division by zero.
			return (Zx - x1) * (Z2 - Z1) / (x2 - x1) + Z1;
		}

        /// <summary>
        /// Writes the input amplitudes, interpolated at the output's frequencies, into the output.
        /// Outside of the input's frequency range the outermost input values are repeated.
        /// </summary>
        public static void Interpolate(AmplitudeSpectrum input, AmplitudeSpectrum output)
        {
            int outputSize = output.Frequencies.Count;
            int inputSize = input.Frequencies.Count;
            int outputIndex = 0;
            int inputIndex = 1;

            while (outputIndex < outputSize)
            {
                // Output frequencies below the first input frequency take the first input value.
                if (output.Frequencies[outputIndex] < input.Frequencies[0])
                {
                    output[outputIndex] = input[0];
                    outputIndex++;
                }
                else
                {
                    break;
                }
            }
            while (outputIndex < outputSize)
            {
                // Output frequencies beyond the last input frequency take the last input value.
                if (inputIndex >= inputSize)
                {
                    output[outputIndex] = input[inputSize - 1];
                    outputIndex++;
                }
                else
                {
                    // The interpolation uses the interval ending at inputIndex; both lists must be
                    // ascending, since inputIndex never moves back.
                    if (output.Frequencies[outputIndex] <= input.Frequencies[inputIndex])
                    {
                        output[outputIndex] =
                            new Amplitude(
                                performInterpolation(output.Frequencies[outputIndex], input.Frequencies[inputIndex - 1],
                                    input[inputIndex - 1].Value,
                                    input.Frequencies[inputIndex], input[inputIndex].Value));
                        outputIndex++;
                    }
                    else
                    {
                        inputIndex++;
                    }
                }

            }
        }
    }
}
