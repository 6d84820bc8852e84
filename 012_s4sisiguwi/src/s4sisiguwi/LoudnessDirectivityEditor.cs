/*
 * Edits the optimisation weights (loudness, directivity and non-audience avoidance) through 0–20
 * track bars and a preset radio group, and exposes them as properties with PropertyChanged. An
 * outside setter stores its value under _lockObject and hands a track-bar update to
 * UiDispatcher.Invoke. Dragging a slider runs the same handlers. They refresh the percent labels
 * and write back to the field only when the slider no longer matches the stored value. The power
 * and uniformity sliders mirror each other, and checking Custom shows the sliders and resizes the
 * group box and the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using s4gwe;
using s4sisigui;
using ILoudnessDirectivityEditor = s4sisigui.IObjectiveWeightsEditor;
using ObjectiveWeightPreset = s4sisigui.WeightPresetOption;

namespace s4sisiguwi
{
	internal partial class LoudnessDirectivityEditor : UserControl, ILoudnessDirectivityEditor
	{
		private readonly object _lockObject = new object();
		private double _nonAudienceAreaAvoidance;
		/// <summary>
		/// Loudness value for each power-slider position, filled by InitializeLoudnessEditorValues.
		/// </summary>
		private List<double> loudnessEditorValues;
		private double _loudness;
		private double _directivity;
		private ObjectiveWeightPreset _objectiveFunctionWeightPreset;

		public LoudnessDirectivityEditor()
		{
			InitializeComponent();
			// Reads _trackBarPower.Maximum, so it must run after InitializeComponent has created
			// the track bar.
			InitializeLoudnessEditorValues();
			_groupBoxOptimizationPriorities.SizeChanged += HandleGroupBoxOptimizationPrioritiesSizeChanged;
			
			// Called directly to set the starting layout: the designer checks Loud, so Custom is
			// unchecked, the custom sliders are hidden and the group box is shrunk.
			HandleRadioButtonCustomCheckedChanged( null, null );
		}

		private void HandleTrackBarUniformityValueChanged( object sender, EventArgs e )
		{
			// Backwards for smoothness, so that the larger numbers appear further left
			_trackBarPower.Value = _trackBarPower.Maximum - _trackBarUniformity.Value;
			
			// TrackBar raises Scroll only when the user moves the slider, not when Value is set in
			// code, so the power handler is called by hand to refresh the labels and Loudness.
			HandleTrackBarPowerValueChanged( null, null );
		}

		private void HandleRadioButtonCustomCheckedChanged( object sender, EventArgs e )
		{
			// CheckedChanged fires both for the button that loses the check and the one that gains
			// it, so only a checked button records its preset.
			if( _radioButtonCustom.Checked )
			{
				_objectiveFunctionWeightPreset = ObjectiveWeightPreset.Custom;
				NotifyPropertyChanged( "ObjectiveFunctionWeightPreset" );
			}

			// Runs on uncheck too, so leaving Custom hides the sliders again.
			SetCustomWeightsVisible( _radioButtonCustom.Checked );
		}

		private void SetCustomWeightsVisible( bool visible )
		{
			_labelPower.Visible = visible;
			_labelPowerPercent.Visible = visible;
			_trackBarPower.Visible = visible;
			_labelUniformity.Visible = visible;
			_labelUniformityPercent.Visible = visible;
			_trackBarUniformity.Visible = visible;
			_labelEfficiency.Visible = visible;
			_labelEfficiencyPercent.Visible = visible;
			_trackBarEfficiency.Visible = visible;
			_labelAvoidance.Visible = visible;
			_labelAvoidancePercent.Visible = visible;
			_trackBarAvoidance.Visible = visible;
			UpdateGroupBoxHeight();
		}

		private void UpdateGroupBoxHeight()
		{
			if( _radioButtonCustom.Checked )
			{
				// Leaves 13 pixels below the lowest visible control: the avoidance label while the
				// custom sliders show, otherwise the Custom radio button.
				_groupBoxOptimizationPriorities.Height = _labelAvoidancePercent.Bottom + 13;
				return;
			}

			_groupBoxOptimizationPriorities.Height = _radioButtonCustom.Bottom + 13;
		}

		private void HandleGroupBoxOptimizationPrioritiesSizeChanged( object sender, EventArgs eventArgs )
		{
			// Keeps the control 3 pixels taller than the group box, so a height change in
			// UpdateGroupBoxHeight also resizes the whole control.
			Height = _groupBoxOptimizationPriorities.Bottom + 3;
		}

		private void HandleRadioButtonLoudCheckedChanged( object sender, EventArgs e )
		{
			if( _radioButtonLoud.Checked )
			{
				_objectiveFunctionWeightPreset = ObjectiveWeightPreset.Loud;
				NotifyPropertyChanged( "ObjectiveFunctionWeightPreset" );
			}
		}

		private void HandleRadioButtonBalancedCheckedChanged( object sender, EventArgs e )
		{
			if( _radioButtonBalanced.Checked )
			{
				_objectiveFunctionWeightPreset = ObjectiveWeightPreset.Balanced;
				NotifyPropertyChanged( "ObjectiveFunctionWeightPreset" );
			}
		}

		private void HandleRadioButtonSmoothCheckedChanged( object sender, EventArgs e )
		{
			if( _radioButtonSmooth.Checked )
			{
				_objectiveFunctionWeightPreset = ObjectiveWeightPreset.Smooth;
				NotifyPropertyChanged( "ObjectiveFunctionWeightPreset" );
			}
		}

		private void HandleRadioButtonAvoidCheckedChanged( object sender, EventArgs e )
		{
			if( _radioButtonAvoid.Checked )
			{
				_objectiveFunctionWeightPreset = ObjectiveWeightPreset.Avoid;
				NotifyPropertyChanged( "ObjectiveFunctionWeightPreset" );
			}
		}

		public double NonAudienceAreaAvoidance
		{
			get { return _nonAudienceAreaAvoidance; }
			set
			{
				lock( _lockObject )
				{
					_nonAudienceAreaAvoidance = value;
					// The field is written before the update is dispatched, so
					// UpdateAvoidanceTrackBar reads the new value.
					UiDispatcher.Invoke( new Action( UpdateAvoidanceTrackBar ) );
				}
			}
		}

		public double Loudness
		{
			get { return _loudness; }
			set
			{
				lock( _lockObject )
				{
					_loudness = value;
					UiDispatcher.Invoke( new Action( UpdateLoudnessTrackBar ) );
				}
			}
		}

		public double Directivity
		{
			get { return _directivity; }
			set
			{
				lock( _lockObject )
				{
					_directivity = value;
					UiDispatcher.Invoke( new Action( UpdateDirectivityTrackBar ) );
				}
			}
		}

		public double FilterSmoothness
		{
			// The getter always returns 1.0 and the setter ignores its value, only raising
			// PropertyChanged.
			get { return 1.0; }
			set { NotifyPropertyChanged( "FilterSmoothness" ); }
		}

		public ObjectiveWeightPreset ObjectiveFunctionWeightPreset
		{
			get { return _objectiveFunctionWeightPreset; }
			set
			{
				_objectiveFunctionWeightPreset = value;
				// Checking the matching radio button raises its CheckedChanged, which stores the
				// same preset again and raises PropertyChanged; a button that is already checked
				// raises nothing.
				UiDispatcher.Invoke( new Action( HandlePriorityChanged ) );
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public object GetView()
		{
			return this;
		}

		private void NotifyPropertyChanged( string propertyName )
		{
			// Copied to a local so a handler removed between the null check and the call can't
			// lead to invoking null.
			var eh = PropertyChanged;
			if( eh != null )
				eh( this, new PropertyChangedEventArgs( propertyName ) );
		}

		private void UpdateDirectivityTrackBar()
		{
			lock( _lockObject )
			{
				_trackBarEfficiency.Value = NumberToTrackBarDirectivity( _directivity );
				HandleTrackBarEfficiencyValueChanged( null, null );
			}
		}

		private void UpdateAvoidanceTrackBar()
		{
			lock( _lockObject )
			{
				_trackBarAvoidance.Value = NumberToTrackBarAvoidance( _nonAudienceAreaAvoidance );
				HandleTrackBarAvoidanceValueChanged( null, null );
			}
		}

		private void UpdateLoudnessTrackBar()
		{
			lock( _lockObject )
			{
				_trackBarPower.Value = NumberToTrackBarLoudness( _loudness );
				// Setting Value in code raises no Scroll, so the handler is called here to update
				// the labels and the mirrored uniformity slider.
				HandleTrackBarPowerValueChanged( null, null );
			}
		}

		private void HandlePriorityChanged()
		{
			lock( _lockObject )
			{
				// A preset value not listed here leaves the radio buttons as they are.
				switch( _objectiveFunctionWeightPreset )
				{
					case ObjectiveWeightPreset.Loud: _radioButtonLoud.Checked = true; break;
					case ObjectiveWeightPreset.Smooth: _radioButtonSmooth.Checked = true; break;
					case ObjectiveWeightPreset.Balanced: _radioButtonBalanced.Checked = true; break;
					case ObjectiveWeightPreset.Avoid: _radioButtonAvoid.Checked = true; break;
					case ObjectiveWeightPreset.Custom: _radioButtonCustom.Checked = true; break;
				}
			}
		}

		private void HandleTrackBarPowerValueChanged( object sender, EventArgs e )
		{
			bool notifyPropertyChanged = false;
			lock( _lockObject )
			{
				// Backwards for smoothness, so that the larger numbers appear further left
				_trackBarUniformity.Value = _trackBarPower.Maximum - _trackBarPower.Value;
				UpdateWeightLabels();

				// Writes back only when the slider no longer matches the stored value. For
				// example, Loudness set to 0.2 maps to slot 9 (0.2025), so the handler keeps 0.2
				// and raises no PropertyChanged.
				if( NumberToTrackBarLoudness( _loudness ) != _trackBarPower.Value )
				{
					_loudness = TrackBarToNumberLoudness( _trackBarPower.Value );
					notifyPropertyChanged = true;
				}
			}

			// Raised after the lock is released, so subscribers never run while it is held.
			if( notifyPropertyChanged )
			{
				NotifyPropertyChanged( "Loudness" );
			}
		}

		private void HandleTrackBarEfficiencyValueChanged( object sender, EventArgs e )
		{
			bool notifyPropertyChanged = false;
			lock( _lockObject )
			{
				UpdateWeightLabels();

				if( NumberToTrackBarDirectivity( _directivity ) != _trackBarEfficiency.Value )
				{
					_directivity = TrackBarToNumberDirectivity( _trackBarEfficiency.Value );
					notifyPropertyChanged = true;
				}
			}

			if( notifyPropertyChanged )
			{
				NotifyPropertyChanged( "Directivity" );
			}
		}

		private void HandleTrackBarAvoidanceValueChanged( object sender, EventArgs e )
		{
			bool notifyPropertyChanged = false;
			lock( _lockObject )
			{
				// Integer percent of the slider, for example 7 of 20 shows 35%.
				_labelAvoidancePercent.Text = ( ( _trackBarAvoidance.Value * 100 ) / _trackBarAvoidance.Maximum ) + "% Non-Audience Area Avoidance";

				if( NumberToTrackBarAvoidance( _nonAudienceAreaAvoidance ) != _trackBarAvoidance.Value )
				{
					_nonAudienceAreaAvoidance = TrackBarToNumberAvoidance();
					notifyPropertyChanged = true;
				}
			}

			if( notifyPropertyChanged )
			{
				NotifyPropertyChanged( "NonAudienceAreaAvoidance" );
			}
		}

		private void UpdateWeightLabels()
		{
			_labelEfficiencyPercent.Text = ( ( _trackBarEfficiency.Value * 100 ) / _trackBarEfficiency.Maximum ) + "%";

			// Power and uniformity split the share that efficiency leaves. With power 8 and
			// efficiency 5, power is 0.4 and efficiency is 0.75, so the labels read 30% and 45%,
			// and efficiency shows 25%.
			double power = ( double )( _trackBarPower.Value ) / ( double )( _trackBarPower.Maximum );
						
			double uniformity = 1.0 - power;
			double efficiency = 1.0 - (( double )( _trackBarEfficiency.Value ) / ( double )( _trackBarEfficiency.Maximum ));
						
			_labelPowerPercent.Text = ( ( int )( Math.Round( power * efficiency * 100.0 ) ) ) + "%";
			_labelUniformityPercent.Text = ( ( int )( Math.Round( uniformity * efficiency * 100.0 ) ) ) + "%";
		}

		#region converstion to/from editor values and the actual values

		private int NumberToTrackBarAvoidance( double value )
		{
			// Maps avoidance 0..0.2 to 0..20: 0.1 × 5 × 20 = 10. Results outside the range are
			// clamped.
			value *= 5.0 * _trackBarAvoidance.Maximum;
			int trackbarValue = ( int )( Math.Round( value ) );
			return Math.Max( 0, Math.Min( trackbarValue, _trackBarEfficiency.Maximum ) );
		}

		private double TrackBarToNumberAvoidance()
		{
			// Inverse of NumberToTrackBarAvoidance: slot 10 gives 0.2 × 10 / 20 = 0.1.
			return 0.2 * _trackBarAvoidance.Value / _trackBarAvoidance.Maximum;
		}

		private double TrackBarToNumberDirectivity( int value )
		{
			// Directivity is the slider fraction, 0..1 in steps of 0.05.
			return ( ( double )( value ) / ( double )( _trackBarEfficiency.Maximum ) );
		}

		private double TrackBarToNumberLoudness( int value )
		{
			// Slot 8 gives 0.16.
			return ( loudnessEditorValues[ value ] );
		}

		private int NumberToTrackBarLoudness( double value )
		{
			// Returns the nearest table index. bestDifference holds the distance to the previous
			// entry. At the first entry above value, the closer of the two neighbours wins, and a
			// tie goes to the lower index. A value below the first entry gives 0, and one at or
			// above the last entry gives the last index. For 0.2: slot 8 (0.16) is 0.04 away and
			// slot 9 (0.2025) is 0.0025 away, so the result is 9.
			double bestDifference = double.MaxValue;
			for( int i = 0; i < loudnessEditorValues.Count; i++ )
			{
				if( value < loudnessEditorValues[i] )
				{
					if( loudnessEditorValues[ i ] - value < bestDifference )
					{
						return i;
					}
					else
					{
						return i - 1;
					}
				}

				bestDifference = value - loudnessEditorValues[i];
			}

			return loudnessEditorValues.Count - 1;
		}

		private int NumberToTrackBarDirectivity( double value )
		{
			// 0.37 × 20 = 7.4 rounds to 7, and the result is clamped to 0..20.
			value *= ( _trackBarEfficiency.Maximum );
			int trackbarValue = ( int )( Math.Round( value ) );
			return Math.Max( 0, Math.Min( trackbarValue, _trackBarEfficiency.Maximum ) );
		}

		private void InitializeLoudnessEditorValues()
		{
			// Fills Maximum + 1 slots with (i/Maximum)², so slot 10 of 20 is 0.25. This gives
			// finer steps at low loudness.
			loudnessEditorValues = Enumerable.Repeat( 0.0, _trackBarPower.Maximum + 1 ).ToList();
			for( int i = 0; i <= _trackBarPower.Maximum; i++ )
			{
				double fraction = ( double )( i ) / ( double )( _trackBarPower.Maximum );
				loudnessEditorValues[ i ] = Math.Pow( fraction, 2.0 );
			}
		}

		#endregion
	}
}
