/*
 * MEF export that builds a ResultCalculator2 from the given filter set, groups, model, engine and
 * render job.
 */
using System.ComponentModel.Composition;

[Export]
[Export(typeof(IReflectionModel))]
public class CoherentSinkFactory : IReflectionModel
{
  public Agent Reflect (IFilterSet filterSet, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, IRenderJob renderJob)
  {
    return new ResultCalculator2 (filterSet, channelGroups, model, engine, renderJob);
  }
}
