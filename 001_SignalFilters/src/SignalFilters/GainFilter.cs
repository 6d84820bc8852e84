using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Implements a gain filter.
    /// </summary>
    public class GainFilter : IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            GainLevelKey = "_gainLevel",
            TypeIdentifier = "BRASATRA.SignalProc.Gain";

        private Db level;

        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Constructs a filter with no gain, whereby the coefficient multiplier is set to 1.
        /// </summary>
        public GainFilter()
        {
            // Zero decibels gives the unit multiplier described above.
            level = new Db( 0.0 );
        }

        /// <summary>
        /// Calculates the filter transfer function at a given frequency,
        /// expressed as a particular instance of the '<see cref="System.Numerics.Complex"/>' class.
        /// </summary>
        /// <param name="frequency">
        /// The frequency to calculate the filter response for, in Hz.
        /// </param>
        public System.Numerics.Complex Response( double frequency )
        {
            // The response is real with no phase shift and is the same at every frequency.
            return new System.Numerics.Complex( level.ToAmplitude().Value, 0.0 );
        }

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="GainFilter"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="GainFilter"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            Db t;
            // A missing key loads as 0 dB.
            store.ReadObject( key + GainLevelKey, out t, new Db( 0.0 ) );
            Level = t;
        }
        /// <summary>
        /// Writes the parameters of the filter to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            store.WriteObject( key + GainLevelKey, level );
        }

        /// <summary>
        /// Gets or sets the gain level.
        /// </summary>
        public Db Level
        {
            get => level;
            set => level = value;
        }

        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from a 0 dB filter and then Deserialize sets the level.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new GainFilter() );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
    }
}
