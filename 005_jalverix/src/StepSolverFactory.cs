/*
 * Exported factory that returns a new ReceiverPlacementSink from its five arguments, passed in the
 * order received.
 */
using System.ComponentModel.Composition;
using BRASATRA.ObjectModel.Data_Processing_Logic;

[Export]
[Export(typeof(IOcclusionModel))]
public class StepSolverFactory : IOcclusionModel
{
    public Agent Occlude(ReceiverAreas receiverAreas, IOptimizerInputs inputs, FilterChannelGroups channelGroups, OptimizationSettings settings, IFilterSet filterSet)
    {
        return new ReceiverPlacementSink(receiverAreas, inputs, channelGroups, settings, filterSet);
    }
}
