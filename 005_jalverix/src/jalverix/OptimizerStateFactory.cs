/*
 * Exported factory with no dependencies of its own that combines the four given state sources into
 * a new OptimizerState on each call.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class OptimizerStateFactory : IFilterStateFactory
  {
    #region Implementation of IFilterStateFactory

    public ISpeakerFilterState Create( IMeasurement progressState, ICompletable canStartState, ITriggerSource optimizationState, IReadyState memoryWarningState )
    {
      return new OptimizerState( progressState, canStartState, optimizationState, memoryWarningState );
    }

    #endregion
  }
}
