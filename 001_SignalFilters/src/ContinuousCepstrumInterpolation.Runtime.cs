/*
 * Computes complex frequency responses of filter prototypes. FilterMath picks a coefficient row
 * and a frequency scale for the response kind. EvaluateResponse then turns each frequency into
 * theta and returns coefficients[0] divided by the polynomial in j times theta. PrototypeResponse
 * evaluates this once with the frequency axis flipped, while ReciprocalResponse divides the
 * evaluations at plus and minus the scale. Both square the result for the Squared kind.
 */
#region Using Directives

using System;
using System.Linq;
using System.Numerics;

#endregion

#region ReciprocalResponse

internal class ReciprocalResponse : IResponseCalculator
{
    readonly ResponseKind kind;
    readonly Topology topology;
    readonly int order;
    readonly double cutoff;
    readonly double referenceFrequency;

    public ReciprocalResponse(ResponseKind _kind, Topology _topology, int _order, double _referenceFrequency,
        double _cutoff)
    {
        kind = _kind;
        topology = _topology;
        order = _order;
        referenceFrequency = _referenceFrequency;
        cutoff = _cutoff;
    }

    public Complex[] Evaluate(double[] _frequencyArray)
    {
        var scalar = FilterMath.SelectScalar(kind, topology, order);
        var coefficients = FilterMath.SelectCoefficients(kind, order, cutoff);

        // response1 is c0/P(jx) and response2 is c0/P(-jx), with x = scale·f/f0, so their ratio is
        // P(-jx)/P(jx). With real coefficients the numerator is the conjugate of the denominator,
        // giving unit magnitude and only phase. Example: Reference order 1 has the row {1, 1}, and
        // at f = f0 the ratio is (1 - j)/(1 + j) = -j.
        var response1 = FilterMath.EvaluateResponse(coefficients, _frequencyArray, referenceFrequency, scalar, false);
        var response2 = FilterMath.EvaluateResponse(coefficients, _frequencyArray, referenceFrequency, -scalar, false);

        var response = response1.Zip(response2, (_c1, _c2) => _c1 / _c2).ToArray();

        if (kind != ResponseKind.Squared)
            return response;

        // Squaring doubles each phase. For Squared this restores the full order, since its row and
        // scale were built from half the order.
        for (var i = 0; i < response.Length; i++)
            response[i] *= response[i];

        return response;
    }
}

#endregion

#region FilterMath

internal static class FilterMath
{
    internal static double[] SelectCoefficients(ResponseKind _kind, int _order, double _cutoff)
    {
        // The builders are lambdas, so only the row for the requested kind is built, and the table
        // is rebuilt on each call. Squared uses integer division, so order 6 builds a row for 3
        // and odd orders round down.
        var builders = new FallbackDictionary<ResponseKind, Func<double[]>>
        {
            {ResponseKind.Standard, () => BuildRow(_order)},
            {ResponseKind.Inverse, () => BuildBinomialRow(_order)},
            {ResponseKind.Squared, () => BuildRow(_order / 2)},
            {ResponseKind.Reference, () => BuildPolynomial(_order, _cutoff)}
        };

        return builders[_kind]();
    }

    internal static double SelectScalar(ResponseKind _kind, Topology _topology, int _order)
    {
        // Standard and Squared derive the scale from GetCorrFactor, Inverse reads it from
        // LookupTable by topology, and Reference uses 1.0.
        var scalars = new FallbackDictionary<ResponseKind, Func<double>>
        {
            {ResponseKind.Standard, () => GetCorrFactor(_order)},
            {ResponseKind.Inverse, () => LookupTable(_order, _topology)},
            {ResponseKind.Squared, () => GetCorrFactor(_order / 2)},
            {ResponseKind.Reference, () => 1.0}
        };

        return scalars[_kind]();
    }

    internal static Complex[] ComplementaryResponse(double[] _frequencies, double[] _coefficients, double _scale,
        double _referenceFrequency)
    {
        // The same coefficients and scale are evaluated once directly and once with the axis
        // flipped. The loop reuses the lower array to hold 1 - lower - upper.
        var lower = EvaluateResponse(_coefficients, _frequencies, _referenceFrequency, _scale, false);
        var upper = EvaluateResponse(_coefficients, _frequencies, _referenceFrequency, _scale, true);

        for (var i = 0; i < lower.Length; i++)
            lower[i] = 1.0 - lower[i] - upper[i];

        return lower;
    }

    internal static void ApplyOffsetScale(Complex[] _response, double _gain)
    {
        // Maps the response so that H = 1 gives _gain and H = 0 gives 1. For example, _gain = 2
        // with H = 0.5 gives 1.5. The array is changed in place.
        for (var i = 0; i < _response.Length; i++)
            _response[i] = (_gain - 1.0) * _response[i] + 1.0;
    }

    #region Helpers

    static double GetCorrFactor(double _order)
    {
        // With a fixed at 0.5, b is sqrt(2 - 1) = 1, so for n ≥ 1 c2 is 1. The result is then
        // (1/n)^(1/n): 1 for order 1 and about 0.7071 for order 2.
        var a = 0.5;
        var b = Math.Sqrt(1.0 / a - 1.0);

        var c1 = Math.Pow(1.0 / _order, 1.0 / _order);
        var c2 = Math.Pow(1.0 / b, 1.0 / _order);

        return c1/c2;
    }

    internal static double[] BuildRow(int _order)
    {
        // coeffs[0] takes the last recurrence term and coeffs[_order] takes the first, which is 1.
        // Order 2 gives {0.5, 1, 1}.
        var coeffs = new double[_order + 1];

        for (var n = 0; n <= _order; n++)
            coeffs[n] = GetCepstrumCoef(_order, _order - n);

        return coeffs;
    }

    static double GetCepstrumCoef(int _order, int _kIndex)
    {
        // Starting from 1, each step multiplies the previous term by
        // (1/n)^(1/n)·cos((i-1)π/2n)/sin(iπ/2n). For n = 2 the terms are 1, then 0.7071·1/0.7071 =
        // 1, then 1·0.7071·0.7071 = 0.5.
        var corrFactor = Math.Pow(1.0/_order, 1.0/_order);

        var olen = _kIndex + 1;
        var barkarray = new double[olen];

        barkarray[0] = 1.0;

        for (var i = 1; i <= _kIndex; i++)
            barkarray[i] = barkarray[i - 1] * corrFactor * Math.Cos((i - 1) * Math.PI / (2.0 * _order)) /
                        Math.Sin(i * Math.PI / (2.0 * _order));

        return barkarray[_kIndex];
    }

    internal static Complex[] EvaluateResponse(double[] _coefficients, double[] _freq, double _referenceFrequency,
        double _scale, bool _flip)
    {
        var response = new Complex[_freq.Length];
        // An empty row throws here. Dividing coefficients[0] by the polynomial makes the response
        // exactly 1 at theta = 0.
        var a11R = new Complex(_coefficients[0], 0);

        for (var f = 0; f < _freq.Length; f++)
        {
            var theta = _scale;

            // Without the flip, theta is scale·f/f0. With it, theta is -scale·f0/f, so f = 0 makes
            // theta infinite.
            if (_flip == false)
                theta = theta * _freq[f] / _referenceFrequency;
            else
                theta = -theta * 1.0 / (_freq[f] / _referenceFrequency);

            var z = new Complex(0, theta);
            var z1N = new Complex(1, 0);
            response[f] = new Complex(_coefficients[0], 0);

            // Powers of z are built by repeated multiplication and summed. Example: row {1, 1},
            // scale 1 and f = f0 give 1/(1 + j) = 0.5 - 0.5j unflipped and 1/(1 - j) = 0.5 + 0.5j
            // flipped.
            for (var i = 1; i < _coefficients.Length; i++)
            {
                z1N *= z;
                response[f] += _coefficients[i] * z1N;
            }

            response[f] = a11R / response[f];
        }

        return response;
    }

    internal static double LookupTable(int _order, Topology _topology)
    {
        // Scale factors for the Inverse kind, keyed first by topology, then by order 1 to 8. The
        // last block has no key and goes through FallbackDictionary's one-argument Add.
        var table = new FallbackDictionary<Topology, FallbackDictionary<int, double>>
        {
            {
                Topology.SecondKind, new FallbackDictionary<int, double>
                {
                    {1, 1.0},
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
                Topology.ThirdKind, new FallbackDictionary<int, double>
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
                Topology.FourthKind, new FallbackDictionary<int, double>
                {
                    {1, 1.0000000232051},
                    {2, 1.73205084237653},
                    {3, 2.48134247792628},
                    {4, 3.24037034920393},
                    {5, 4.00574980621619},
                    {6, 4.77560085578494},
                    {7, 5.5487473277673},
                    {8, 6.32439553519847}
                }
            },
            new FallbackDictionary<int, double>
            {
                {1, 1.0},
                {2, 1.0},
                {3, 1.0},
                {4, 1.0},
                {5, 1.0},
                {6, 1.0},
                {7, 1.0},
                {8, 1.0}
            }
        };

        return table[_topology][_order];
    }

    static double BinomialCoefficient(int _order, int _index)
    {
        var n = _order;
        var k = _index;

        // Computes (2n-k)!/(2^(n-k)·k!·(n-k)!). For n = 2 this gives 24/8 = 3, 6/2 = 3 and 2/2 =
        // 1, so the row is {3, 3, 1}. For order 8 the largest factorial, 16!, is still exact in a
        // double.
        return Factorial(2 * n - k) / (Math.Pow(2.0, n - k) * Factorial(k) * Factorial(n - k));
    }

    internal static double[] BuildBinomialRow(int _order)
    {
        var coeffs = new double[_order + 1];

        for (var k = 0; k <= _order; k++)
            coeffs[k] = BinomialCoefficient(_order, k);

        return coeffs;
    }

    internal static double[] BuildPolynomial(int _order, double _cutoff)
    {
        double[] coeffs;

        // Order 1 gives {1, 1}. Any other order, including 0 or 3, is overwritten to 2 and gives
        // {1, 1/_cutoff, 1}. So a cutoff of 0.5 yields {1, 2, 1}, and a cutoff of 0 yields an
        // infinite middle term.
        if (_order == 1)
        {
            coeffs = new double[_order + 1];
            coeffs[0] = 1.0;
            coeffs[1] = 1.0;
        }
        else
        {
            _order = 2;
            coeffs = new double[_order + 1];
            coeffs[0] = 1.0;
            coeffs[1] = 1.0 / _cutoff;
            coeffs[2] = 1.0;
        }

        return coeffs;
    }

    internal static double Factorial(int _n)
    {
        // Returns 1 for zero or negative _n, because the loop body never runs.
        var result = 1.0;

        for (var i = 1; i <= _n; i++)
            result *= i;

        return result;
    }

    #endregion
}

#endregion

#region PrototypeResponse

internal class PrototypeResponse : IResponseCalculator
{
    readonly ResponseKind kind;
    readonly Topology topology;
    readonly int order;
    readonly double referenceFrequency;

    public PrototypeResponse(ResponseKind _kind, Topology _topology, int _order, double _referenceFrequency)
    {
        kind = _kind;
        topology = _topology;
        order = _order;
        referenceFrequency = _referenceFrequency;
    }

    public Complex[] Evaluate(double[] _frequencyArray)
    {
        // The cutoff is fixed at 1.0 because only Reference rows use it. The evaluation is always
        // flipped, so the magnitude of theta shrinks as frequency rises.
        var scalar = FilterMath.SelectScalar(kind, topology, order);
        var response = FilterMath.EvaluateResponse(FilterMath.SelectCoefficients(kind, order, 1.0),
            _frequencyArray, referenceFrequency, scalar, true);

        if (kind != ResponseKind.Squared)
            return response;

        // Squaring restores the full order for Squared, except that an odd order loses one to the
        // halving: order 5 gives a degree-4 result.
        for (var i = 0; i < response.Length; i++)
            response[i] *= response[i];

        return response;
    }
}

#endregion
