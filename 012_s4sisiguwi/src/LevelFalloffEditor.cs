/*
 * Edits a level decrease per doubling of distance, in dB, by mapping it onto five named presets:
 * none (0), standard (4.5), and three others offered in a combo box. The factory, exported for
 * composition, creates the editor. The setter stores the value, then on the UI thread checks the
 * radio button, and for the others the combo item, of the nearest preset. User choices write the
 * preset value back and raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using s4gwe;
using IEditorFactory = s4sisigui.IDataObjectProvider;
using ILevelFalloffView = s4sisigui.ILevelDecreaseEditor;

[System.ComponentModel.Composition.Export]
public class LevelFalloffEditorFactory : IEditorFactory
{
    public ILevelFalloffView CreateLevelDecreaseEditor()
    {
        return new LevelFalloffEditor();
    }
}
public partial class LevelFalloffEditor : UserControl, ILevelFalloffView
{
    private PropertyChangedEventHandler _propertyChanged;
    private const string NoneKey = "None";
    private const string StandardDecreaseKey = "StandardDecrease";
    private readonly Dictionary<string, double> _presets;
    private double _levelDecrease;
    public LevelFalloffEditor()
    {
        InitializeComponent();
        _presets = new Dictionary<string, double>();
        _presets[NoneKey] = 0.0;
        _presets[StandardDecreaseKey] = 4.5;
        _presets["1.5 dB"] = 1.5;
        _presets["3.0 dB"] = 3.0;
        _presets["6.0 dB"] = 6.0;
        // Only the presets without their own radio button go into the combo.
        foreach (string key in _presets.Keys)
        {
            if (key != NoneKey && key != StandardDecreaseKey)
            {
                _comboBoxOther.Items.Add(key);
            }
        }
        // Fires OnOtherSelected, which sets _levelDecrease to the second combo entry. The call
        // that follows disables the combo, because no radio button is checked yet.
        _comboBoxOther.SelectedIndex = 1;
        OnOtherCheckedChanged(null, null);
    }
    public bool IsUniform
    {
        get
        {
            // Always reports uniform; assigned values are ignored.
            return true;
        }
        set
        {
        }
    }
    private readonly object _lock = new object();
    public double LevelDecreasePerDoublingDistance
    {
        get
        {
            return _levelDecrease;
        }
        set
        {
            lock (_lock)
            {
                _levelDecrease = value;
                UiDispatcher.Invoke(UpdateControls);
            }
        }
    }
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler original, combined;
            var current = _propertyChanged;
            do
            {
                original = current;
                combined = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, original);
            } while (current != original);
        }
        remove
        {
            PropertyChangedEventHandler original, combined;
            var current = _propertyChanged;
            do
            {
                original = current;
                combined = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, original);
            } while (current != original);
        }
    }
    public object GetView()
    {
        return this;
    }
    private void UpdateControls()
    {
        lock (_lock)
        {
            // Finds the nearest preset by absolute difference, and the strict < keeps the first
            // key found on a tie. Example: 2.0 is 0.5 from 1.5 dB and farther from every other
            // preset, so 1.5 dB wins.
            double smallestDifference = 1e99;
            string closestKey = "";
            foreach (string key in _presets.Keys)
            {
                double difference = Math.Abs(_levelDecrease - _presets[key]);
                if (difference < smallestDifference)
                {
                    smallestDifference = difference;
                    closestKey = key;
                }
            }
            // Checking a button that was not already checked fires its handler, which overwrites
            // _levelDecrease with the preset value and raises PropertyChanged, so 2.0 becomes 1.5.
            // If no control changes, the unsnapped value stays.
            if (closestKey == NoneKey)
            {
                _radioButtonNoneDecrease.Checked = true;
            }
            else if (closestKey == StandardDecreaseKey)
            {
                _radioButtonStandardDecrease.Checked = true;
            }
            else
            {
                _radioButtonOther.Checked = true;
                _comboBoxOther.SelectedIndex = _comboBoxOther.Items.IndexOf(closestKey);
            }
        }
    }
    private void OnPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = _propertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    private void OnNoneDecreaseCheckedChanged(object sender, EventArgs e)
    {
        // CheckedChanged also fires when this button is unchecked; only the checked state writes a
        // value.
        if (_radioButtonNoneDecrease.Checked)
        {
            _levelDecrease = _presets[NoneKey];
            OnPropertyChanged("LevelDecreasePerDoublingDistance");
        }
    }
    private void OnStandardDecreaseCheckedChanged(object sender, EventArgs e)
    {
        if (_radioButtonStandardDecrease.Checked)
        {
            _levelDecrease = _presets[StandardDecreaseKey];
            OnPropertyChanged("LevelDecreasePerDoublingDistance");
        }
    }
    private void OnOtherCheckedChanged(object sender, EventArgs e)
    {
        // Enabling the combo applies its current item at once.
        _comboBoxOther.Enabled = _radioButtonOther.Checked;
        if (_comboBoxOther.Enabled)
        {
            OnOtherSelected(null, null);
        }
    }
    private void OnOtherSelected(object sender, EventArgs e)
    {
        // Needs a selected item, because a null key makes the dictionary lookup throw.
        _levelDecrease = _presets[(string)_comboBoxOther.SelectedItem];
        OnPropertyChanged("LevelDecreasePerDoublingDistance");
    }
}
