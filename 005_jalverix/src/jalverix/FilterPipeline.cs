/*
 * Wires four compute sinks into one filter-design pipeline, linked by shared objects: a result
 * source, an optimization input and a receiver response set, ending in a spectrum object exposed
 * as Output. Begin activates the sinks in construction order and then refreshes the state
 * provider. Advance opens change brackets on the result source and the response set, and End
 * closes them in the same order.
 */
namespace jalverix
{
    internal class FilterPipeline : IStepController {
        private readonly IStateProvider stateProvider;
        private readonly ResultSource resultSource;
        private readonly ReceiverResponseSet responseSet;
        private readonly CoherenceSink responseSink;
        private readonly WeightedFitSink filterSink;
        private readonly PhaseRetrievalSink store;
        private readonly SpectrumDataObject spectrum;
        private readonly ScaleEstimatingSink coordinator;
        /// <summary>
        /// The same resultSource goes to three sinks and responseSet to two, which is how the
        /// stages are linked.
        /// </summary>
        public FilterPipeline(IStateProvider provider, IFilterDesignCollection designs, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, IObjectiveSettings settings) {
            stateProvider = provider;
            resultSource = new ResultSource();
            OptimizationInput input = new OptimizationInput();
            responseSet = new ReceiverResponseSet();
            responseSink = new CoherenceSink(provider.State, arrays, profile, solver, resultSource);
            filterSink = new WeightedFitSink(resultSource, designs, settings, input, false);
            store = new PhaseRetrievalSink(input, responseSet);
            spectrum = new SpectrumDataObject();
            coordinator = new ScaleEstimatingSink(designs, resultSource, responseSet, spectrum);
        }
        public ReceiverResponseSet Input {
            get {
                return responseSet;
            }
        }
        public SpectrumDataObject Output {
            get {
                return spectrum;
            }
        }
        public void Begin() {
            responseSink.Activate();
            filterSink.Activate();
            store.Activate();
            coordinator.Activate();
            // Refresh runs only after every sink has been activated.
            stateProvider.Refresh();
        }
        public CoherenceSink GetResponseSink() {
            return responseSink;
        }
        public WeightedFitSink GetFilterSink() {
            return filterSink;
        }
        public PhaseRetrievalSink GetStore() {
            return store;
        }
        public ScaleEstimatingSink GetCoordinator() {
            return coordinator;
        }
        public void Advance() {
            resultSource.BeginChange();
            responseSet.BeginChange();
        }
        public void End() {
            resultSource.EndChange();
            responseSet.EndChange();
        }
    }
}
