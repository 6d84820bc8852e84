/*
 * Exported factory that wraps a main and a final compute node in a new OptimizationState, giving
 * each instance the dispatcher received at construction for posting its Fired raises.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class OptimizationStateFactory : ITriggerFactory
  {
    public OptimizationStateFactory( IDispatcher dispatcher )
    {
      this._dispatcher = dispatcher;
    }

    #region Implementation of ITriggerFactory

    public ITriggerSource Create( s4ob.IComputeNode mainOutput, s4ob.IComputeNode finalOutput )
    {
      return new OptimizationState( mainOutput, finalOutput, this._dispatcher );
    }

    #endregion

    private readonly IDispatcher _dispatcher;
  }
}
