/*
 * A small control that shows one area's name and lets the user classify the area as audience,
 * non-audience or excluded with three radio buttons. It copies AreaName and AreaType from the
 * supplied settings into fields and renders them. It also listens to the settings' PropertyChanged
 * so it can refresh on the UI thread. Any radio change is read back into _areaType and written to
 * the settings, and SetAreaSettings moves the subscription to another settings object.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using s4gwe;
using IAreaSettings = s4sisigui.IAreaTargetInfo;
using AreaType = s4sisigui.AreaKind;

internal partial class AreaSettingsEditor : UserControl
{
    private IAreaSettings _areaSettings;
    public AreaSettingsEditor(IAreaSettings areaSettings)
    {
        // areaSettings must be non-null. The controls are filled before the subscription is made.
        _areaSettings = areaSettings;
        InitializeComponent();
        ReadSettings();
        UpdateControls();
        _areaSettings.PropertyChanged += OnSettingsPropertyChanged;
    }
    private readonly object _lock = new object();
    private string _name = "";
    private AreaType _areaType;
    public void SetAreaSettings(IAreaSettings areaSettings)
    {
        lock (_lock)
        {
            // Passing the same object does nothing. A null new value fails when subscribing.
            if (_areaSettings != areaSettings)
            {
                if (_areaSettings != null)
                {
                    _areaSettings.PropertyChanged -= OnSettingsPropertyChanged;
                }
                _areaSettings = areaSettings;
                _areaSettings.PropertyChanged += OnSettingsPropertyChanged;
                ReadSettings();
                UpdateControls();
            }
        }
    }
    private void ReadSettings()
    {
        _name = _areaSettings.AreaName;
        _areaType = _areaSettings.AreaType;
    }
    private void WriteSettings()
    {
        _areaSettings.AreaType = _areaType;
    }
    private void ReadRadioButtons()
    {
        if (_radioButtonNonAudience.Checked)
        {
            _areaType = AreaType.NonAudience;
        }
        else if (_radioButtonExclude.Checked)
        {
            _areaType = AreaType.Exclude;
        }
        else
        {
            // Audience is the fallback whenever neither of the other two buttons is checked.
            _areaType = AreaType.Audience;
        }
    }
    private void UpdateControls()
    {
        lock (_lock)
        {
            _labelArea.Text = _name;
            // Checking a button fires its CheckedChanged handler, which writes the type back to
            // the settings. Any value other than NonAudience or Exclude shows as Audience.
            if (_areaType == AreaType.NonAudience)
            {
                _radioButtonNonAudience.Checked = true;
            }
            else if (_areaType == AreaType.Exclude)
            {
                _radioButtonExclude.Checked = true;
            }
            else
            {
                _radioButtonAudience.Checked = true;
            }
        }
    }
    private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Only name and type are displayed. The listed properties are ignored, and any other
            // property name throws.
            case "Name":
                _name = _areaSettings.AreaName;
                UiDispatcher.Invoke(UpdateControls);
                break;
            case "AreaType":
                _areaType = _areaSettings.AreaType;
                UiDispatcher.Invoke(UpdateControls);
                break;
            case "Weight":
            case "RelativeTargetLevel":
            case "LevelDecreasePerDoublingDistance":
            case "LevelDecreaseFromFrontToBack":
            case "CoherentChannelNames":
            case "CoherentChannelGroupAssign":
                break;
            default:
                throw new Exception("Unknown property changed(ASE): " + e.PropertyName);
        }
    }
    private void OnAudienceCheckedChanged(object sender, EventArgs e)
    {
        ReadRadioButtons();
        WriteSettings();
    }
    private void OnNonAudienceCheckedChanged(object sender, EventArgs e)
    {
        ReadRadioButtons();
        WriteSettings();
    }
    private void OnExcludeCheckedChanged(object sender, EventArgs e)
    {
        ReadRadioButtons();
        WriteSettings();
    }
}
