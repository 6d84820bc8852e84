/*
 * Combines four state sources into one observable status: the can-start flag, a progress value,
 * the trigger kind and the memory-warning flag. The constructor subscribes to each source's event,
 * and each event is turned into a PropertyChanged notification; trigger and can-start changes also
 * raise UserInfoMessage. IsEnabled, Gain, Trigger and Level are read live from the sources on
 * every access, so nothing is cached here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace jalverix
{
	internal class OptimizerState : ISpeakerFilterState
	{
		public OptimizerState( IMeasurement progressState, ICompletable canStartState, ITriggerSource optimizationState, IReadyState memoryWarningState )
		{
			s4ut.Guard.NotNull( progressState, "progressState" );
			s4ut.Guard.NotNull( canStartState, "canStartState" );
			s4ut.Guard.NotNull( optimizationState, "optimizationState" );
			s4ut.Guard.NotNull( memoryWarningState, "memoryWarningState" );
			this._memoryWarningState = memoryWarningState;
			this._optimizationState = optimizationState;
			this._canStartState = canStartState;
			this._progressState = progressState;
			this._progressState.Updated += this.OnProgressUpdated;
			this._canStartState.Completed += this.OnCanStartChanged;
			this._optimizationState.Fired += this.OnComputationStateChanged;
			this._memoryWarningState.Ready += this.OnUserInfoChanged;
		}
		
		/// <summary>
		/// Lock-free subscribe and unsubscribe through a compare-exchange retry loop on
		/// _propertyChanged.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler;
				PropertyChangedEventHandler propertyChangedEventHandler2 = this._propertyChanged;
				do
				{
					propertyChangedEventHandler = propertyChangedEventHandler2;
					var value2 = (PropertyChangedEventHandler)Delegate.Combine( propertyChangedEventHandler, value );
					propertyChangedEventHandler2 = System.Threading.Interlocked.CompareExchange( ref this._propertyChanged, value2, propertyChangedEventHandler );
				}
				while( propertyChangedEventHandler2 != propertyChangedEventHandler );
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler;
				PropertyChangedEventHandler propertyChangedEventHandler2 = this._propertyChanged;
				do
				{
					propertyChangedEventHandler = propertyChangedEventHandler2;
					var value2 = (PropertyChangedEventHandler)Delegate.Remove( propertyChangedEventHandler, value );
					propertyChangedEventHandler2 = System.Threading.Interlocked.CompareExchange( ref this._propertyChanged, value2, propertyChangedEventHandler );
				}
				while( propertyChangedEventHandler2 != propertyChangedEventHandler );
			}
		}

		public bool IsEnabled => this._canStartState.IsDone;
		public double Gain => this._progressState.Value;
		public TriggerKind Trigger => this._optimizationState.Kind;

		/// <summary>
		/// Order matters. Done gives Finished. Automatic gives Lateral before enablement is
		/// checked. After that, a disabled can-start gives Disabled, a ready memory warning gives
		/// Subwoofer, and anything else gives Standard. So a Manual trigger with IsEnabled true and
		/// the memory warning ready yields Subwoofer.
		/// </summary>
		public ReceiverLayout Level
		{
			get
			{
				if( this._optimizationState.Kind != TriggerKind.Done )
				{
					if( this._optimizationState.Kind == TriggerKind.Automatic )
					{
						return ReceiverLayout.Lateral;
					}
					if( !this.IsEnabled )
					{
						return ReceiverLayout.Disabled;
					}
					if( this._memoryWarningState.IsReady )
					{
						return ReceiverLayout.Subwoofer;
					}
					return ReceiverLayout.Standard;
				}
				return ReceiverLayout.Finished;
			}
		}

		private void OnUserInfoChanged()
		{
			this.RaisePropertyChanged( "UserInfoMessage" );
		}

		/// <summary>
		/// Besides ComputationState, a trigger change also raises UserInfoMessage, the same
		/// notification that a memory-warning change raises.
		/// </summary>
		private void OnComputationStateChanged()
		{
			this.RaisePropertyChanged( "ComputationState" );
			this.OnUserInfoChanged();
		}

		/// <summary>
		/// Enablement also feeds Level, so this handler likewise raises UserInfoMessage after
		/// CanStart.
		/// </summary>
		private void OnCanStartChanged()
		{
			this.RaisePropertyChanged( "CanStart" );
			this.OnUserInfoChanged();
		}

		private void OnProgressUpdated()
		{
			this.RaisePropertyChanged( "OptimizationProgress" );
		}

		private void RaisePropertyChanged( string propertyName )
		{
			// Handlers run on whichever thread raised the source event; the null-conditional
			// invoke does nothing when there are no subscribers.
			this._propertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		private PropertyChangedEventHandler _propertyChanged;
		private readonly IMeasurement _progressState;
		private readonly ICompletable _canStartState;
		private readonly ITriggerSource _optimizationState;
		private readonly IReadyState _memoryWarningState;
	}
}
