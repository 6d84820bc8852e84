/*
 * Builds a map of filter transforms keyed by receiver position whenever the normalized responses
 * or the speaker arrays change. The constructor listens to both inputs, records them and the
 * output in its graph, and runs one update straight away. Each update pairs every receiver of
 * every array with the next normalized response. It writes the whole dictionary to the output
 * between begin and end alteration calls.
 */
using s4co;
using s4ob;
using System.Collections.Generic;

namespace jalverix
{
    /// <summary>
    /// Assigns the normalized responses to the receivers of all speaker arrays.
    /// </summary>
    internal class CoherenceMapSink : OptimizerBase
    {
        private readonly NormalizedResponseData responseData;
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly IOptimizationConfig config;
        private readonly ReceiverCollection graph;

        public CoherenceMapSink(NormalizedResponseData responseData, ISpeakerArrayCollection speakerArrays, IOptimizationConfig config)
            : base((IComputeNode)config)
        {
            graph = new ReceiverCollection();
            this.responseData = responseData;
            this.speakerArrays = speakerArrays;
            this.config = config;

            RegisterAsListenerTo((IComputeNode)this.responseData);
            RegisterAsListenerTo((IComputeNode)this.speakerArrays);

            graph.Receivers.Add((IComputeNode)this.responseData);
            graph.Receivers.Add((IComputeNode)this.speakerArrays);
            graph.Output = (IComputeNode)this.config;

            Update();
        }

        internal ReceiverCollection Graph
        {
            get { return graph; }
        }

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> updatedSourceObjectsList)
        {
            config.BeginDataAlteration();

            var configs = new Dictionary<ISpeakerId, IFilterTransform>();
            // The running index expects NormalizedResponses to be laid out array by array, then
            // receiver by receiver. With two arrays of 3 and 2 receivers, responses 0–2 go to the
            // first array and 3–4 to the second.
            int index = 0;
            for (int i = 0; i < speakerArrays.Arrays.Count; i++)
            {
                ISpeakerArray array = speakerArrays.Arrays[i];
                for (int j = 0; j < array.Count; j++)
                {
                    var item = new ResultItem(responseData.NormalizedResponses[index]);
                    configs.Add(array.GetReceiver(j).Position, item);
                    index++;
                }
            }

            config.Configs = configs;
            config.EndDataAlteration();
        }
    }
}
