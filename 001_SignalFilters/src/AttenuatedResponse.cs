/*
 * Evaluates an attenuation curve from a complementary Reference response at the cutoff. A negative
 * cutdown takes a reciprocal path that maps each value through 1/((k-1)H+1). A zero or positive
 * cutdown uses the same offset-scale step as the gain curve.
 */
using System;
using System.Numerics;

internal class AttenuatedResponse : IResponseCalculator
	{
		private readonly int order;
		private readonly double rolloff;
		private readonly double cutoff;
		private readonly double cutdown;

		public AttenuatedResponse(int order, double cutoff, double rolloff, double cutdown)
        {
			this.order = order;
			this.cutdown = cutdown;
			this.rolloff = rolloff;
			this.cutoff = cutoff;
        }


        public Complex[] Evaluate(double[] values)
		{
            double dgain = 1;

            double[] cutoffStops = FilterMath.SelectCoefficients(ResponseKind.Reference, order, rolloff);

            Complex[] output = FilterMath.ComplementaryResponse(values, cutoffStops, dgain, cutoff);
            // Zero cutdown takes the else branch, where the factor is 10^0 = 1.
            if(cutdown < 0)
            {
                // Negating cutdown makes the factor greater than 1; for example, -6 dB gives about
                // 1.995.
                double cutDownFormula = Math.Pow(10, -cutdown / 20);
                for (int i = 0; i < output.Length; i++)
                {
                    // Each value H becomes 1/((k-1)H+1); with k = 1.995 and H = 1 this gives about
                    // 0.501, while H = 0 stays at 1.
                    output[i] = 1 / ((cutDownFormula-1)*output[i] + 1);
                }
            }
            else
            {
                double cutDownFormula = Math.Pow(10, cutdown / 20);
                FilterMath.ApplyOffsetScale(output, cutDownFormula);
            }
            return output;
        }
	}
