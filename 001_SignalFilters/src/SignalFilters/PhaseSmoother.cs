/*
 * Smooths a level transfer function: its values are read out as decibels, convolved with the
 * kernel through FilterConvolution.Convolve, and written back as a new function on the same
 * frequency list, leaving the input unchanged.
 */
using System;

namespace SignalFilters
{
    /// <summary>
    /// Smooths a level transfer function by convolving its decibel values with a kernel.
    /// </summary>
    public class PhaseSmoother
    {
        private readonly LevelLogFreqTransferFunction input;
        private readonly IDataGrid kernel;

        private PhaseSmoother(LevelLogFreqTransferFunction input, IDataGrid kernel)
        {
            this.input = input;
            this.kernel = kernel;
        }

        public static LevelLogFreqTransferFunction Smooth(LevelLogFreqTransferFunction input, IDataGrid kernel)
        {
            return new PhaseSmoother(input, kernel).smooth();
        }

        private LevelLogFreqTransferFunction smooth()
        {
            return toFunction(FilterConvolution.Convolve(toDecibels(input), kernel), input.Frequencies);
        }

        /// <summary>
        /// The length check guards the pairing of values with frequencies; Convolve returns as many
        /// values as it received, so smooth always passes it.
        /// </summary>
        private static LevelLogFreqTransferFunction toFunction(double[] values, IFrequencyList frequencies)
        {
            if (values.Length != frequencies.Count)
            {
                throw new Exception("Array length must match the frequency count.");
            }

            LevelLogFreqTransferFunction result = new LevelLogFreqTransferFunction(frequencies);
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = new Db(values[i]);
            }
            return result;
        }

        /// <summary>
        /// Smoothing works on the decibel scale, so the kernel averages levels logarithmically
        /// rather than amplitudes.
        /// </summary>
        private static double[] toDecibels(LevelLogFreqTransferFunction function)
        {
            double[] values = new double[function.Count];
            for (int i = 0; i < function.Count; i++)
            {
                values[i] = function[i].Decibels;
            }
            return values;
        }
    }
}
