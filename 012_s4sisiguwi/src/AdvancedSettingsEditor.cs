/*
 * A user control that edits optimization settings: a receiver line density on a five-step track
 * bar, a frequency range from two third-octave combo boxes, a filter normalization mode chosen by
 * radio buttons, and a list of reference receivers. Property setters store the value under _lock
 * and run a matching Update method on the UI thread through UiDispatcher. Control event handlers
 * write the user's choices back into the same fields and raise PropertyChanged with the property
 * name. Because setters update the fields before the controls, the handlers fired by those control
 * changes find no difference and stay silent. The advanced group box stays hidden until its check
 * box is ticked, and the control height follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using s4gwe;
using IAdvancedSettingsView = s4sisigui.IOptimizationSettingsEditor;
using FilterNormalizationMode = s4sisigui.NormalizationModeOption;

public partial class AdvancedSettingsEditor : UserControl, IAdvancedSettingsView
{
    /// <summary>
    /// Third-octave band table: lower combo item i is table entry i, and upper combo item j is
    /// table entry j + 1.
    /// </summary>
    private readonly FrequencyBandTable _frequencyTable;
    private double _resolution;
    /// <summary>
    /// Selected index of the lower combo box, equal to its table index.
    /// </summary>
    private int _lowerIndex;
    /// <summary>
    /// Selected index of the upper combo box, one less than its table index.
    /// </summary>
    private int _upperIndex;
    private ICollection<string> _referenceReceivers;
    /// <summary>
    /// Mirrors the reference receiver combo selection and stays 0 until something sets it.
    /// </summary>
    private int _referenceReceiverIndex;
    public AdvancedSettingsEditor()
    {
        InitializeComponent();
        _frequencyTable = FrequencyScales.Create(FrequencyScales.ScaleKind.ThirdOctave);
        // The lower box leaves out the top band and the upper box leaves out the bottom band, so
        // both hold Count - 1 items.
        for (int index = 0; index < _frequencyTable.Count; index++)
        {
            if (index < _frequencyTable.Count - 1)
            {
                _comboBoxLowerFrequency.Items.Add(((IFrequencyScale)_frequencyTable).GetLabel(index, true, true));
            }
            if (index > 0)
            {
                _comboBoxUpperFrequency.Items.Add(((IFrequencyScale)_frequencyTable).GetLabel(index, true, true));
            }
        }
        // Each assignment fires its SelectedIndexChanged handler, which copies the index into
        // _lowerIndex or _upperIndex. The lower box is set while the upper box still has no
        // selection (-1), so no clamping applies. The defaults span table entries 4 to 28.
        _comboBoxLowerFrequency.SelectedIndex = 4;
        _comboBoxUpperFrequency.SelectedIndex = 27;
        // The check box starts unchecked, so this call hides the group box and shrinks the control
        // to the check box.
        OnAdvancedCheckedChanged(null, null);
    }
    public double ReceiverLineDensity
    {
        get
        {
            return _resolution;
        }
        set
        {
            lock (_lock)
            {
                _resolution = value;
                // Moves the track bar to the step nearest the new value, on the UI thread.
                UiDispatcher.Invoke(UpdateResolution);
            }
        }
    }
    private readonly object _lock = new object();
    /// <summary>
    /// MaxGain matches the radio button that the designer checks by default.
    /// </summary>
    private FilterNormalizationMode _normalizationMode = FilterNormalizationMode.MaxGain;
    public FilterNormalizationMode FilterNormalizationMode
    {
        get
        {
            return _normalizationMode;
        }
        set
        {
            lock (_lock)
            {
                _normalizationMode = value;
                UiDispatcher.Invoke(UpdateNormalizationMode);
            }
        }
    }
    public ICollection<string> ReferenceReceiverNames
    {
        get
        {
            return _referenceReceivers;
        }
        set
        {
            lock (_lock)
            {
                _referenceReceivers = value;
                UiDispatcher.Invoke(UpdateReferenceReceivers);
            }
        }
    }
    public int SelectedReferenceReceiverIndex
    {
        get
        {
            return _referenceReceiverIndex;
        }
        set
        {
            lock (_lock)
            {
                // An equal value skips the UI update. The combo must already hold an item at this
                // index, otherwise setting SelectedIndex throws.
                if (_referenceReceiverIndex != value)
                {
                    _referenceReceiverIndex = value;
                    UiDispatcher.Invoke(UpdateReferenceReceiverIndex);
                }
            }
        }
    }
    public Tuple<double, double> OptimizationFrequencyRange
    {
        get
        {
            lock (_lock)
            {
                // The lower index maps straight to the table, while the upper index is shifted up
                // one entry. With the default indices 4 and 27, this returns the frequencies of
                // table entries 4 and 28.
                return new Tuple<double, double>(LowerIndexToFrequency(_lowerIndex), UpperIndexToFrequency(_upperIndex));
            }
        }
        set
        {
            lock (_lock)
            {
                // Each frequency snaps to its nearest table entry and is clamped to its combo's
                // items. Both fields are set before the UI update, so the change handlers that
                // update fires raise no PropertyChanged.
                _lowerIndex = FrequencyToLowerIndex(value.Item1);
                _upperIndex = FrequencyToUpperIndex(value.Item2);
                UiDispatcher.Invoke(UpdateFrequencyRange);
            }
        }
    }
    private PropertyChangedEventHandler _propertyChanged;
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            // Lock-free subscription: the handler is combined with the delegate just read, and the
            // loop retries if another thread replaced _propertyChanged before the CompareExchange.
            System.ComponentModel.PropertyChangedEventHandler original, combined;
            var current = _propertyChanged;
            do
            {
                original = current;
                combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, original);
            } while (current != original);
        }
        remove
        {
            // Uses the same retry loop as add, but removes the handler instead of combining it.
            System.ComponentModel.PropertyChangedEventHandler original, combined;
            var current = _propertyChanged;
            do
            {
                original = current;
                combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, original);
            } while (current != original);
        }
    }
    public object GetView()
    {
        return this;
    }
    public void SetReferenceReceiversAvailable(bool enabled)
    {
        // Chooses the method on the calling thread, then runs it on the UI thread.
        UiDispatcher.Invoke(enabled ? (Action)EnableReferenceReceivers : DisableReferenceReceivers);
    }
    private void UpdateResolution()
    {
        lock (_lock)
        {
            // Setting Value in code does not raise Scroll, so OnResolutionScroll is not
            // re-entered.
            _trackBarResolution.Value = ResolutionToTrackBar(_resolution);
        }
    }
    private void EnableReferenceReceivers()
    {
        // Refills the list and reselects the stored index. ReferenceReceiverNames must be set
        // first, because a null list fails in the foreach.
        UpdateReferenceReceivers();
        UpdateReferenceReceiverIndex();
        // The combo is enabled only while reference-receiver mode is the checked mode.
        if (_radioButtonReferenceReceiver.Checked)
        {
            _comboBoxReferenceReceivers.Enabled = true;
        }
        _radioButtonReferenceReceiver.Enabled = true;
    }
    private void DisableReferenceReceivers()
    {
        _comboBoxReferenceReceivers.Items.Clear();
        // A single placeholder item replaces the receiver list.
        _comboBoxReferenceReceivers.Items.Add(BRASATRA.Simulation.SoundSystemOptimization.GUI.WinFormsG.Properties.Resources.NoReferenceReceiver);
        // The combo is disabled before the selection changes, so OnReferenceReceiverSelected
        // records index 0 without raising PropertyChanged.
        _comboBoxReferenceReceivers.Enabled = false;
        _comboBoxReferenceReceivers.SelectedIndex = 0;
        // A mode that can no longer be used falls back to global EQ. OnGlobalEqCheckedChanged then
        // updates _normalizationMode and reports the change.
        if (_radioButtonReferenceReceiver.Checked)
        {
            _radioButtonGlobalEQ.Checked = true;
        }
        _radioButtonReferenceReceiver.Enabled = false;
    }
    private void UpdateNormalizationMode()
    {
        lock (_lock)
        {
            // Checking a button here fires its CheckedChanged handler, which sees the mode already
            // set and raises nothing. A value outside the four cases leaves the buttons unchanged.
            switch (_normalizationMode)
            {
                case FilterNormalizationMode.MaxGain:
                    _radioButtonMaxGain.Checked = true;
                    break;
                case FilterNormalizationMode.GlobalEq:
                    _radioButtonGlobalEQ.Checked = true;
                    break;
                case FilterNormalizationMode.GlobalEqWithRolloff:
                    _radioButtonGlobalEQWithRolloff.Checked = true;
                    break;
                case FilterNormalizationMode.ReferenceReceiver:
                    _radioButtonReferenceReceiver.Checked = true;
                    break;
            }
        }
    }
    private void UpdateReferenceReceivers()
    {
        _comboBoxReferenceReceivers.Items.Clear();
        foreach (string receiver in _referenceReceivers)
        {
            _comboBoxReferenceReceivers.Items.Add(receiver);
        }
    }
    private void UpdateReferenceReceiverIndex()
    {
        _comboBoxReferenceReceivers.SelectedIndex = _referenceReceiverIndex;
    }
    private double LowerIndexToFrequency(int index)
    {
        return ((IFrequencyScale)_frequencyTable).GetFrequency(index);
    }
    private int FrequencyToLowerIndex(double frequency)
    {
        // NearestIndex can return the top band, which the lower box lacks, so the result is
        // clamped to the last lower item.
        int index = _frequencyTable.NearestIndex(frequency);
        return Math.Max(0, Math.Min(index, _comboBoxLowerFrequency.Items.Count - 1));
    }
    private double UpperIndexToFrequency(int index)
    {
        return ((IFrequencyScale)_frequencyTable).GetFrequency(index + 1);
    }
    private int FrequencyToUpperIndex(double frequency)
    {
        // Example: a frequency nearest table entry 10 gives upper index 9, and that item displays
        // entry 10. The bottom entry gives -1, which is clamped to 0.
        int index = _frequencyTable.NearestIndex(frequency) - 1;
        return Math.Max(0, Math.Min(index, _comboBoxUpperFrequency.Items.Count - 1));
    }
    private void UpdateFrequencyRange()
    {
        lock (_lock)
        {
            // Lower is set first when its selection moves down or stays put, and upper first when
            // lower moves up. The fields already hold the targets, so the handlers fired here find
            // no difference.
            if (_comboBoxLowerFrequency.SelectedIndex >= _lowerIndex)
            {
                _comboBoxLowerFrequency.SelectedIndex = _lowerIndex;
                _comboBoxUpperFrequency.SelectedIndex = _upperIndex;
            }
            else
            {
                _comboBoxUpperFrequency.SelectedIndex = _upperIndex;
                _comboBoxLowerFrequency.SelectedIndex = _lowerIndex;
            }
        }
    }
    private double TrackBarToResolution(int position)
    {
        // Steps 0 to 4 give 0.25, 1, 4, 16 and 64.
        return 0.25 * Math.Pow(4.0, position);
    }
    private int ResolutionToTrackBar(double resolution)
    {
        // Inverse of TrackBarToResolution, rounded to the nearest step. For example, 10 gives
        // log4(40) ≈ 2.66, which rounds to step 3. The result is clamped to 0..Maximum.
        int position = (int)Math.Round(Math.Log(resolution * 4.0, 4.0));
        return Math.Max(0, Math.Min(position, _trackBarResolution.Maximum));
    }
    private void OnResolutionScroll(object sender, EventArgs e)
    {
        var changed = false;
        lock (_lock)
        {
            // _resolution is replaced, with the exact step value, only when the thumb sits on a
            // different step than the stored value maps to. An off-step value such as 10 therefore
            // survives until the thumb leaves step 3.
            if (ResolutionToTrackBar(_resolution) != _trackBarResolution.Value)
            {
                _resolution = TrackBarToResolution(_trackBarResolution.Value);
                changed = true;
            }
        }
        if (changed)
        {
            OnPropertyChanged("ReceiverLineDensity");
        }
    }
    private void OnLowerFrequencyChanged(object sender, EventArgs e)
    {
        var changed = false;
        lock (_lock)
        {
            if (_comboBoxLowerFrequency.SelectedIndex != _lowerIndex)
            {
                // Lower index above upper index means the lower band would reach or pass the upper
                // band. An upper index of -1 means the upper box has no selection yet.
                if (_comboBoxLowerFrequency.SelectedIndex > _comboBoxUpperFrequency.SelectedIndex && _comboBoxUpperFrequency.SelectedIndex != -1)
                {
                    // If the lower band is already at the cap, the selection is put back and the
                    // method returns with no event. Example: upper index 10, _lowerIndex 10, user
                    // picks 12, and the box returns to 10.
                    if (_lowerIndex == _comboBoxUpperFrequency.SelectedIndex)
                    {
                        _comboBoxLowerFrequency.SelectedIndex = _lowerIndex;
                        return;
                    }
                    // Otherwise the lower index is clamped to the upper index, which leaves one
                    // band between them. The assignment re-enters this handler, which now finds
                    // the values equal and does nothing.
                    _lowerIndex = _comboBoxUpperFrequency.SelectedIndex;
                    _comboBoxLowerFrequency.SelectedIndex = _lowerIndex;
                    changed = true;
                }
                else
                {
                    var index = _comboBoxLowerFrequency.SelectedIndex;
                    if (index != _lowerIndex)
                    {
                        _lowerIndex = index;
                        changed = true;
                    }
                }
            }
        }
        if (changed)
        {
            OnPropertyChanged("OptimizationFrequencyRange");
        }
    }
    private void OnUpperFrequencyChanged(object sender, EventArgs e)
    {
        var changed = false;
        lock (_lock)
        {
            if (_comboBoxUpperFrequency.SelectedIndex != _upperIndex)
            {
                // The user chose an upper band below the lower one, so it is pulled up to the
                // lower index. Example: lower 10, user picks 7, upper becomes 10, which is table
                // entry 11.
                if (_comboBoxLowerFrequency.SelectedIndex > _comboBoxUpperFrequency.SelectedIndex && _comboBoxUpperFrequency.SelectedIndex != -1)
                {
                    changed = _upperIndex != _comboBoxLowerFrequency.SelectedIndex;
                    _upperIndex = _comboBoxLowerFrequency.SelectedIndex;
                    _comboBoxUpperFrequency.SelectedIndex = _upperIndex;
                }
                // After a clamp this comparison is equal; without a clamp it takes the new
                // selection.
                var index = _comboBoxUpperFrequency.SelectedIndex;
                if (index != _upperIndex)
                {
                    _upperIndex = index;
                    changed = true;
                }
            }
        }
        if (changed)
        {
            OnPropertyChanged("OptimizationFrequencyRange");
        }
    }
    /// <summary>
    /// CheckedChanged fires both when a button leaves the checked state and when it enters it. Each
    /// mode handler acts only on its own check and only when the mode differs, so checks made by
    /// UpdateNormalizationMode stay silent. This handler also keeps the receiver combo enabled only
    /// while its button is checked.
    /// </summary>
    private void OnReferenceReceiverCheckedChanged(object sender, EventArgs e)
    {
        lock (_lock)
        {
            if (_radioButtonReferenceReceiver.Checked)
            {
                _comboBoxReferenceReceivers.Enabled = true;
                if (_normalizationMode != FilterNormalizationMode.ReferenceReceiver)
                {
                    _normalizationMode = FilterNormalizationMode.ReferenceReceiver;
                    OnPropertyChanged("FilterNormalizationMode");
                }
            }
            else
            {
                _comboBoxReferenceReceivers.Enabled = false;
            }
        }
    }
    private void OnGlobalEqCheckedChanged(object sender, EventArgs e)
    {
        lock (_lock)
        {
            if (_radioButtonGlobalEQ.Checked && _normalizationMode != FilterNormalizationMode.GlobalEq)
            {
                _normalizationMode = FilterNormalizationMode.GlobalEq;
                OnPropertyChanged("FilterNormalizationMode");
            }
        }
    }
    private void OnGlobalEqWithRolloffCheckedChanged(object sender, EventArgs e)
    {
        lock (_lock)
        {
            if (_radioButtonGlobalEQWithRolloff.Checked && _normalizationMode != FilterNormalizationMode.GlobalEqWithRolloff)
            {
                _normalizationMode = FilterNormalizationMode.GlobalEqWithRolloff;
                OnPropertyChanged("FilterNormalizationMode");
            }
        }
    }
    private void OnMaxGainCheckedChanged(object sender, EventArgs e)
    {
        lock (_lock)
        {
            if (_radioButtonMaxGain.Checked && _normalizationMode != FilterNormalizationMode.MaxGain)
            {
                _normalizationMode = FilterNormalizationMode.MaxGain;
                OnPropertyChanged("FilterNormalizationMode");
            }
        }
    }
    private void OnReferenceReceiverSelected(object sender, EventArgs e)
    {
        if (_referenceReceiverIndex != _comboBoxReferenceReceivers.SelectedIndex)
        {
            _referenceReceiverIndex = _comboBoxReferenceReceivers.SelectedIndex;
            // Selection changes made while the combo is disabled, such as selecting the
            // placeholder, update the field but are not reported.
            if (_comboBoxReferenceReceivers.Enabled)
            {
                OnPropertyChanged("SelectedReferenceReceiverIndex");
            }
        }
    }
    private void OnPropertyChanged(string propertyName)
    {
        // Copied to a local so that the null check and the call use the same delegate, even if a
        // handler is removed meanwhile.
        PropertyChangedEventHandler handler = _propertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    private void OnAdvancedCheckedChanged(object sender, EventArgs e)
    {
        ShowAdvanced(_checkBoxAdvanced.Checked);
    }
    private void ShowAdvanced(bool visible)
    {
        _groupBox.Visible = visible;
        UpdateHeight();
    }
    private void UpdateHeight()
    {
        // Expanded, the control ends 3 pixels below the group box; collapsed, it ends 8 pixels
        // below the check box.
        if (_checkBoxAdvanced.Checked)
        {
            Height = _groupBox.Bottom + 3;
        }
        else
        {
            Height = _checkBoxAdvanced.Bottom + 8;
        }
    }
}
