using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SignalCore;
using s4ut;

namespace SignalFilters
{
    /// <summary>
    ///     Provides helper functions for the Buttterworth, Chebyshev I and Bessel filter generation.
    /// </summary>
    internal static class FilterDesign
    {
        /// <summary>
        ///     Returns the requested type of polynomial based on the requested degree.
        /// </summary>
        /// <param name="kind"> Type of the polynom to create. </param>
        /// <param name="order"> The degree of the polynom. </param>
        /// <param name="ripple"> Ripple factor. Only used by the attenuation polynom. </param>
        /// <returns> The requested polynom. </returns>
        internal static double[] GetCoefficientsByKind(ResponseKind kind, int order, double ripple)
        {
            // A new dictionary is built on each call, but only the lambda for the requested kind
            // runs. A kind without an entry throws KeyNotFoundException. GroupDelay halves the
            // order by integer division, so order 5 builds a degree-2 row.
            return new Dictionary<ResponseKind, Func<double[]>>
            {
                {ResponseKind.Magnitude, () => ComputeOrderRow(order)},
                {ResponseKind.Phase, () => ComputeBinomialRow(order)},
                {ResponseKind.GroupDelay, () => ComputeOrderRow(order / 2)},
                {ResponseKind.Attenuation, () => BuildPolynomial(order, ripple)}
            }[kind]();
        }

        /// <summary>
        ///     Returns the average group delay based on the requested filter type, filter variant
        ///     and filter degree.
        /// </summary>
        /// <param name="kind">Type of the filter.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <param name="order">The filter degree.</param>
        /// <returns>The average group delay.</returns>
        internal static double GetKindValue(ResponseKind kind, Sequence sequence, int order)
        {
            // Attenuation always yields 1. Phase goes through the lookup table, which only holds
            // orders 1 to 8, so other orders throw KeyNotFoundException. GroupDelay halves the
            // order by integer division before computing the delay.
            return new Dictionary<ResponseKind, Func<double>>
            {
                {ResponseKind.Magnitude, () => ComputeAverageDelay(order)},
                {ResponseKind.Phase, () => LookupTableValue(order, sequence)},
                {ResponseKind.GroupDelay, () => ComputeAverageDelay(order / 2)},
                {ResponseKind.Attenuation, () => 1}
            }[kind]();
        }

        /// <summary>
        ///     Evaluates the polynom in normal and in inverted polarity and returns one minus both responses.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="polynomial">The polynom coefficients.</param>
        /// <param name="frequencyScale">The value used as the evaluation's frequency scale.</param>
        /// <param name="delay">The value used as the evaluation's delay.</param>
        /// <returns>The combined complex response.</returns>
        internal static Complex[] ComputeDifference(double[] frequencies, double[] polynomial, double frequencyScale, double delay)
        {
            // By position, delay lands in EvaluateTransfer's cutOffFrequency argument and
            // frequencyScale in its delay argument. Both evaluations get the same pair, so the two
            // halves use the same scaling.
            var positiveDelay = EvaluateTransfer(polynomial, frequencies, delay, frequencyScale, false);
            var negativeDelay = EvaluateTransfer(polynomial, frequencies, delay, frequencyScale, true);

            // Both arrays come from the same frequencies, so their lengths match.
            for (var p = 0; p < positiveDelay.Length; p++)
            {
                // Each entry becomes 1 - H(normal) - H(inverted). Example: 0.5-0.5j and 0.5+0.5j
                // give 0.
                positiveDelay[p] = 1 - positiveDelay[p] - negativeDelay[p];
            }

            // The array of the normal-polarity evaluation is reused as the result, with no extra
            // allocation.
            return positiveDelay;
        }

        /// <summary>
        ///     Stretches the response by the factor requested.
        /// </summary>
        /// <param name="coefficients">The coefficients.</param>
        /// <param name="factor">The stretch factor.</param>
        internal static void ApplyBlend(Complex[] coefficients, double factor)
        {
            // The array is changed in place. Entry c becomes (factor-1)*c + 1, so factor 1 turns
            // every entry into 1. Example: factor 2 and c = 0.5 give 1.5.
            for (var i = 0; i < coefficients.Length; i++)
            {
                coefficients[i] = (factor - 1) * coefficients[i] + 1;
            }
        }

        /// <summary>
        ///     Calculates the average group delay factor of the supplied order.
        /// </summary>
        /// <param name="order">The filter order.</param>
        /// <returns>The average group delay factor.</returns>
        private static double ComputeAverageDelay(double order)
        {
            // With num1 = 0.5, num2 = sqrt(1) = 1, so num4 is always 1. The result reduces to
            // (1/order)^(1/order).
            var num1 = 0.5;
            var num2 = Math.Sqrt(1.0 / num1 - 1.0);
            // Example: order 2 gives 0.5^0.5, about 0.7071. Order 0 gives Math.Pow(Infinity,
            // Infinity), which is Infinity. GroupDelay reaches order 0 when order 1 is halved.
            var num3 = Math.Pow(1.0 / order, 1.0 / order);
            var num4 = Math.Pow(1.0 / num2, 1.0 / order);
            return num3 / num4;
        }

        /// <summary>
        ///     Calculates the polynom parameters of a specific Chebyshev I filter order.
        /// </summary>
        /// <param name="order">The filter order.</param>
        /// <returns>The calculated Chebyshev I polynom.</returns>
        // If an attempt is made to create the arrays with less than the necessary amount of elements, an exception is thrown.
        internal static double[] ComputeOrderRow(int order)
        {
            // Order 0 yields the single coefficient 1. A negative order below -1 makes the array
            // allocation throw.
            var parameters = new double[order + 1];
            for (var i = 0; i <= order; i++)
            {
                // The terms are stored in reverse, so entry 0 holds the highest-index term and the
                // last entry holds term 0, which is always 1.
                parameters[i] = ComputeChebyshevTerm(order, order - i);
            }

            return parameters;
        }

        /// <summary>
        ///     Calculates the i-th parameter of a Chebyshev polynom of a particular degree.
        /// </summary>
        private static double ComputeChebyshevTerm(int order, int index)
        {
            // This is the same (1/order)^(1/order) factor as in ComputeAverageDelay.
            var rpl = Math.Pow(1d / order, 1d / order);
            // The recurrence is rebuilt from scratch for every index, so a full row costs
            // O(order^2) steps. Only the last element is returned.
            var parameters = new double[index + 1];
            parameters[0] = 1;
            for (var i = 1; i <= index; i++)
            {
                // Each term is the previous one times rpl*cos((i-1)π/2n)/sin(iπ/2n). Example:
                // order 2, index 1 gives 0.7071*1/0.7071 = 1.
                parameters[i] = parameters[i - 1] * rpl * Math.Cos((i - 1) * Math.PI / 2 / order) / Math.Sin(i * Math.PI / 2 / order);
            }

            return parameters[index];
        }


        /// <summary>
        ///     Returns the complex response of the polynom, evaluated at the supplied frequencies.
        /// </summary>
        /// <param name="polynomial">The polynom parameter vector.</param>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="cutOffFrequency">The filter cutoff frequency.</param>
        /// <param name="delay">The delay parameter.</param>
        /// <param name="invert">if set to <c>true</c>, the inverted frequency is used.</param>
        /// <returns>The resulting complex response.</returns>
        internal static Complex[] EvaluateTransfer(double[] polynomial, double[] frequencies, double cutOffFrequency, double delay, bool invert)
        {
            // Empty frequencies return an empty array. An empty polynomial throws on
            // polynomial[0].
            var coefficients = new Complex[frequencies.Length];
            // The numerator is the constant coefficient, so at tau = 0 the response is exactly 1.
            Complex nominator = new Complex(polynomial[0], 0);
            for (var i = 0; i < frequencies.Length; i++)
            {
                var tmp = delay;
                // Normal polarity uses delay*f/fc. Inverted polarity uses -delay*fc/f, so f = 0
                // divides by zero and gives an infinite tau.
                if (!invert)  // normal polarity
                    tmp = delay * frequencies[i] / cutOffFrequency;
                else
                    tmp = -delay * 1 / (frequencies[i] / cutOffFrequency);
                // tau is purely imaginary. The denominator is the sum of polynomial[j]*tau^j in
                // ascending powers.
                var tau = new Complex(0, tmp);
                Complex factorToPower = new Complex(1, 0);
                coefficients[i] = new Complex(polynomial[0], 0);
                for (var j = 1; j < polynomial.Length; j++)
                {
                    // The running power is multiplied once per step, so tau^j is never recomputed
                    // from scratch.
                    factorToPower *= tau;
                    coefficients[i] += polynomial[j] * factorToPower;
                }

                // Example: polynomial [1,1], delay 1, fc 1, f 1 gives 1/(1+j) = 0.5-0.5j.
                coefficients[i] = nominator / coefficients[i];
            }

            return coefficients;
        }

        #region member calcualtion


        /// <summary>
        ///     Calculates the average group delay parameters based on the filter order and the requested filter variant.
        /// </summary>
        /// <param name="order">The filter degree.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <returns>The average filter delay parameter.</returns>
        internal static double LookupTableValue(int order, Sequence sequence)
        {
            // The table is rebuilt on each call. Only orders 1 to 8 exist, and every Third entry
            // is 1.
            var λ = new Dictionary<Sequence, Dictionary<int, double>>
                {
                    {
                        Sequence.Zeroth, new Dictionary<int, double>
                        {
                            {1, 1},
                            {2, 1.36165412871613},
                            {3, 1.75567236868121},
                            {4, 2.11391767490422},
                            {5, 2.42741070215263},
                            {6, 2.70339506120292},
                            {7, 2.95172214703872},
                            {8, 3.17961723751065}
                        }
                    },
                    {
                        Sequence.First, new Dictionary<int, double>
                        {
                            {1, 1.73205080756888},
                            {2, 1.97694888987955},
                            {3, 2.42454770439973},
                            {4, 2.88602284792378},
                            {5, 3.32415542718002},
                            {6, 3.72655755891719},
                            {7, 4.09207415068004},
                            {8, 4.42556630305568}
                        }
                    },
                    {
                        Sequence.Second, new Dictionary<int, double>
                        {
                            {1, 1.00000000232051},
                            {2, 1.73205084237653},
                            {3, 2.48134247792628},
                            {4, 3.24037034920393},
                            {5, 4.00574980621619},
                            {6, 4.77560085578494},
                            {7, 5.5487473277673},
                            {8, 6.32439553519847}
                        }
                    },
                    {
                        Sequence.Third, new Dictionary<int, double>
                        {
                            {1, 1},
                            {2, 1},
                            {3, 1},
                            {4, 1},
                            {5, 1},
                            {6, 1},
                            {7, 1},
                            {8, 1}
                        }
                    }
                };
            // An order outside 1 to 8 throws KeyNotFoundException.
            return λ[sequence][order];
        }

        /// <summary>		
        /// Calculates binomial coefficients.
        /// </summary>
        /// <param name="degree">The degree of the polynomial.</param>
        /// <param name="index">The running index.</param>
        /// <returns>The binomial coefficients.</returns>
        private static double ComputeBinomialTerm(int degree, int index)
        {
            // After the shifts, n-1 = degree and k-1 = index. The term is (2d-i)! / (2^(d-i) * i!
            // * (d-i)!).
            int n = degree + 1;
            int k = index + 1;
            double GN = Factorial(2 * (n - 1) - (k - 1));
            double GenNenner = Factorial(k - 1) * Factorial(n - 1 - (k - 1));
            double Nenner = Math.Pow(2, (double)((n - 1) - (k - 1)));
            // Example: degree 2 gives 3, 3 and 1 for index 0, 1 and 2.
            return GN / (Nenner * GenNenner);
        }

        /// <summary>
        ///     Computes the binomial coefficient polynomial.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <returns>The coefficients of the polynomial.</returns>
        internal static double[] ComputeBinomialRow(int degree)
        {
            // Coefficients are in ascending powers, as EvaluateTransfer expects. For degree 2 the
            // row is [3,3,1].
            var coefficients = new double[degree + 1];
            for (var i = 0; i <= degree; i++)
            {
                coefficients[i] = ComputeBinomialTerm(degree, i);
            }

            return coefficients;
        }

        /// <summary>
        ///     Computes a first or second order polynomial.
        /// </summary>
        /// <param name="order">The order. Every order other than 1 results in a second order polynomial.</param>
        /// <param name="ripple">The value whose reciprocal forms the middle coefficient.</param>
        /// <returns>The coefficients of the polynomial.</returns>
        internal static double[] BuildPolynomial(int order, double ripple)
        {
            double[] coeffB;
            // Only order 1 gives the first-order row [1,1]. Every other order, including 0 and
            // negative values, gives the second-order row.
            if (order == 1)
            {
                coeffB = new double[order + 1];
                coeffB[0] = 1;
                coeffB[1] = 1;
            }
            else
            {
                order = 2;
                coeffB = new double[order + 1];
                coeffB[0] = 1;
                // A ripple of 0 makes this coefficient Infinity. The response classes pass their
                // cut-off frequency field here.
                coeffB[1] = 1 / ripple;
                coeffB[2] = 1;
            }
            return coeffB;
        }

        /// <summary>
        ///     calculates the numerical value of the faculty of a number.
        /// </summary>
        internal static double Factorial(int value)
        {
            // Zero or negative input returns 1. Inputs above 170 overflow to Infinity in double
            // precision.
            double faculty = 1;
            for (var i = 1; i <= value; i++)
                faculty *= i;
            return faculty;
        }

        #endregion
    }
}
