/*
 * Pairs a BandDataObject with an ImpulseResponseSink built on it, so callers fill the band through
 * Input and ask for a new computation with Reset.
 */
namespace jalverix
{
    internal class BandLimitingPipeline : IInputProvider
    {
        #region Public Constructors

        public BandLimitingPipeline(ModelDataObject model, ISpeakerArrayCollection speakerArrays, IObjectiveProfile profile, IFieldSolver solver)
        {
            // The input object is created before the sink because the sink's constructor receives
            // it; both fields are readonly, so the pair stays fixed for the pipeline's lifetime.
            input = new BandDataObject();
            processor = new ImpulseResponseSink(model, speakerArrays, profile, solver, input);
        }
        #endregion Public Constructors

        #region Public Properties

        public BandDataObject Input
        {
            get
            {
                return input;
            }
        }
        #endregion Public Properties

        #region Public Methods

        public void Reset()
        {
            processor.Recompute();
        }

        public ImpulseResponseSink GetProcessor()
        {
            return processor;
        }

        #endregion Public Methods

        #region Private Members

        private readonly BandDataObject input;
        private readonly ImpulseResponseSink processor;
        #endregion Private Members
    }
}
