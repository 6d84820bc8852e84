/*
 * Pairs an AreaSource with a ReceiverAreaSink built on it, so callers read the state object
 * through State and request a new computation with Refresh.
 */
namespace jalverix
{
    internal class FitPipeline : IStateProvider
    {
        #region Private Members

        private readonly AreaSource state;
        private readonly ReceiverAreaSink processor;

        #endregion Private Members

        #region Public Constructors

        public FitPipeline(IFrequencyGroupCollection frequencyGroups, IFilterDesignCollection designs, ISpeakerArrayCollection speakerArrays, IObjectiveSettings settings)
        {
            // The state is created before the sink because the sink's constructor takes it; both
            // fields are readonly, so the same pair serves the pipeline's whole lifetime.
            state = new AreaSource();
            processor = new ReceiverAreaSink(frequencyGroups, designs, speakerArrays, settings, state);
        }

        #endregion Public Constructors

        #region Public Properties

        public AreaSource State
        {
            get
            {
                return state;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Refresh()
        {
            processor.Recompute();
        }

        public ReceiverAreaSink GetProcessor()
        {
            return processor;
        }

        #endregion Public Methods
    }
}
