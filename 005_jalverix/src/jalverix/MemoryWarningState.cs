/*
 * Flags when the total Count across all speaker arrays, multiplied by the stage model's MinCount,
 * exceeds 30000, and raises Ready through the dispatcher whenever that flag flips. It re-evaluates
 * on any PropertyChanged from either the array collection or the stage model. The constructor
 * evaluates once, so a setup that is already large is flagged immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
	internal class MemoryWarningState : IReadyState
	{
		public MemoryWarningState( ISpeakerArrayCollection speakerArrays, IStageModel stageModel, IDispatcher dispatcher )
		{
			s4ut.Guard.NotNull( speakerArrays, "filterChannelGroups" );
			s4ut.Guard.NotNull( stageModel, "receiverDistributionDataObject" );
			s4ut.Guard.NotNull( dispatcher, "guiFramework" );
			this._dispatcher = dispatcher;
			this._stageModel = stageModel;
			this._speakerArrays = speakerArrays;
			this._speakerArrays.PropertyChanged += this.OnPropertyChanged;
			this._stageModel.PropertyChanged += this.OnPropertyChanged;
			this.OnPropertyChanged( null, null );
		}

    #region Public members

		public bool IsReady => this._isReady;

		/// <summary>
		/// Lock-free accessors: the new delegate list is stored only if _ready is unchanged since
		/// it was read, otherwise the loop retries.
		/// </summary>
		public event Action Ready
		{
			add
			{
				Action action;
				Action action2 = this._ready;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Combine( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._ready, action3, action );
				}
				while( action2 != action );
			}
			remove
			{
				Action action;
				Action action2 = this._ready;
				do
				{
					action = action2;
					var action3 = (Action)Delegate.Remove( action, value );
					action2 = System.Threading.Interlocked.CompareExchange( ref this._ready, action3, action );
				}
				while( action2 != action );
			}
		}

    #endregion

    #region Private members

		private void OnPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			// The lock makes compute, compare and store one step, so concurrent notifications from
			// the two sources cannot both see the old value and post duplicate raises.
			lock( this._syncRoot )
			{
				var isReady = this.ComputeIsReady();
				if( isReady != this._isReady )
				{
					this._isReady = isReady;
					this._dispatcher.Post(this.RaiseReady);
				}
			}
		}

		/// <summary>
		/// The comparison is strict: arrays totalling 300 with MinCount 100 give exactly 30000 and
		/// are not ready, while MinCount 101 gives 30300 and is ready.
		/// </summary>
		private bool ComputeIsReady() => this._speakerArrays.Arrays.Sum( array => array.Count ) * this._stageModel.MinCount > MemoryWarningThreshold;

		private void RaiseReady()
		{
			s4co.EventRaiser.Raise( this._ready );
		}

		private const int MemoryWarningThreshold = 30000;
		private readonly ISpeakerArrayCollection _speakerArrays;
		private readonly IStageModel _stageModel;
		private readonly IDispatcher _dispatcher;
		private bool _isReady;
		private Action _ready;
		private readonly object _syncRoot = new object();
		#endregion
	}
}
