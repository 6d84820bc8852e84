/*
 * Turns a response into a complex spectrum, multiplying each real-imaginary sample by a unit phase
 * term for the response's delay.
 */
using System;
using System.Numerics;

public class SpectrumBuilder : ITransformer
{
    public ConvertedFilter Transform( Response response )
    {
        Filter filter;
        double[] real, imaginary;
        double delay;
        ((Accumulator)response).xjzw( out filter, out real, out imaginary, out delay );
        FrequencyAxis axis = CreateAxis( filter );
        ComplexSeries series = new ComplexSeries( axis );
        for( int i = 0; i < series.snlw; i++ )
        {
            // The phase angle is -2π·f·delay, with f the axis value at i; for example, f = 250 and
            // delay = 0.001 give -π/2.
            Complex phase = Complex.FromPolarCoordinates( 1d, -axis.get_vhes( i ) * delay * 2d * Math.PI );
            series.set_snlx( i, new Complex( real[i], imaginary[i] ) * phase );
        }
        return series;
    }

    private FrequencyAxis CreateAxis( Filter filter )
    {
        double[] frequencies = filter.bahz();
        // An empty frequency array throws here, and only the end points and the count are kept.
        return new LinearAxis( frequencies[0], frequencies[frequencies.Length - 1], frequencies.Length );
    }
}
