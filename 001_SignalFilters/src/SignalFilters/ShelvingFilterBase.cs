using System;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    /// Defines the basic properties common to all shelving filters.
    /// </summary>
    public abstract class ShelvingFilterBase
    {
        private const string
            ShelvingFrequencyKey = "_shelvingFrequency",
            GainKey = "_gain";

        private IResponseModel filterFunction;
        private double shelvingFrequency;
        private Db gain;

        /// <summary>
        /// Constructs a default filter.
        /// </summary>
        protected ShelvingFilterBase()
        {
            shelvingFrequency = 100.0;
            gain = new Db( 0.0 );

            // The model is built here so Response works on a fresh instance. CreateFilterFunction
            // is a virtual call made from the base constructor, so overrides must not depend on
            // fields of the derived class.
            UpdateFilterFunction();
        }

        /// <summary>
        /// Calculates the filter transfer function at a given frequency,
        /// expressed as a particular instance of the '<see cref="System.Numerics.Complex"/>' class.
        /// </summary>
        /// <param name="frequency">
        /// The frequency to calculate the filter response for, in Hz
        /// </param>
        public System.Numerics.Complex Response( double frequency ) => filterFunction.Evaluate( new double[] { frequency } )[0];

        /// <summary>
        /// Reads the parameters of the filter from an <see cref="IStateStore"/>.
        /// </summary>
        /// <param name="key">The key of the current node</param>
        /// <param name="context">The current loading context</param>
        public void Deserialize( IStateStore store, NodeKey key, LoadContext context )
        {
            // Missing keys fall back to 100 Hz and 0 dB, the constructor defaults. Values read
            // here go straight into the fields and skip the setter's positivity check.
            store.Read( key + ShelvingFrequencyKey, out shelvingFrequency, 100.0 );
            store.ReadObject( key + GainKey, out gain, new Db( 0.0 ) );

            // The model must be rebuilt after loading, or Response would keep using the parameters
            // from before the load.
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
            store.Write( key + ShelvingFrequencyKey, shelvingFrequency );
            store.WriteObject( key + GainKey, gain );
        }

        public double ShelvingFrequency
        {
            get => shelvingFrequency;
            set
            {
                // Zero and negative frequencies are rejected before the field changes, so a failed
                // set leaves the filter as it was.
                if( value <= 0.0 )
                {
                    throw new Exception( "Shelving frequency must be positive." );
                }
                shelvingFrequency = value;
                UpdateFilterFunction();
            }
        }
        public Db Gain
        {
            get => gain;
            set
            {
                gain = value;
                UpdateFilterFunction();
            }
        }

        /// <summary>
        /// Creates a filter function instance from the current filter parameters.
        /// </summary>
        protected abstract IResponseModel CreateFilterFunction();

        /// <summary>
        /// Runs on every parameter change, so Response never uses a model built from older
        /// parameters.
        /// </summary>
        private void UpdateFilterFunction() => filterFunction = CreateFilterFunction();
    }
}
