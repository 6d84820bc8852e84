/*
 * Owns one ReceiverAreaSink and a ReceiverPlacementSink that writes into it, both built once in
 * the constructor. Weights exposes the sink, Recalculate calls the calculator's Refresh, and
 * GetCalculator returns the same calculator instance.
 */
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Data_Processing_Abstraction;
using BRASATRA.ObjectModel.Data_Processing_Logic;

internal class CalculatorHost : IWeightProvider
{
    private readonly ReceiverAreaSink weights;
    private readonly ReceiverPlacementSink calculator;

    public CalculatorHost(ReceiverAreas loudspeakerSetup, IOptimizerInputs soundSource, FilterChannelGroups regParams, OptimizationSettings objectiveParameters)
    {
        weights = new ReceiverAreaSink();
        calculator = new ReceiverPlacementSink(loudspeakerSetup, soundSource, regParams, objectiveParameters, weights);
    }

    public ReceiverAreaSink Weights
    {
        get { return weights; }
    }

    public void Recalculate()
    {
        calculator.Refresh();
    }
    public ReceiverPlacementSink GetCalculator()
    {
        return calculator;
    }

}
