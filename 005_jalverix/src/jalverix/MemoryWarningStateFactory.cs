/*
 * Exported factory that builds a MemoryWarningState over the given arrays and stage model, sharing
 * the constructor's dispatcher for posting Ready raises.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class MemoryWarningStateFactory : IReadyStateFactory
  {
    public MemoryWarningStateFactory( IDispatcher dispatcher )
    {
      this._dispatcher = dispatcher;
    }

    public IReadyState Create( ISpeakerArrayCollection speakerArrays, IStageModel stageModel )
    {
      return new MemoryWarningState( speakerArrays, stageModel, this._dispatcher );
    }

    private readonly IDispatcher _dispatcher;
  }
}
