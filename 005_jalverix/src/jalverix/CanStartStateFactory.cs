/*
 * Exported factory that builds a CanStartState for each notifier, with every instance sharing the
 * dispatcher given to the constructor.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class CanStartStateFactory : IEventSourceFactory
  {
    public CanStartStateFactory( IDispatcher dispatcher )
    {
      this._dispatcher = dispatcher;
    }

    public ICompletable Create( IProgressNotifier notifier )
    {
      return new CanStartState( notifier, this._dispatcher );
    }

    private readonly IDispatcher _dispatcher;
  }
}
