using System;

namespace SignalFilters
{
    /// <summary>
    /// Implements a moving-average convolution kernel.
    /// </summary>
    public class RectangularKernel : IDataGrid
    {
        private double[] values;
        private int offset;

        /// <summary>
        /// Constructs a rectangular convolution kernel with a particular width, in samples.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if the rectangular kernel width is smaller than 1.</exception>
        public RectangularKernel( double width )
        {
            Build( width );
        }

        /// <summary>
        /// Returns the i-th value of the kernel.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the offset is outside of the permissible range.</exception>
        [System.Runtime.CompilerServices.IndexerName( "Value" )]
        public double this[int i]
        {
            get
            {
                // Valid indices run from −offset (Count) to +offset (Capacity), centred on zero.
                if( i < Count || i > Capacity )
                {
                    throw new ArgumentOutOfRangeException();
                }
                // Shifts the centred index onto the zero-based array.
                return values[i + offset];
            }
        }

        /// <summary>
        /// Returns −offset, the lowest valid index.
        /// </summary>
        public int Count => -offset;
        /// <summary>
        /// Equals offset, since the array holds 2·offset+1 values.
        /// </summary>
        public int Capacity => values.Length - offset - 1;

        private void Build( double width )
        {
            // Widths below one sample are rejected before any state is changed.
            if( width < 1.0 )
            {
                throw new ArgumentException(
                    "Rectangular kernel width must not be smaller than 1." );
            }

            // Half-width rounded up. For width 4: offset = ceil(1.5) = 2, giving 5 taps.
            offset = (int)System.Math.Ceiling( 0.5 * width - 0.5 );
            int temp = 2 * offset + 1;
            values = new double[temp];
            for( int i = 0; i < temp; i++ )
            {
                values[i] = 1.0;
            }

            double temp2;
            // Fractional part of the half-width, used to weight the two outer taps. For width 4 it
            // is 0.5, so the taps are [0.5, 1, 1, 1, 0.5]; for an odd whole width it is 0 and
            // every tap stays 1.
            temp2 = 0.5 * width - 0.5 -
                System.Math.Floor( 0.5 * width - 0.5 );
            if( temp2 > 0.0 )
            {
                values[0] = temp2;
                values[temp - 1] = temp2;
            }

            // Scale so the taps sum to 1. Width 4 gives [0.125, 0.25, 0.25, 0.25, 0.125].
            Normalize();
        }
        private void Normalize()
        {
            double a = 0.0;
            for( int i = 0; i < values.Length; i++ )
            {
                a += values[i];
            }

            for( int i = 0; i < values.Length; i++ )
            {
                values[i] /= a;
            }
        }
    }
}
