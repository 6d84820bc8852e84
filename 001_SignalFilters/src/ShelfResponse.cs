/*
 * Builds a shelf response as the sum of low-pass and high-pass branches that share Reference
 * coefficients and cutoff. Unlike the crossover, the decibel gain scales the low-pass branch here,
 * and the order-2 sign flip goes on the high-pass branch.
 */
using System;
using System.Linq;
using System.Numerics;


internal class ShelfResponse : IResponseCalculator
	{
		private readonly int order;
		private readonly double rolloff;
		private readonly double cutdown;
		private readonly double cutoff;

		public ShelfResponse(int order, double cutoff, double rolloff, double cutdown)
        {
			this.order = order;
			this.cutoff = cutoff;
			this.rolloff = rolloff;
			this.cutdown = cutdown;
        }


        public Complex[] Evaluate(double[] values)
		{
			const double gain = 1;

			double[] cutoffStops = FilterMath.SelectCoefficients(ResponseKind.Reference, order, rolloff);

            // Converts cutdown from decibels to a linear factor; for example, 6 dB gives about
            // 1.995 and 0 dB gives 1.
            var cutdownFormula = Math.Pow(10, cutdown / 20);
            // Order 2 negates the high-pass branch so that it enters the sum with opposite sign;
            // other orders keep it positive.
            var formulaSign = order == 2 ? -1 : 1;

			var lowPassFormula = FilterMath.EvaluateResponse(cutoffStops, values, cutoff, gain, false).Select(cut => cut * cutdownFormula);
            var highPassFormula = FilterMath.EvaluateResponse(cutoffStops, values, cutoff, gain, true).Select(cut => cut * formulaSign);

            // Sums the scaled low-pass and signed high-pass values element by element and
            // materializes the result.
            return lowPassFormula.Zip(highPassFormula, (cut1, cut2) => cut1 + cut2).ToArray();
		}
	}
