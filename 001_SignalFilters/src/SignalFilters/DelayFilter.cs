using System;
using System.Numerics;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Implements an all-pass delay filter.
    /// </summary>
    public class DelayFilter : IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            DelayTimeKey = "_delayTime",
            TypeIdentifier = "BRASATRA.SignalProc.Delay";

        private double delay;

        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Constructs a filter with no delay applied.
        /// </summary>
        public DelayFilter()
        {
            // Zero delay gives a response of exactly 1 at every frequency.
            Delay = 0.0;
        }

        /// <summary>
        /// Calculates the filter transfer function at a given frequency,
        /// expressed as a particular instance of the '<see cref="System.Numerics.Complex"/>' class.
        /// </summary>
        /// <param name="frequency">
        /// The frequency to calculate the filter response for, in Hz.
        /// </param>
        public Complex Response( double frequency )
        {
            // Phase angle 2πfτ of the pure delay e^(−j2πfτ). For example f = 250 Hz and τ = 0.001
            // s give a = π/2 and a response of about (0, −1).
            double a = 2.0 * System.Math.PI * frequency * Delay;
            // Magnitude is always 1; only the phase depends on frequency and delay.
            return new System.Numerics.Complex( System.Math.Cos( a ), -System.Math.Sin( a ) );
        }

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="DelayFilter"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="DelayFilter"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            double t;
            // A missing key loads as zero delay.
            store.Read( key + DelayTimeKey, out t, 0.0 );
            Delay = t;
        }
        /// <summary>
        /// Writes the parameters of the filter to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            store.Write( key + DelayTimeKey, Delay );
        }

        /// <summary>
        /// Gets or sets the delay time in seconds.
        /// </summary>
        public double Delay
        {
            get => delay;
            // Any value is accepted, including zero and negative delays.
            set => delay = value;
        }

        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from a zero-delay filter and then Deserialize sets the delay.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new DelayFilter() );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
    }
}
