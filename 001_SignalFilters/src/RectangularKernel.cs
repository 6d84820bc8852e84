/*
 * Builds a normalized box kernel for smoothing across neighboring frequency bins, centered on
 * index 0. The constructor computes a radius from the width and fills 2·radius+1 equal weights.
 * When the width is not an odd integer, it reduces the outer two to the fractional part of the
 * half-width, then scales everything to sum to 1. The indexer maps signed bin offsets onto the
 * stored array.
 */
using System;


/// <summary>
/// Rectangular filter kernel for smoothing a spectrum.
/// </summary>
public class RectangularKernel : IRangeInfo
{
    /// <summary>
    /// Initializes a new instance of the RectangularKernel class with the specified filter width (bandwidth in number of frequency bins).
    /// </summary>
    /// <param name="filterWidthBins">
    /// Filter width in number of frequency bins. Must be equal or greater than one.
    /// </param>
    public RectangularKernel(double filterWidthBins)
    {
        InitializeFilter(filterWidthBins);
    }


    /// <summary>
    /// Gets the filter coefficient for the frequency bin index i, where i = 0
    /// corresponds to the filter coefficient for the current frequency.
    /// </summary>
    /// <param name="i">Index of the frequency bin.</param>
    /// <returns>The filter coefficient at index i.</returns>
    public double this[int i] {
        get {
            if (i < MinIndex || i > MaxIndex) {
                throw new ArgumentOutOfRangeException();
            }
            // Offset by the radius: with radius 2, index -2 reads element 0 and index 2 reads
            // element 4.
            return _filterCoeffs[i + _filterRadius];
        }
    }


    /// <summary>
    /// Gets the minimal valid frequency bin index.
    /// </summary>
    public int MinIndex {
        get {
            return -_filterRadius;
        }
    }


    /// <summary>
    /// Gets the maximal valid frequency bin index.
    /// </summary>
    public int MaxIndex {
        get {
            return _filterCoeffs.Length - _filterRadius - 1;
        }
    }


    /// <summary>
    /// Initializes the filter coefficients based on the given filter width in bins.
    /// </summary>
    /// <param name="filterWidthBins">Filter width (bandwidth) in number of frequency bins.</param>
    private void InitializeFilter(double filterWidthBins)
    {
        if (filterWidthBins < 1.0) {
            throw new ArgumentException("Rectangular kernel width must not be smaller than 1.");
        }

        // E.g. width 4: radius ceil(1.5) = 2 and five coefficients; width 3: radius 1 and three;
        // width 1: radius 0 and a single coefficient.
        _filterRadius = (int) Math.Ceiling(0.5 * filterWidthBins - 0.5);
        int numCoeff = 2 * _filterRadius + 1;
        _filterCoeffs = new double[numCoeff];
        for (int i = 0; i < numCoeff; i++) {
            _filterCoeffs[i] = 1.0;
        }

        //
        // Sharp wings
        //  If the filter width is not an odd integer, the outermost coefficients
        //  carry only the fractional part of the weight.
        //
        double fracCoeff = 0.5 * filterWidthBins - 0.5 - Math.Floor(0.5 * filterWidthBins - 0.5);
        // For width 4 the fraction is 0.5, giving 0.5, 1, 1, 1, 0.5 before normalizing; for odd
        // integer widths it is 0 and all weights stay 1.
        if (fracCoeff > 0.0) {
            _filterCoeffs[0] = fracCoeff;
            _filterCoeffs[numCoeff - 1] = fracCoeff;
        }

        // Normalize filter coefficients to sum = 1
        Normalize();
    }


    /// <summary>
    /// Normalizes the filter coefficients to have a unit sum.
    /// </summary>
    private void Normalize()
    {
        double sum = 0.0;
        for (int i = 0; i < _filterCoeffs.Length; i++) {
            sum += _filterCoeffs[i];
        }
        for (int i = 0; i < _filterCoeffs.Length; i++) {
            // Width 4 sums to 4, so the kernel becomes 0.125, 0.25, 0.25, 0.25, 0.125.
            _filterCoeffs[i] /= sum;
        }
    }


    private double[] _filterCoeffs;
    private int _filterRadius;
}
