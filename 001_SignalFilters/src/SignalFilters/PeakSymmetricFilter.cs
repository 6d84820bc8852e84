using System;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Implements a symmetric peaking filter function.
    /// </summary>
    public class PeakSymmetricFilter : IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            CenterFrequencyKey = "_centerFrequency",
            QualityFactorKey = "_qualityFactor",
            GainKey = "_gain",
            TypeIdentifier = "BRASATRA.SignalProc.PeakSymFilter";

        private IResponseModel filterFunction;
        private double centerFrequency;
        private double qualityFactor;
        private Db gain;

        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Constructs a default filter with a center frequency of 1000 Hz and a Q of 1.
        /// </summary>
        public PeakSymmetricFilter()
        {
            centerFrequency = 1000.0;
            qualityFactor = 1.0;
            gain = new Db( 0.0 );

            // Build the model now so Response works on a fresh instance.
            UpdateFilterFunction();
        }

        /// <summary>
        /// Calculates the filter transfer function at a given frequency,
        /// expressed as a particular instance of the '<see cref="System.Numerics.Complex"/>' class.
        /// </summary>
        /// <param name="frequency">
        /// The frequency to calculate the filter response for, in Hz.
        /// </param>
        public System.Numerics.Complex Response( double frequency ) => filterFunction.Evaluate( new double[] { frequency } )[0];

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="PeakSymmetricFilter"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="PeakSymmetricFilter"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            // Missing keys load as 1000 Hz and Q = 1, and a missing gain loads as the same 0 dB
            // used by the constructor. Loaded values skip the setters' checks.
            store.Read( key + CenterFrequencyKey, out centerFrequency, 1000.0 );
            store.Read( key + QualityFactorKey, out qualityFactor, 1.0 );
            store.ReadObject( key + GainKey, out gain, new Db( 0.0 ) );

            // Rebuild after loading so the response reflects the restored parameters.
            UpdateFilterFunction();
        }
        /// <summary>
        /// Writes the parameters of the filter to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            // Only the parameters are written; the model is rebuilt from them on load.
            store.Write( key + CenterFrequencyKey, centerFrequency );
            store.Write( key + QualityFactorKey, qualityFactor );
            store.WriteObject( key + GainKey, gain );
        }

        /// <summary>
        /// Gets or sets the center frequency of the filter, in Hz.
        /// </summary>
        /// <exception cref="Exception">
        /// Thrown if the input given to the set method is not strictly positive.
        /// </exception>
        public double CenterFrequency
        {
            get => centerFrequency;
            set
            {
                // Zero and negative values throw before the field is touched, so the previous
                // model stays in place.
                if( value <= 0.0 )
                {
                    throw new Exception( "Center frequency must be positive." );
                }

                centerFrequency = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Gets or sets the filter's quality factor, the ratio of center frequency to the filter's bandwidth.
        /// </summary>
        /// <exception cref="Exception">
        /// Thrown if the input given to the set method is not strictly positive.
        /// </exception> 
        public double QualityFactor
        {
            get => qualityFactor;
            set
            {
                // Zero and negative Q values throw before the field is touched.
                if( value <= 0.0 )
                {
                    throw new Exception( "Quality Factor must be positive." );
                }

                qualityFactor = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Gets or sets the gain (at center frequency).
        /// </summary>
        public Db Gain
        {
            get => gain;
            set
            {
                // Any gain is accepted; the model is rebuilt at once.
                gain = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Rebuilt on every parameter change, taking the gain in decibels.
        /// </summary>
        private void UpdateFilterFunction() => this.filterFunction = new FilterFactory().CreateGainSumModel(
            2, centerFrequency, qualityFactor, gain.Decibels );

        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from the default filter and then Deserialize sets its parameters.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new PeakSymmetricFilter() );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
    }
}
