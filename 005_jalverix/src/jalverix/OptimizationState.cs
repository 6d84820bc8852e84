/*
 * Derives a TriggerKind from the statuses of a main and a final compute node and raises Fired
 * through the dispatcher whenever that kind changes. StatusChanged on either node leads to the
 * same locked re-evaluation. The constructor evaluates once to seed the kind.
 */
using System;
using System.Collections.Generic;

namespace jalverix
{
	internal class OptimizationState : ITriggerSource
	{
    #region Public members

		public OptimizationState( s4ob.IComputeNode mainOutput, s4ob.IComputeNode finalOutput, IDispatcher dispatcher )
		{
			s4ut.Guard.NotNull( mainOutput, "mainCalculationOutput" );
			s4ut.Guard.NotNull( finalOutput, "finalCalculationOutput" );
			s4ut.Guard.NotNull( dispatcher, "guiFramework" );
			this._dispatcher = dispatcher;
			this._finalOutput = finalOutput;
			this._mainOutput = mainOutput;
			this._finalOutput.StatusChanged += this.OnStatusChanged;
			this._mainOutput.StatusChanged += this.OnStatusChanged;
			this.OnStatusChanged( null, null );
		}

		public TriggerKind Kind => this._kind;

		/// <summary>
		/// Lock-free accessors that repeat the compare-exchange until _fired is swapped without
		/// interference.
		/// </summary>
		public event Action Fired
		{
			add
			{
				Action action;
				Action action2 = this._fired;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Combine( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._fired, action3, action );
				}
				while( action2 != action );
			}
			remove
			{
				Action action;
				Action action2 = this._fired;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Remove( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._fired, action3, action );
				}
				while( action2 != action );
			}
		}

    #endregion
    
    #region Private members

		private void OnStatusChanged( object sender, EventArgs e )
		{
			// Locked so that two nodes changing status at once cannot both post a raise for the
			// same transition.
			lock( this._syncRoot )
			{
				var kind = this.ComputeKind();
				if( this._kind != kind )
				{
					this._kind = kind;
					this._dispatcher.Post(this.RaiseFired);
				}
			}
		}
		
		private TriggerKind ComputeKind()
		{
			// Precedence: both nodes UpToDate gives Done. Otherwise an Invalid main node gives
			// Manual whatever the final node's status. Anything else, such as a main node that is
			// UpToDate with a final node that is not, gives Automatic.
			if( this._finalOutput.Status == s4ob.DataObjectStatus.UpToDate && this._mainOutput.Status == s4ob.DataObjectStatus.UpToDate )
			{
				return TriggerKind.Done;
			}
			else if( this._mainOutput.Status == s4ob.DataObjectStatus.Invalid )
			{
				return TriggerKind.Manual;
			}
			return TriggerKind.Automatic;
		}

		private void RaiseFired()
		{
			s4co.EventRaiser.Raise( this._fired );
		}

		private TriggerKind _kind;
		private Action _fired;
		private readonly s4ob.IComputeNode _mainOutput;
		private readonly s4ob.IComputeNode _finalOutput;
		private readonly IDispatcher _dispatcher;
		private readonly object _syncRoot = new object();
    #endregion
	}
}
