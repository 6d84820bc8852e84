/*
 * Exposes a compute node's Progress as Value and raises Updated through the dispatcher on any
 * PropertyChanged of that node.
 */
using System;
using System.Collections.Generic;

namespace jalverix
{
	public class ProgressState : IMeasurement
	{
		public ProgressState( s4ob.IComputeNode dataObject, IDispatcher dispatcher )
		{
			this._dispatcher = dispatcher;
			s4ut.Guard.NotNull( dataObject, "dataObject" );
			s4ut.Guard.NotNull( dispatcher, "guiFramework" );
			this._dataObject = dataObject;
			this._dataObject.PropertyChanged += this.OnPropertyChanged;
		}

		/// <summary>
		/// Lock-free accessors using a compare-exchange retry loop on _updated.
		/// </summary>
		public event Action Updated
		{
			add
			{
				Action action;
				Action action2 = this._updated;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Combine( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._updated, action3, action );
				}
				while( action2 != action );
			}
			remove
			{
				Action action;
				Action action2 = this._updated;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Remove( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._updated, action3, action );
				}
				while( action2 != action );
			}
		}

		/// <summary>
		/// Read from the node on every access, not stored.
		/// </summary>
		public double Value => this._dataObject.Progress;

		private void OnPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			// Nothing is compared or filtered: every property change, whichever property it is,
			// posts a raise. Nothing is raised at construction, so listeners first hear of Value
			// only after the first change.
			this._dispatcher.Post(this.RaiseUpdated);
		}

		private void RaiseUpdated()
		{
			s4co.EventRaiser.Raise( this._updated );
		}

		private Action _updated;
		private readonly s4ob.IComputeNode _dataObject;
		private readonly IDispatcher _dispatcher;
	}
}
