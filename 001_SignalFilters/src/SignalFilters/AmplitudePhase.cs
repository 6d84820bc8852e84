/*
 * Holds one polar value, a non-negative amplitude with a phase, and converts it to and from
 * System.Numerics.Complex. Multiplication works in polar form, while addition goes through
 * rectangular complex form and back. Serialization writes the amplitude bytes followed by the
 * phase bytes. FromBytes splits its input at the amplitude's byte length, which the static
 * constructor measures once.
 */
using Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SignalFilters
{
    /// <summary>
    /// An amplitude and phase, as doubles.
    /// </summary>
    public struct AmplitudePhase : Serialization.IBinaryValue
    {
        /// <summary>
        /// Byte length of a serialized Amplitude, used as the split point in FromBytes.
        /// </summary>
        private static readonly int amplitudeByteCount;

        static AmplitudePhase()
        {
            Amplitude template = new Amplitude();
            // A default Amplitude serializes a single double, so this comes to 8.
            amplitudeByteCount = template.ToBytes().Length;
        }

        public AmplitudePhase(Amplitude magnitude, Phase angle)
        {
            amplitude = magnitude;
            phase = angle;
        }

        private readonly Phase phase;
        public Phase Phase
        {
            get
            {
                return phase;
            }
        }

        private readonly Amplitude amplitude;
        public Amplitude Amplitude
        {
            get
            {
                return amplitude;
            }
        }

        public static AmplitudePhase operator *(AmplitudePhase op1, AmplitudePhase op2)
        {
            Amplitude valLhs = new Amplitude(op1.Amplitude.Value * op2.Amplitude.Value);
            // Magnitudes multiply and phases add, e.g. (2, 0.5 rad) times (3, 1 rad) gives
            // amplitude 6, with 1.5 rad passed to Phase.
            Phase valRhs = new Phase(op1.Phase.Radians + op2.Phase.Radians);
            return new AmplitudePhase(valLhs, valRhs);
        }

        public static AmplitudePhase operator +(AmplitudePhase op1, AmplitudePhase op2)
        {
            System.Numerics.Complex temp1 = (System.Numerics.Complex)op1;
            System.Numerics.Complex temp2 = (System.Numerics.Complex)op2;
            // Adds in rectangular form, e.g. (1, 0 rad) + (1, π/2 rad) is 1+1i, which converts
            // back to amplitude √2 and phase π/4.
            return (AmplitudePhase)(temp1 + temp2);
        }

        public static implicit operator System.Numerics.Complex(AmplitudePhase p)
        {
            return new System.Numerics.Complex(p.Amplitude.Value * Math.Cos(p.Phase.Radians), p.Amplitude.Value * Math.Sin(p.Phase.Radians));
        }

        public static implicit operator AmplitudePhase(System.Numerics.Complex c)
        {
            // Complex.Phase lies between -π and π, so a value converted back from Complex carries
            // a phase in that range.
            return new AmplitudePhase(new Amplitude(c.Magnitude), new Phase(c.Phase));
        }

        public static AmplitudePhase[] ConvertArray(UnwrappedAmplitudePhase[] values)
        {
            AmplitudePhase[] result = new AmplitudePhase[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Each element goes through UnwrappedAmplitudePhase's implicit conversion into a
                // new array of the same length.
                result[i] = values[i];
            }
            return result;
        }

        public Serialization.IBinaryValue FromBytes(byte[] bytes)
        {
            byte[] lhss = new byte[amplitudeByteCount];
            Array.Copy(bytes, lhss, amplitudeByteCount);
            // All bytes after the amplitude go to Phase, so the input must hold at least
            // amplitudeByteCount bytes or Array.Copy throws.
            int rhsoffset = bytes.Length - amplitudeByteCount;
            byte[] rhss = new byte[rhsoffset];
            Array.Copy(bytes, amplitudeByteCount, rhss, 0, rhsoffset);
            Amplitude template = new Amplitude();
            var lhs = (Amplitude)template.FromBytes(lhss);
            Phase rhs = new Phase();
            return new AmplitudePhase(lhs, (Phase)rhs.FromBytes(rhss));
        }

        public string SerializedTypeName()
        {
            return "BRASATRA.SignalProc.AmplitudePhase";
        }

        public byte[] ToBytes()
        {
            byte[] lhsbytes = Amplitude.ToBytes();
            byte[] rhsbytes = Phase.ToBytes();
            var resultbytes = new List<byte>();
            resultbytes.AddRange(lhsbytes.ToList());
            resultbytes.AddRange(rhsbytes.ToList());
            return resultbytes.ToArray();
        }
    }
}
