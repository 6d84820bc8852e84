/*
 * Evaluates a single low-pass response whose coefficients come from the shape and order, and whose
 * scalar comes from the shape, topology and order; for the Squared shape, every complex value is
 * also multiplied by itself.
 */
using System.Linq;
using System.Numerics;

internal class SquaredResponse : IResponseCalculator
	{
        private readonly ResponseKind shape;
		private readonly Topology extendType;
		private readonly int order;
		private readonly double diameter;

		public SquaredResponse(ResponseKind shape, Topology extendType, int order, double diameter)
		{
			this.shape = shape;
			this.extendType = extendType;
			this.order = order;
			this.diameter = diameter;
		}


		public Complex[] Evaluate(double[] values)
		{
			var aTimes = FilterMath.SelectScalar(this.shape, this.extendType, this.order);

            // The rolloff argument is fixed at 1 here, and diameter is passed in the cutoff
            // position.
            var valuesConverted = FilterMath.EvaluateResponse(FilterMath.SelectCoefficients(this.shape, this.order, 1), values, this.diameter, aTimes, false);

            // Squaring a complex value squares its magnitude and doubles its phase; for example,
            // 0.5 at -45° becomes 0.25 at -90°.
            return this.shape != ResponseKind.Squared ? valuesConverted : valuesConverted.Select(c => c * c).ToArray();
        }
	}
