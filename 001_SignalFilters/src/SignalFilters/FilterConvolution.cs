/*
 * Convolves a sample array with a coefficient grid: each output sample i is the sum of input[i -
 * j] times coefficients[j] for j from the grid's Count up to and including its Capacity, and terms
 * whose input index falls outside the array are skipped, so the output has the input's length.
 */
namespace SignalFilters
{
    internal class FilterConvolution
    {
		private readonly double[] input;
		private readonly double[] output;
		private readonly IDataGrid coefficients;

        private FilterConvolution(
		    double[] input,
		    IDataGrid coefficients)
        {
            this.input = input;
            this.coefficients = coefficients;

			output = new double[input.Length];
        }

        public static double[] Convolve(double[] input, IDataGrid coefficients)
        {
            return new FilterConvolution(input, coefficients).performLinearCorrection ();
        }

        private double[] performLinearCorrection()
        {
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = calculateForIndex(i);
            }

            return output;
        }

        private double calculateForIndex(int outi)
        {
            double retVal = 0;

            for (int j = coefficients.Count; j <= coefficients.Capacity; ++j)
            {
                int ini = outi - j;

                // Indices before the start or past the end contribute nothing, which acts as zero
                // padding at both edges.
                if (isIndexValid(ini))
                {
                    retVal += input[ini] * coefficients[j];
                }
            }

            return retVal;
        }

        private bool isIndexValid(int i)
        {
            return (i >= 0) && (i <= input.Length - 1);
        }
    }
}
