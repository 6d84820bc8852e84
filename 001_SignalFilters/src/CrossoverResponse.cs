/*
 * Evaluates a two-branch crossover sum. Low-pass and high-pass responses built from the same
 * Reference coefficients and cutoff are added per frequency. Before the sum, the high-pass branch
 * is scaled by the linear equivalent of the cutdown in decibels, and the low-pass branch is
 * sign-flipped when the order is 2.
 */
using System;
using System.Linq;
using System.Numerics;

internal class CrossoverResponse : IResponseCalculator
	{
		private readonly int slOrder;
		private readonly double slRolloff;
		private readonly double slCutdown;
		private readonly double slCutoff;

        /// <summary>
        /// Initializes a new instance of the <see cref="CrossoverResponse"/> class.
        /// </summary>
        public CrossoverResponse(int order = 2, double cutoff = 1000, double rolloff = 1, double cutdown = 10)
		{
			this.slOrder = order;
            this.slCutoff = cutoff;
			this.slRolloff = rolloff;
			this.slCutdown = cutdown;
		}


		public Complex[] Evaluate(double[] values)
		{
			const double gain = 1;

			double[] cutoffStops = FilterMath.SelectCoefficients(ResponseKind.Reference, slOrder, slRolloff);

            // Cutdown is in decibels; the default of 10 dB gives 10^(10/20), about 3.162 in linear
            // amplitude.
            var cutdownFormula = Math.Pow(10, slCutdown / 20);
            // Order 2 negates the low-pass branch before the sum; any other order keeps its sign.
            var formulaSign = slOrder == 2 ? -1 : 1;

            var lowPassFormula = FilterMath.EvaluateResponse(cutoffStops, values, slCutoff, gain, false).Select(cut => cut * formulaSign);
			var highPassFormula = FilterMath.EvaluateResponse(cutoffStops, values, slCutoff, gain, true).Select(cut => cut * cutdownFormula);

			// Adds the two branches element by element; ToArray runs both lazy Select chains once,
			// here.
			return lowPassFormula.Zip (highPassFormula, (cut1, cut2) => cut1 + cut2).ToArray();
		}
	}
