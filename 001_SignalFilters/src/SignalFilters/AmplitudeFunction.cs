/*
 * Holds one non-negative amplitude per frequency of a frequency list and uses it to scale the
 * other transfer-function kinds. Each binary operator first has CheckFrequencies confirm that both
 * operands' lists match. It then builds a new result on one of the lists and fills it index by
 * index, so neither operand is changed. Scaling a complex value multiplies its magnitude and
 * leaves its phase, and the polar results keep the other operand's phase as it is. Multiplications
 * with the operands reversed delegate to the other order.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SignalFilters
{
    public class AmplitudeFunction
    {
        /// <summary>
        /// Parallel to the frequency list: values[i] belongs to frequency i, and the array length
        /// is fixed at construction.
        /// </summary>
        private readonly Amplitude[] values;
        private readonly IFrequencyList frequencyList;

        public AmplitudeFunction([NotNull] IFrequencyList frequencies)
        {
            // Stores the given list by reference, and every amplitude starts at the default value
            // 0.
            frequencyList = frequencies;
            values = new Amplitude[frequencies.Count];
        }

        public AmplitudeFunction([NotNull] IFrequencyList frequencies, [NotNull] IEnumerable<Amplitude> amplitudes)
        {
            // Count() walks the sequence once and ToArray walks it again, so the sequence must
            // yield the same items on both passes.
            if (frequencies.Count != amplitudes.Count())
            {
                throw new ArgumentException("Number of frequencies and number of values must match.");
            }

            frequencyList = frequencies;
            values = amplitudes.ToArray();
        }

        public IFrequencyList Frequencies
        {
            get
            {
                return frequencyList;
            }
        }

        /// <summary>
        /// The amplitude at the ith frequency.
        /// </summary>
        /// <param name="i">The index for which to set/query the value.</param>
        public Amplitude this[int i]
        {
            get
            {
                return values[i];
            }
            set
            {
                values[i] = value;
            }
        }

        public int Count
        {
            get
            {
                return Frequencies.Count;
            }
        }

        #region Operators

        public static TransferFunction operator *(AmplitudeFunction func1, TransferFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            // The TransferFunction copy constructor copies func2's values into a new array, so the
            // in-place scaling below leaves func2 unchanged.
            TransferFunction result = new TransferFunction(func2);
            for (int i = 0; i < result.Count; i++)
            {
                // Casting the real amplitude to Complex gives a factor with zero phase, e.g.
                // amplitude 2 times 1+1i gives 2+2i.
                result[i] *= (System.Numerics.Complex)func1[i].Value;
            }
            return result;
        }

        public static TransferFunction operator *(TransferFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            // The called operator repeats this check, and the product is the same in either order.
            return func2 * func1;
        }

        public static TransferFunction operator /(TransferFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            TransferFunction result = new TransferFunction(func1);
            for (int i = 0; i < result.Count; i++)
            {
                // Dividing by a real factor shrinks only the magnitude, e.g. 2+2i divided by
                // amplitude 2 gives 1+1i.
                result[i] /= (System.Numerics.Complex)func2[i].Value;
            }
            return result;
        }

        public static MagPhaseTransferFunction operator *(AmplitudeFunction func1, MagPhaseTransferFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            MagPhaseTransferFunction result = new MagPhaseTransferFunction(func2.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                // Amplitude * Amplitude multiplies the magnitudes and the phase is copied, e.g. 3
                // times (2, 0.5 rad) gives (6, 0.5 rad).
                result[i] = new AmplitudePhase(func1[i]*func2[i].Amplitude, func2[i].Phase);
            }
            return result;
        }

        public static MagPhaseTransferFunction operator *(MagPhaseTransferFunction func1, AmplitudeFunction func2)
        {
            return func2 * func1;
        }

        public static MagPhaseTransferFunction operator /(MagPhaseTransferFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            // Built on func2's list, which Matches has just accepted as equal to func1's.
            MagPhaseTransferFunction result = new MagPhaseTransferFunction(func2.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                // Division goes through the Amplitude constructor, so the quotient stays
                // non-negative, e.g. (6, 0.5 rad) / 3 gives (2, 0.5 rad).
                result[i] = new AmplitudePhase(func1[i].Amplitude / func2[i], func1[i].Phase);
            }
            return result;
        }

        public static UnwrappedMagPhaseTransferFunction operator *(AmplitudeFunction func1, UnwrappedMagPhaseTransferFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction(func2.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                // As in the wrapped case, the unwrapped phase is carried over as it is, so its
                // accumulated turns are kept.
                result[i] = new UnwrappedAmplitudePhase(func1[i] * func2[i].Amplitude, func2[i].Phase);
            }
            return result;
        }

        public static UnwrappedMagPhaseTransferFunction operator *(UnwrappedMagPhaseTransferFunction func1, AmplitudeFunction func2)
        {
            return func2 * func1;
        }

        public static UnwrappedMagPhaseTransferFunction operator /(UnwrappedMagPhaseTransferFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction(func2.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = new UnwrappedAmplitudePhase(func1[i].Amplitude / func2[i], func1[i].Phase);
            }
            return result;
        }

        public static AmplitudeFunction operator *(AmplitudeFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            AmplitudeFunction result = new AmplitudeFunction(func2.Frequencies);
            for(int i=0;i<result.Count;i++)
            {
                // Plain elementwise product, e.g. 2 and 3 at one index give 6.
                result[i] = func1[i] * func2[i];
            }
            return result;
        }

        public static AmplitudeFunction operator /(AmplitudeFunction func1, AmplitudeFunction func2)
        {
            CheckFrequencies(func1.Frequencies, func2.Frequencies);
            AmplitudeFunction result = new AmplitudeFunction(func2.Frequencies);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = func1[i] / func2[i];
            }
            return result;
        }

        private static void CheckFrequencies(IFrequencyList first, IFrequencyList second)
        {
            // Matches decides whether the two lists are equal, and on a mismatch an
            // ArgumentException is thrown before any result is built.
            if (!first.Matches(second))
            {
                throw new ArgumentException("Frequency sets of the two functions to be multiplied or divided must be equal.");
            }
        }

        #endregion
    }
}
