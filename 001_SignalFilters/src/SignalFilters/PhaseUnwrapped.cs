using System;
using Serialization;

namespace SignalFilters
{
	/// <summary>
	/// A minimal type representing a phase angle in radians that is not wrapped
	/// and is used on frequency transfer functions.
	/// </summary>
	public struct PhaseUnwrapped : IBinaryValue
	{
		private readonly double value;

		#region Construction

		/// <summary>
		/// Constructs a PhaseUnwrapped instance.
		/// </summary>
		/// <param name="phase">The angle in radians.</param>
		public PhaseUnwrapped (double phase)
		{
			// Stored unchanged, so values outside [0, 2*pi> and multiples of a full circle are
			// kept.
			value = phase;
		}

		#endregion

		#region Properties

		public double Radians
		{
			get { return value; }
		}

		#endregion

		public static PhaseUnwrapped operator+ (PhaseUnwrapped p1, PhaseUnwrapped p2)
		{
			return new PhaseUnwrapped (p1.Radians + p2.Radians);
		}

		public static PhaseUnwrapped operator- (PhaseUnwrapped p1, PhaseUnwrapped p2)
		{
			return new PhaseUnwrapped (p1.Radians - p2.Radians);
		}

		/// <summary>
		/// Converting wraps the angle into [0, 2*pi&gt;, so the circle count is lost and converting
		/// back does not restore the original value.
		/// </summary>
		public static implicit operator Phase (PhaseUnwrapped p)
		{
            return new Phase (p.Radians);
		}

		public IBinaryValue FromBytes (byte[] dsdvw)
		{
			// Reads eight bytes from offset zero; the array must be at least that long.
			return new PhaseUnwrapped (BitConverter.ToDouble(dsdvw, 0));
		}

		public string SerializedTypeName ()
		{
			return "BRASATRA.SignalProc.PhaseUnwrapped";
		}

		public byte[] ToBytes ()
		{
			return BitConverter.GetBytes (Radians);
		}
	}
}
