/*
 * Piecewise linear interpolation of y over ascending x, found by binary search. Outside the range
 * of x the first or last y is held.
 */
#region Using Directives

using System;

#endregion

#region QuickInterp

internal class QuickInterp
{
    readonly double[] x;
    readonly double[] y;

    public QuickInterp(double[] _x, double[] _y)
    {
        if (_x.Length != _y.Length || _x.Length == 0)
            throw new ArgumentException("QuickInterp needs as many y as x values, at least one.");

        x = _x;
        y = _y;
    }

    public double GetValue(double _x)
    {
        if (_x <= x[0])
            return y[0];
        if (_x >= x[x.Length - 1])
            return y[y.Length - 1];

        var upper = Array.BinarySearch(x, _x);
        if (upper >= 0)
            return y[upper];

        upper = ~upper;
        var lower = upper - 1;
        var t = (_x - x[lower]) / (x[upper] - x[lower]);
        return y[lower] + t * (y[upper] - y[lower]);
    }
}

#endregion
