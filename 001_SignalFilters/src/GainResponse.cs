/*
 * Evaluates a gain curve: a complementary response built from Reference coefficients at the cutoff
 * is passed with the linear equivalent of the cutdown decibels to an offset-scale step, and then
 * returned.
 */
using System;
using System.Numerics;

internal class GainResponse : IResponseCalculator
    {
        private readonly int order;
        private readonly double rolloff;
        private readonly double cutdown;
        private readonly double cutoff;

        public GainResponse(int order, double cutoff, double rolloff, double cutdown)
        {
            this.order = order;
            this.cutoff = cutoff;
            this.rolloff = rolloff;
            this.cutdown = cutdown;
        }


        public Complex[] Evaluate(double[] values)
        {
            double dgain = 1;

            double[] cutoffStops = FilterMath.SelectCoefficients(ResponseKind.Reference, order, rolloff);

            // The gain given to the complementary response is always 1; only cutdown changes the
            // level afterwards.
            Complex[] output = FilterMath.ComplementaryResponse(values, cutoffStops, dgain, cutoff);
            // For example, a cutdown of 10 gives about 3.162, and -10 gives about 0.316.
            double gainFromDB = Math.Pow(10, cutdown / 20);
            FilterMath.ApplyOffsetScale(output, gainFromDB);
            // The returned array is the same one that was just passed to ApplyOffsetScale.
            return output;
        }
    }
