using System;
using Serialization;

namespace SignalFilters
{
	/// <summary>
	/// A data type to handle phase angle in [0, 2*pi>.
	/// </summary>
	public struct Phase : IBinaryValue
	{
		private readonly double value;

		#region Construction

		/// <summary>
		/// Constructs a Phase instance.
		/// </summary>
		/// <param name="phase">The angle in radians.</param>
		public Phase (double phase)
		{
			// The remainder keeps the sign of the input, so negative angles are shifted up by one
			// circle; -pi/2 becomes 3*pi/2.
			value = wrapToTwoByPi (phase);
		}

		#endregion

		#region Properties

        public double Radians
        {
            get { return value; }
        }

		#endregion

		/// <summary>
		/// Unwraps this phase relative to a preceding phase. The difference to the other phase is
		/// brought into [-pi, pi]; whenever this needs a jump of a full circle, the circle count
		/// is adjusted accordingly.
		/// </summary>
		/// <param name="otherPhase">The preceding phase.</param>
		/// <param name="phaseCircleCount">The running count of full phase circles. This is a reference parameter.</param>
		/// <param name="milestone">The threshold for the absolute difference between the two phases.</param>
		/// <param name="aboveMilestone">if set to <c>true</c>, the difference exceeds the milestone.</param>
		/// <returns>
		/// This phase plus the circle count times 2*pi.
		/// </returns>
		public PhaseUnwrapped Unwrap (Phase otherPhase, ref double phaseCircleCount, double milestone, out bool aboveMilestone)
		{
			// Both phases are wrapped to [0, 2*pi>, so the raw difference lies in <-2*pi, 2*pi>
			// and one circle of correction is always enough.
			double diff = (Radians - otherPhase.Radians);
			if (diff > Math.PI) {
				// A forward jump above pi is read as a wrap from near 2*pi down to near 0, so one
				// circle is taken off the running count.
				phaseCircleCount--; 
				diff -= Math.PI * 2.0;
			} else if (diff < -Math.PI) {
				phaseCircleCount++; 
				diff += Math.PI * 2.0; 
			}

			// Out
			aboveMilestone = Math.Abs (diff) > milestone;
			// The count accumulates across calls, so it must start at zero for the first element
			// of a series and be passed unchanged between neighbours.
			return new PhaseUnwrapped (Radians + phaseCircleCount * Math.PI * 2.0);
		}
			
		public IBinaryValue FromBytes (byte[] dsdvw)
		{
			// Reads eight bytes from offset zero in the platform's byte order, matching ToBytes;
			// the value is wrapped again on construction.
			return new Phase (BitConverter.ToDouble(dsdvw, 0));
		}

		public string SerializedTypeName ()
		{
			return "BRASATRA.SignalProc.Phase";
		}

		public byte[] ToBytes ()
		{
			return BitConverter.GetBytes (Radians);
		}

		#region Private methods

		private static double wrapToTwoByPi(double phase)
		{
			phase %= (Math.PI * 2.0);
			if (phase < 0) {
				phase += (Math.PI * 2.0);
			}
			return phase;
		}

		#endregion
	}
}
