/*
 * Tracks whether a progress notifier has gone inactive and reports each flip of that flag through
 * the Completed event. The constructor subscribes to the notifier's Progress event and then
 * evaluates once, so a notifier that is already inactive gives IsDone true and a posted Completed
 * right away. Handlers are not called inline; the raise is handed to the dispatcher through Post.
 */
using System;
using System.Collections.Generic;

namespace jalverix
{
  internal class CanStartState : ICompletable
  {
    #region Public members

    public CanStartState( IProgressNotifier notifier, IDispatcher dispatcher )
    {
      s4ut.Guard.NotNull( notifier, "receiverDistribution" );
      s4ut.Guard.NotNull( dispatcher, "guiFramework" );
      
      this._dispatcher = dispatcher;
      this._notifier = notifier;

      this._notifier.Progress += this.UpdateState;

      this.UpdateState();
    }

    /// <summary>
    /// Lock-free subscribe and unsubscribe: the combined delegate is stored only if _completed
    /// still holds the value that was read, otherwise the loop retries with the newer list.
    /// </summary>
    public event Action Completed
    {
      add
      {
        Action action;
        Action action2 = this._completed;
        do
        {
          action = action2;
          var action3 = (Action)Delegate.Combine( action, value );
          action2 = System.Threading.Interlocked.CompareExchange( ref this._completed, action3, action );
        }
        while( action2 != action );
      }
      remove
      {
        Action action;
        Action action2 = this._completed;
        do
        {
          action = action2;
          var action3 = (Action)Delegate.Remove( action, value );
          action2 = System.Threading.Interlocked.CompareExchange( ref this._completed, action3, action );
        }
        while( action2 != action );
      }
    }

    public bool IsDone => this._isDone;

    #endregion

    #region Private members

    private void UpdateState()
    {
      var isDone = this.ComputeIsDone();
      // Completed fires on every change in either direction, not only when the notifier stops, so
      // handlers need to read IsDone to tell which way it went.
      if( isDone != this._isDone )
      {
        this._isDone = isDone;
        this._dispatcher.Post(this.RaiseCompleted);
      }
    }

    private bool ComputeIsDone() => !this._notifier.IsActive;

    private void RaiseCompleted()
    {
      s4co.EventRaiser.Raise( this._completed );
    }

    private bool _isDone;
    private Action _completed;
    private readonly IProgressNotifier _notifier;
    private readonly IDispatcher _dispatcher;

    #endregion
  }
}
