/*
 * Exposes through MEF a factory whose Design call returns a FilterSearchOptimizer that is already
 * started.
 */
using System.ComponentModel.Composition;

[Export]
[Export(typeof(IFilterDesigner))]
public class FilterSearchFactory : IFilterDesigner {
  public Agent Design(IScene scene, FilterChannelGroups channelGroups, AvailableIirFilters availableFilters, IOptimalIirFilters optimalFilters) {
    return new FilterSearchOptimizer(scene, channelGroups, availableFilters, optimalFilters);
  }
}
