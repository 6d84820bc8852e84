using System;
using System.Collections.Generic;
using System.Linq;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Provides a set of independent frequencies.
    /// </summary>
    public class FrequencySet : IFrequencyList, IReadOnlyCollection<double>, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            FrequenciesKey = "_frequencies",
            TypeIdentifier = "BRASATRA.SignalProc.FrequencySet";

        private double[] frequencies;
        private Spacing spacing;

        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Constructs a frequency set from a collection frequency values that are in strictly ascending order
        /// and have a valid (i.e. non-negative) frequency value.
        /// </summary>
        public FrequencySet( ICollection<double> values )
        {
            // An empty collection passes both checks. ElementAt makes each check walk the
            // collection when it is not a list.
            for( int i = 0; i < values.Count; i++ )
            {
                if( values.ElementAt( i ) < 0.0 )
                {
                    throw new Exception( "Input frequencies must not be negative." );
                }
            }
            for( int i = 1; i < values.Count; i++ )
            {
                // Equal neighbours are rejected as well as descending ones.
                if( values.ElementAt( i ) <= values.ElementAt( i - 1 ) )
                {
                    throw new Exception( "Input frequencies must be in strictly ascending order." );
                }
            }

            // Copied, so later changes to the caller's collection do not affect the set.
            frequencies = values.ToArray();
            UpdateSpacing();
        }

        public int Count => frequencies.Count();

        /// <summary>
        /// Returns the frequency at a specified zero-based index in the set.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName( "Frequency" )]
        public double this[int i] => frequencies[i];

        public Spacing Spacing => spacing;

        public bool Matches( IFrequencyList other )
        {
            // The same instance always matches without comparing values.
            if( other == (IReadOnlyCollection<double>)this )
            {
                return true;
            }

            if( Count != ( (IReadOnlyCollection<double>)other ).Count )
            {
                return false;
            }

            for( int a = 0; a < Count; a++ )
            {
                // Absolute tolerance of 1e-7 Hz per frequency.
                if( Math.Abs( this[a] - other[a] ) > 1.0E-7 )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="FrequencySet"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="FrequencySet"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Reads the frequencies of the set from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            // Stored frequencies skip the constructor's sign and order checks, and null is the
            // fallback when the key is missing.
            store.Read( key + FrequenciesKey, ref frequencies, null );
            // Spacing is derived from the data and not stored, so it is recomputed after every
            // load.
            UpdateSpacing();
        }
        /// <summary>
        /// Writes the frequencies of the set to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            store.Write( key + FrequenciesKey, frequencies );
        }

        public IEnumerator<double> GetEnumerator() => ( (IEnumerable<double>)frequencies ).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        internal double[] GetFrequencies() => frequencies;


        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from a one-element set holding 0 Hz, which Deserialize replaces.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new FrequencySet( new double[1] ) );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );

        private void UpdateSpacing()
        {
            // Linear is tested first; a linear set starts at 0, which IsLogarithmic rejects, so no
            // set can match both.
            if( IsLinear() )
            {
                spacing = Spacing.Linear;
            }
            else if( IsLogarithmic() )
            {
                spacing = Spacing.Logarithmic;
            }
            else
            {
                spacing = Spacing.Stepped;
            }
        }

        /// <remarks>
        /// The set is linear if it starts at 0 and all frequencies are evenly spaced up to the last one.
        /// </remarks>
        private bool IsLinear()
        {
            // An empty set is never linear.
            if( frequencies.Length == 0 )
            {
                return false;
            }
            if( frequencies[0] != 0.0 )
            {
                return false;
            }

            double a = frequencies[frequencies.Length - 1];

            // Expected value at index k is k·last/(n−1); for [0, 100, 200] these are 100 and 200.
            // Index 0 is skipped because its expected value is 0 and would divide by zero.
            for( int temp = 1; temp < frequencies.Length; temp++ )
            {
                double temp2 = temp * a / ( frequencies.Length - 1 );

                // The tolerance is relative to the expected value, 1e-8.
                if( Math.Abs( frequencies[temp] - temp2 ) / temp2 > 1.0E-8 )
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsLogarithmic()
        {
            // At least three points are needed, so a two-point set is reported as Stepped.
            if( frequencies.Length < 3 )
            {
                return false;
            }
            // The logarithm of 0 Hz is undefined, so a set starting at 0 is never logarithmic.
            if( frequencies[0] == 0.0 )
            {
                return false;
            }

            double a = Math.Log( frequencies[0] );
            double b = Math.Log( frequencies[frequencies.Length - 1] );

            for( int temp = 0; temp < frequencies.Length; temp++ )
            {
                // Expected value at index k interpolates the logarithms of the end points. For
                // [10, 100, 1000], index 1 gives exp((ln 10 + ln 1000)/2) = 100.
                double temp2 = Math.Exp( a + temp * ( b - a ) / ( frequencies.Length - 1 ) );

                if( Math.Abs( frequencies[temp] - temp2 ) / temp2 > 1.0E-8 )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
