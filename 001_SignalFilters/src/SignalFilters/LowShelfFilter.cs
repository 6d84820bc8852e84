using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Implements a low shelving filter function.
    /// </summary>
    public class LowShelfFilter : ShelvingFilterBase, IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private readonly ObjectIdentity id = new ObjectIdentity();

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="LowShelfFilter"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="LowShelfFilter"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Called from the base constructor before this class's fields are set, so it may use only
        /// the base properties.
        /// </summary>
        protected override IResponseModel CreateFilterFunction()
        {
            FilterFactory factory = new FilterFactory();
            // The gain is passed to the factory in decibels.
            double a = Gain.Decibels;
            return factory.CreateInverseChebyshevModel( ShelvingFrequency, 1.0, a );
        }

        /// <summary>
        /// The stored type name maps saved data back to CreateInstance; keep it stable.
        /// </summary>
        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        private static IPersistentObject CreateInstance() => ( new LowShelfFilter() );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
        private static readonly string TypeIdentifier = "BRASATRA.SignalProc.LowShelfFilter";
    }
}
