/*
 * Wraps a non-negative magnitude held as a double and gives it arithmetic and binary
 * serialization. The +, * and / operators build their results through the constructor, so those
 * results are clamped too, and the default struct value is 0.
 */
using Serialization;
using System;

namespace SignalFilters
{
    /// <summary>
    /// An amplitude (magnitude), and nothing else.
    /// </summary>
    public struct Amplitude : Serialization.IBinaryValue
    {
        private readonly double value;

        public Amplitude(double amplitude)
        {
            // Negative input is clamped, e.g. new Amplitude(-3).Value is 0, while 2 / 4 through
            // the operator gives 0.5.
            value = Math.Max(amplitude, 0);
        }

        /// <summary>
        /// The amplitude (magnitude), >= 0 always.
        /// </summary>
        public double Value
        {
            get
            {
                return value;
            }
        }

        public static Amplitude operator +(Amplitude a1, Amplitude a2)
        {
            return new Amplitude(a1.Value + a2.Value);
        }

        public static Amplitude operator *(Amplitude a1, Amplitude a2)
        {
            return new Amplitude(a1.Value * a2.Value);
        }

        public static Amplitude operator /(Amplitude a1, Amplitude a2)
        {
            return new Amplitude(a1.Value / a2.Value);
        }

        public Serialization.IBinaryValue FromBytes(byte[] bytes)
        {
            // Reads the 8 bytes at offset 0, the layout ToBytes writes, and ignores the receiver's
            // own value, so any instance can serve as a factory.
            return new Amplitude(BitConverter.ToDouble(bytes, 0));
        }

        public string SerializedTypeName()
        {
            return "BRASATRA.SignalProc.Amplitude";
        }

        public byte[] ToBytes()
        {
            return BitConverter.GetBytes(Value);
        }
    }
}
