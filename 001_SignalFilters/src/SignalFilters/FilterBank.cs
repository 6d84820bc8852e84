using System.Collections.Generic;
using System.Linq;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Combines multiple independent filters by connecting them in series. 
    /// </summary>
    internal class FilterBank : IFilterModel, IComplexResponse, IPersistentObject, ISerializable, ICloneable2, IDescribable
    {
        private const string
            FiltersKey = "_filters",
            GlobalDelayKey = "_globalDelay",
            GlobalGainKey = "_globalGain",
            GlobalBypassKey = "_globalBypass",
            BypassKey = "_bypass",
            SoloKey = "_solo",
            InvertPolarityKey = "InvertPolarity",
            TypeIdentifier = "BRASATRA.SignalProc.FilterBank";

        private readonly ICollection<IComplexResponse> filters;

        private bool globalBypass;
        private bool[] bypass;
        private int solo;
        private bool invertPolarity;

        private readonly PolarityInverter polarityInverter = new PolarityInverter();
        private DelayFilter globalDelay = new DelayFilter();
        private GainFilter globalGain = new GainFilter();
        private readonly ObjectIdentity id = new ObjectIdentity();

        public FilterBank( ICollection<IComplexResponse> filters )
        {
            // The filters are copied, so later changes to the caller's collection do not affect
            // the bank. The bypass array is sized to this initial count.
            this.filters = new List<IComplexResponse>( filters );

            globalBypass = false;
            bypass = new bool[ filters.Count ];
            // -1 means no filter is soloed and all non-bypassed filters apply.
            solo = -1;
        }

        public System.Numerics.Complex Response( double frequency )
        {
            System.Numerics.Complex
                a = new System.Numerics.Complex( 1.0, 0.0 );
            // Global bypass returns unity before any other stage, so the global delay, global gain
            // and polarity inversion are skipped as well.
            if( globalBypass )
            {
                // bypass all individual filters, and use a flat frequency response
                return a;
            }
            if( solo == -1 )
            {
                // apply all non-bypassed filter responses
                for( int b = 0; b < filters.Count; b++ )
                {
                    if( bypass[b] )
                    {
                        continue;
                    }

                    // ElementAt walks the collection, so filters are looked up by position in
                    // their stored order.
                    a *= filters.ElementAt( b ).Response( frequency );
                }
            }
            else
            {
                // apply the response of the soloed filter, unless it has been bypassed
                if( !bypass[solo] )
                {
                    a *= filters.ElementAt( solo ).Response( frequency );
                }
            }
            // apply the global delay and gain responses
            a *= globalDelay.Response( frequency ) * globalGain.Response( frequency );
            if( invertPolarity )
            {
                // invert polarity
                a *= polarityInverter.Response( frequency );
            }
            return a;
        }

        /// <summary>
        /// Gets or sets the global delay time in seconds.
        /// </summary>
        public double Bandwidth
        {
            // Reads and writes the delay time, in seconds, of the global delay stage.
            get => globalDelay.Delay;
            set => globalDelay.Delay = value;
        }

        public Db Shape
        {
            // Reads and writes the level of the global gain stage.
            get => globalGain.Level;
            set => globalGain.Level = value;
        }

        public bool IsEnabled
        {
            // Reads and writes the global bypass flag.
            get => globalBypass;
            set => globalBypass = value;
        }

        public bool IsNormalized
        {
            // Reads and writes the polarity inversion flag.
            get => invertPolarity;
            set => invertPolarity = value;
        }

        /// <summary>
        /// Sets the bypass flag of one filter; valid indices run from 0 to the filter count minus
        /// 1.
        /// </summary>
        public void SetFlag( int index, bool value )
        {
            if( index < 0 )
            {
                throw new System.Exception(
                    "Filter index must not be negative." );
            }
            if( index >= filters.Count )
            {
                throw new System.Exception(
                    "Filter number too large." );
            }
            bypass[index] = value;
        }
        public bool GetFlag( int index )
        {
            if( index < 0 )
            {
                throw new System.Exception(
                    "Filter index must not be negative." );
            }
            if( index >= filters.Count )
            {
                throw new System.Exception(
                    "Filter number too large." );
            }
            return bypass[index];
        }

        public void Reset( int index )
        {
            // -1 is accepted here and clears solo mode; any other negative index throws.
            if( index < -1 )
            {
                throw new System.Exception(
                    "Filter index must not be negative. Pass the value -1 if no filter is to be applied in solo mode." );
            }
            if( index >= filters.Count )
            {
                throw new System.Exception(
                    "Filter number too large." );
            }
            solo = index;
        }
        /// <summary>
        /// Returns the soloed index, or -1 when no filter is soloed.
        /// </summary>
        public int Count() => solo;

        /// <summary>
        /// Returns the <see cref="ObjectIdentity"/> of the current <see cref="FilterBank"/> instance.
        /// </summary>
        public ObjectIdentity Id => id;
        /// <summary>
        /// Returns a string associated with the current instance.
        /// </summary>
        public string TypeName => TypeIdentifier;
        /// <summary>
        /// Returns the type descriptor that corresponds to a <see cref="FilterBank"/> instance.
        /// </summary>
        public TypeDescriptor Descriptor => DescriptorValue;

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            // The filters are loaded first, because the default bypass array below is sized from
            // the loaded filter count.
            TypeRegistry.LoadCollection( filters, store, key + FiltersKey, context );

            // The global stages are replaced by the loaded instances rather than updated in place.
            globalDelay = (DelayFilter)TypeRegistry.LoadObject(
                store, key + GlobalDelayKey, context );
            globalGain = (GainFilter)TypeRegistry.LoadObject(
                store, key + GlobalGainKey, context );

            store.Read( key + GlobalBypassKey, out globalBypass, false );

            // With no stored bypass flags, every loaded filter starts not bypassed.
            store.Read( key + BypassKey, ref bypass, new bool[filters.Count] );
            // With no stored solo index, solo mode stays off.
            store.Read( key + SoloKey, ref solo, -1 );

            bool t;
            store.Read( key + InvertPolarityKey, out t, false );
            IsNormalized = t;
        }
        /// <summary>
        /// Writes the parameters of the filter to an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current saving context</param>
        public void Serialize( IStateStore store, NodeKey key, SaveContext context )
        {
            // Writes the filters and global stages through the registry, so each is stored with
            // its type name and can be recreated on load.
            TypeRegistry.SaveCollection( filters, store, key + FiltersKey, context );

            TypeRegistry.SaveObject( globalDelay, store, key + GlobalDelayKey, context );
            TypeRegistry.SaveObject( globalGain, store, key + GlobalGainKey, context );

            store.Write( key + GlobalBypassKey, globalBypass );

            store.Write( key + BypassKey, bypass );
            store.Write( key + SoloKey, solo );

            store.Write( key + InvertPolarityKey, IsNormalized );
        }

        internal static void Register() => TypeRegistry.Register(
            TypeIdentifier, DescriptorValue, CreateInstance );
        /// <summary>
        /// Load starts from an empty bank; Deserialize fills in the filters and flags.
        /// </summary>
        private static IPersistentObject CreateInstance() => ( new FilterBank( new List<IComplexResponse>() ) );

        private static readonly TypeDescriptor DescriptorValue = new TypeDescriptor( 1, 0 );
    }
}
