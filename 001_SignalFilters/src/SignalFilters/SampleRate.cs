using System;
using Serialization;

namespace SignalFilters
{
	/// <summary>
	/// A class to wrap the concept of sample rate.
	/// </summary>
	public struct SampleRate : IBinaryValue
	{
        private readonly double value;

        /// <summary>
        /// Initializes a new instance of the <see cref="SampleRate"/> struct.
        /// </summary>
        /// <exception cref="System.Exception">Thrown when the value is not positive.</exception>
		public SampleRate (double value)
		{
			// Zero is rejected as well, so Period never divides by zero.
			if (value <= 0) {
				throw new Exception ("Invalid frequency: " + value);
			}
            this.value = value;
		}

        /// <summary>
        /// Gets the frequency in Hz.
        /// </summary>
        /// <value>The frequency.</value>
        public double Hertz
		{
			get { return this.value; }
		}

        /// <summary>
        /// Gets the sample period.
        /// </summary>
        public double Period
        {
            get { return 1.0 / Hertz; }
        }

        /// <summary>
        /// Gets the sample rate value representing 44056 Hz.
        /// </summary>
        public static SampleRate Rate44056
        {
            get { return new SampleRate(44056); }
        }

        /// <summary>
        /// Gets the sample rate value representing 44100 Hz.
        /// </summary>
        public static SampleRate Rate44100
        {
            get { return new SampleRate(44100); }
        }

        /// <summary>
        /// Gets the sample rate value representing 48000 Hz.
        /// </summary>
        public static SampleRate Rate48000
        {
            get { return new SampleRate(48000); }
        }

        /// <summary>
        /// Gets the sample rate value representing 96000 Hz.
        /// </summary>
        public static SampleRate Rate96000
        {
            get { return new SampleRate(96000); }
        }

        /// <summary>
        /// Gets the sample rate value representing 192000 Hz.
        /// </summary>
        public static SampleRate Rate192000
        {
            get { return new SampleRate(192000); }
        }

        public IBinaryValue FromBytes(byte[] dsdvw)
		{
			// Goes through the checking constructor, so stored bytes for a non-positive rate throw
			// on reading.
			return new SampleRate (BitConverter.ToDouble(dsdvw, 0));
		}

		public string SerializedTypeName ()
		{
			return "BRASATRA.SignalProc.SampleRate";
		}

		public byte[] ToBytes ()
		{
			return BitConverter.GetBytes (Hertz);
		}

		/// <summary>
		/// Returns the relative difference between two sample rates.
		/// </summary>
		/// <param name="lhs">Left operand</param>
		/// <param name="rhs">Right operand</param>
		public static double RelativeDifference(SampleRate lhs, SampleRate rhs)
		{
			double greater;
			double less;

			if (lhs.Hertz > rhs.Hertz)
			{
				greater = lhs.Hertz;
                less = rhs.Hertz;
			}
			else
			{
                greater = rhs.Hertz;
                less = lhs.Hertz;
			}

			// Divides by the larger rate, so the result lies in [0, 1> and is symmetric in its
			// operands; 48000 against 44100 gives 3900/48000 = 0.08125.
			return (greater - less)/greater;
		}
	}
}
