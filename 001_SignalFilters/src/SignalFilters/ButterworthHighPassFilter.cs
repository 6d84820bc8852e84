using System;
using System.Numerics;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Implements a high-pass (butterworth) filter function.
    /// </summary>
    public class ButterworthHighPassFilter : IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            CriticalFrequencyKey = "_criticalFrequency",
            OrderKey = "_order",
            TypeIdentifier = "BRASATRA.SignalProc.ButterworthHighPassFilter";

        private IResponseModel filterFunction;
        private double criticalFrequency;
        private int order;

        /// <summary>
        /// Identity of this instance; it is not written by Serialize.
        /// </summary>
        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Constructs a default filter with a critical frequency of 8000 Hz.
        /// </summary>
        public ButterworthHighPassFilter()
        {
            criticalFrequency = 8000.0;
            order = 1;

            UpdateFilterFunction();
        }

        /// <summary>
        /// Calculates the filter transfer function at a given frequency,
        /// expressed as a particular instance of the '<see cref="Complex"/>' class.
        /// </summary>
        /// <param name="frequency">
        /// The frequency to calculate the filter response for, in Hz.
        /// </param>
        public Complex Response( double frequency )
        {
            // At exactly 0 Hz the response is returned as zero without evaluating the model.
            if( frequency == 0.0 )
            {
                // limit case, G(0) = 0
                return new System.Numerics.Complex( 0.0, 0.0 );
            }

            // The model takes an array of frequencies; a one-element array is built per call and
            // its only result is returned.
            return filterFunction.Evaluate( new double[] { frequency } )[0];
        }

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            // A missing critical frequency loads as 8000 Hz and a missing order as 1, matching the
            // constructor. Loaded values skip the setters' range checks.
            store.Read( key + CriticalFrequencyKey, out criticalFrequency, 8000.0 );
            store.Read( key + OrderKey, ref order, 1 );

            // Rebuild after loading so the response reflects the restored parameters.
            UpdateFilterFunction();
        }

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="ButterworthHighPassFilter"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="ButterworthHighPassFilter"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Writes the parameters of the filter to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            store.Write( key + CriticalFrequencyKey, criticalFrequency );
            store.Write( key + OrderKey, order );
        }

        /// <summary>
        /// Gets or sets the critical frequency of the filter, in Hz.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if the input given to the set method is not strictly positive.
        /// </exception>
        public double CriticalFrequency
        {
            get => criticalFrequency;
            set
            {
                // Zero and negative values throw before the field is touched, so the previous
                // model stays in place.
                if( value <= 0.0 )
                {
                    throw new ArgumentOutOfRangeException(
                        "Critical frequency must be positive." );
                }

                criticalFrequency = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Gets or sets the filter's order.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if the input given to the set method is not strictly positive.
        /// </exception> 
        public int Order
        {
            get => order;
            set
            {
                // Only orders of 1 and above are accepted.
                if( value <= 0 )
                {
                    throw new ArgumentOutOfRangeException(
                        "Order must must be positive." );
                }

                order = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Rebuilt whenever the critical frequency or order changes.
        /// </summary>
        private void UpdateFilterFunction() => filterFunction = new FilterFactory().CreateMagnitudeModel(
            ResponseKind.Magnitude, Sequence.First, order, criticalFrequency );

        /// <summary>
        /// TypeIdentifier is the name stored with saved data and mapped back to CreateInstance on
        /// load, so changing it stops earlier saved filters from loading.
        /// </summary>
        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from a default filter and then Deserialize overwrites its parameters.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new ButterworthHighPassFilter() );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
    }
}
