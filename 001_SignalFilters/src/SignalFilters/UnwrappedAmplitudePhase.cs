/*
 * Holds a non-negative amplitude with an unwrapped phase and multiplies such values in polar form.
 * It converts them to Complex and to the wrapped AmplitudePhase. The binary layout matches
 * AmplitudePhase: amplitude bytes first, then phase bytes. On read the bytes are split at the
 * amplitude byte length, which the static constructor measures once.
 */
using Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SignalFilters
{
    /// <summary>
    /// A amplitude and phase as doubles with phase unwrapping.
    /// </summary>
    public struct UnwrappedAmplitudePhase : Serialization.IBinaryValue
    {
        private static readonly int amplitudeByteCount;

        static UnwrappedAmplitudePhase()
        {
            Amplitude template = new Amplitude();
            amplitudeByteCount = template.ToBytes().Length;
        }

        public UnwrappedAmplitudePhase(Amplitude magnitude, PhaseUnwrapped angle)
        {
            amplitude = magnitude;
            phase = angle;
        }

        private readonly PhaseUnwrapped phase;
        public PhaseUnwrapped Phase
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

        public static UnwrappedAmplitudePhase operator *(UnwrappedAmplitudePhase op1, UnwrappedAmplitudePhase op2)
        {
            Amplitude valLhs = new Amplitude(op1.Amplitude.Value * op2.Amplitude.Value);
            // Magnitudes multiply and phases add in radians, e.g. 3 rad and 4 rad give 7 rad
            // passed to PhaseUnwrapped.
            PhaseUnwrapped valRhs = new PhaseUnwrapped(op1.Phase.Radians + op2.Phase.Radians);
            return new UnwrappedAmplitudePhase(valLhs, valRhs);
        }

        public static implicit operator System.Numerics.Complex(UnwrappedAmplitudePhase p)
        {
            // Cos and sin repeat every 2π, so phases that differ by whole turns give the same
            // complex value, e.g. amplitude 2 at π or 3π both give about -2+0i, and the turn count
            // is lost.
            return new System.Numerics.Complex(p.Amplitude.Value * Math.Cos(p.Phase.Radians), p.Amplitude.Value * Math.Sin(p.Phase.Radians));
        }

        public static implicit operator AmplitudePhase(UnwrappedAmplitudePhase apu)
        {
            // Uses the explicit conversion from PhaseUnwrapped to Phase, and the amplitude carries
            // over unchanged.
            return new AmplitudePhase(apu.Amplitude, (Phase)apu.Phase);
        }

        public Serialization.IBinaryValue FromBytes(byte[] bytes)
        {
            byte[] lhss = new byte[amplitudeByteCount];
            Array.Copy(bytes, lhss, amplitudeByteCount);
            // All remaining bytes go to the phase, so the input must hold at least
            // amplitudeByteCount bytes.
            int rhsoffset = bytes.Length - amplitudeByteCount;
            byte[] rhss = new byte[rhsoffset];
            Array.Copy(bytes, amplitudeByteCount, rhss, 0, rhsoffset);
            Amplitude template = new Amplitude();
            var lhs = (Amplitude)template.FromBytes(lhss);
            PhaseUnwrapped rhs = new PhaseUnwrapped();
            return new UnwrappedAmplitudePhase(lhs, (PhaseUnwrapped)rhs.FromBytes(rhss));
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
