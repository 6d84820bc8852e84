/*
 * Exported through MEF as an IFilterPipeline; each Apply call returns a new ReceiverAreaSink built
 * from the given inputs and stage model.
 */
using s4ob;

namespace jalverix
{
    [System.ComponentModel.Composition.Export()]
    public class FitBlockFactory : IFilterPipeline
    {
        public INormalizer Apply(IFrequencyGroupCollection frequencyGroups, IFilterDesignCollection designs, ISpeakerArrayCollection speakerArrays,
            IObjectiveSettings settings, IStageModel stage)
        {
            return new ReceiverAreaSink(frequencyGroups, designs, speakerArrays, settings, stage);
        }
    }
}
