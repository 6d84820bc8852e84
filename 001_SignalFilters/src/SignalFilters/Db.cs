/*
 * Stores a level in decibels and converts between it and linear amplitude with the 20·log10 rule.
 * Multiplying a Db by an amplitude, a double or a complex value scales that value by the linear
 * factor 10^(dB/20). Multiplying two Db values adds their decibels, which equals multiplying their
 * linear factors.
 */
using Serialization;
using System;

namespace SignalFilters
{
    public struct Db : Serialization.IBinaryValue
    {
        private readonly double decibels;

        public Db(Amplitude amplitude, Amplitude reference) { decibels = AmplitudeToDb(amplitude.Value, reference.Value); }

        public Db(Amplitude amplitude) { decibels = AmplitudeToDb(amplitude.Value, 1.0); }

        /// <summary>
        /// Takes decibels directly, unlike the Amplitude overloads, which convert a linear
        /// magnitude.
        /// </summary>
        public Db(double value) { decibels = value; }

        public double Decibels { get { return decibels; } }

        public Amplitude ToAmplitude() { return new Amplitude(DbToAmplitude(Decibels, 1d)); }

        /// <summary>
        /// Converts the dB value to an amplitude.
        /// </summary>
        /// <param name="gain">A gain to apply after conversion.</param>
        /// <returns>Amplitude</returns>
        public Amplitude ToAmplitudeScaledBy(Amplitude gain)
        {
            return new Amplitude(DbToAmplitude(Decibels, gain.Value));
        }

        public static Amplitude operator *(Amplitude op1, Db op2) { return new Amplitude(DbToAmplitude(op2.Decibels, op1.Value)); }

        public static Amplitude operator *(Db op1, Amplitude op2) { return new Amplitude(DbToAmplitude(op1.Decibels, op2.Value)); }

        public static System.Numerics.Complex operator *(Db op1, System.Numerics.Complex op2)
        {
            // Both parts are scaled by the same factor, so the phase is kept, e.g. 20 dB times
            // 1+2i gives 10+20i.
            return new System.Numerics.Complex(DbToAmplitude(op1.Decibels, op2.Real), DbToAmplitude(op1.Decibels, op2.Imaginary));
        }

        public static double operator *(Db op1, double op2) { return DbToAmplitude(op1.Decibels, op2); }

        public static double operator *(double op1, Db op2) { return op2 * op1; }

        public static System.Numerics.Complex operator *(System.Numerics.Complex op1, Db op2) { return op2 * op1; }

        /// <summary>
        /// e.g. 6 dB times 6 dB is 12 dB, a linear factor of about 2 times 2.
        /// </summary>
        public static Db operator *(Db op1, Db op2) { return new Db(op1.Decibels + op2.Decibels); }

        public Serialization.IBinaryValue FromBytes(byte[] bytes) { return new Db(BitConverter.ToDouble(bytes, 0)); }

        public string SerializedTypeName() { return "BRASATRA.SignalProc.Db"; }

        public byte[] ToBytes() { return BitConverter.GetBytes(Decibels); }

        /// <summary>
        /// e.g. 6 dB with gain 1 gives about 1.995, and 0 dB returns the gain itself.
        /// </summary>
        private static double DbToAmplitude(double db, double gain) { return Math.Pow(10.0, db / 20.0) * gain; }

        private static double AmplitudeToDb(double amplitude, double reference)
        {
            if (amplitude <= 0)
            {
                // A zero or negative amplitude maps to double.MinValue rather than a logarithm,
                // and DbToAmplitude turns that level back into 0 because 10 raised to it
                // underflows.
                return double.MinValue;
            }
            // e.g. amplitude 10 with reference 1 gives 20 dB, and amplitude 0.5 gives about -6.02
            // dB.
            return 20 * Math.Log10(amplitude / reference);
        }
    }
}
