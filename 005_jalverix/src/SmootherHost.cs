/*
 * Owns a FrameHolder and a CoherentGroupSink that writes into it, both built from the constructor
 * arguments. Refresh calls the sink's Refresh, and Target and GetSmoother return the same instances.
 */
using BRASATRA.ObjectModel.Data_Processing_Logic;
using BRASATRA.SignalProc.FR;
using BRASATRA.Utils.Signals;

internal class SmootherHost : ITargetCurve
{
    private readonly FrameHolder target;
    private readonly CoherentGroupSink smoother;

    public SmootherHost(SignalHolder measFrfs, FilterChannelGroups regParams, SimulationModel thresholds, SimulationEngine globalStuff)
    {
        target = new FrameHolder();
        smoother = new CoherentGroupSink(measFrfs, regParams, thresholds, globalStuff, target);
    }

    public FrameHolder Target
    {
        get { return target; }
    }

    public void Refresh()
    {
        smoother.Refresh();
    }
    public CoherentGroupSink GetSmoother()
    {
        return smoother;
    }
}
