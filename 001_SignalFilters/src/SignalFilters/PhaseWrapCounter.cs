using System;
using System.Linq;

namespace SignalFilters
{
    /// <summary>
    /// Unwraps phases and counts large phase jumps.
    /// </summary>
    internal class PhaseWrapCounter
    {
        /// <summary>
        /// Unwraps the phases of the left values into the right array and returns the ratio of
        /// phase jumps above the threshold, scaled by ten and limited to 1.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="ratio">The ratio of large phase jumps.</param>
		public static void ComputeWrapRatio(AmplitudePhase[] left, UnwrappedAmplitudePhase[] right, out double ratio)
        {
            double difference = 0;
            bool above = false;
            int count = 0;

            // The first phase is unwrapped against zero and counts like every later jump.
            right[0] = new UnwrappedAmplitudePhase(left[0].Amplitude, left[0].Phase.Unwrap(
                new Phase(0),
				ref difference,
                phaseToHalfCuttoffThreshold,
                out above));
            
            if (above)
				count++;

            for (int i = 1; i < left.Count(); ++i)
            {
                right[i] = new UnwrappedAmplitudePhase(left[i].Amplitude, left[i].Phase.Unwrap(
                    left[i - 1].Phase,
					ref difference,
					phaseToHalfCuttoffThreshold,
                    out above));
            
                if (above)
                    count++;
            }
            
            // Scaled by ten, so one large jump in ten values or more already reaches the cap of 1;
            // an empty array throws at index 0 before this point.
            ratio = count*10.0 / left.Count();
           
            ratio = System.Math.Min(1.0, ratio);
        }

        /// <summary>
        /// 0.9 * pi radians.
        /// </summary>
        private static double phaseToHalfCuttoffThreshold = Math.PI*0.9; // = 162 degrees
    }
}
