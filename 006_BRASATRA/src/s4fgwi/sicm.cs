using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace s4fgwi
{
    // Dialog zur Eingebe der Filtergenerationseinstellungen.
    public class sicm : Form, BRASATRA.Focus.GUI.Interfaces.IFirGenerationSettingsDialog
    {
        // Wird auf true gesetzt wenn die Formelemente vollständig sind.
        private bool _isComplete;

        // Wird auf true gesetzt, wenn der Dialog geschlossen wird.
        private bool _isClosing;

        // Das obere Fenster.
        private Control _upperControl;

        // Das untere Fenster.
        private Control _lowerControl;

        // Hilfsvariable um die initiale Größe des Forms zu halten.
        private bool _captureSize;

        // Wird true gesetzt wenn der Fokus auf ein ungültiges Eingabefeld erzwungen wird.
        private bool _focusForced;

        // Occurs when the user accepts the settings.
        public event Action SettingsAccepted;

        // Occurs when the user cancels or closes the dialog.
        public event Action SettingsCancelled;

        // Fired when the the selected sample rate changed.
        public event Action SampleRateChanged;

        // Occurs when the number of filter taps changed.
        public event Action NumTapsChanged;

        // Initializes a new instance of the filter generation settings form.
        public sicm()
        {
            InitializeComponent();
            _panelContent.SizeChanged += _panelContent_SizeChanged;
            _buttonOK.LocationChanged += _buttonOK_LocationChanged;
            this.SizeChanged += sicm_SizeChanged;

            // We enforce a dot for the system.
            _numberFormat.NumberDecimalSeparator = ".";
        }

        // Gets or sets the output frame rate in Hertz.
        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
                UpdateSampleRateControls();
            }
        }
        private double _sampleRate = 48000.0;

        // Gets or sets the number of filter taps.
        public int NumTaps
        {
            get
            {
                return _numTaps;
            }
            set
            {
                _numTaps = value;
                UpdateTapsControl();
            }
        }
        private int _numTaps = 256;

        // Shows the modal settings dialog.
        public void ShowSettingsDialog()
        {
            ShowDialog();
        }

        // Sets the UI form element presenting the filter settings.
        public void SetUpperControl(object control)
        {
            _upperControl = (Control)control;
            _upperControl.TabStop = true;
            _upperControl.TabIndex = 0;
            _panelContent.Controls.Add(_upperControl);
            _upperControl.Dock = DockStyle.Top;
            // Calls the parameterless overload that fits the panel height to the docked children,
            // not the SizeChanged handler.
            _panelContent_SizeChanged();
        }

        // Sets the UI form element presenting the matching end settings.
        public void SetLowerControl(object control)
        {
            _lowerControl = (Control)control;
            _lowerControl.TabStop = true;
            _lowerControl.TabIndex = 1;
            _panelContent.Controls.Add(_lowerControl);
            _lowerControl.Dock = DockStyle.Top;
            if (_upperControl != null)
            {
                // The upper control is removed and added again after the lower one; with both
                // docked to the top, the control added last is placed topmost, so the upper
                // control ends up above the lower control whichever setter ran first.
                _panelContent.Controls.Remove(_upperControl);
                SetUpperControl(_upperControl);
            }
            _panelContent_SizeChanged();
        }

        // Signals the settings that the dialog is complete and can be closed.
        public void Complete()
        {
            // Set before the _isClosing check, so a call made during FormClosing still lets that
            // same close go through.
            _isComplete = true;
            if (_isClosing)
            {
                return;
            }
            Close();
        }

        // Pushes the size of the child controls to this window.
        private void _panelContent_SizeChanged()
        {
            if (_upperControl == null)
            {
                return;
            }
            // Both children are docked to the top and the upper one is above, so the lower
            // control's bottom is the content height whenever it exists.
            int bottom = _upperControl.Bottom;
            if (_lowerControl != null)
            {
                bottom = _lowerControl.Bottom;
            }

            // Sizing the panel raises its SizeChanged event, which moves the buttons; moving OK
            // then resizes the form. Changing this height therefore changes the whole dialog
            // height.
            _panelContent.Height = bottom;
        }

        // Sets the sample rate options to the belonging controls.
        private void UpdateSampleRateControls()
        {
            // Exact comparison; only the exact preset values select their radio buttons. Any other
            // value, including 44100, goes through the custom box.
            if (_sampleRate == 48000.0)
            {
                _radioButton48kHz.Checked = true;
                return;
            }
            if (_sampleRate == 96000.0)
            {
                _radioButton96kHz.Checked = true;
                return;
            }
            // The custom value is stored before the radio button is checked, because its
            // CheckedChanged handler copies _customSampleRate into _sampleRate.
            _customSampleRate = _sampleRate;
            _textBoxCustom.Text = _customSampleRate.ToString();
            _radioButtonCustom.Checked = true;
        }

        // Sets the tap options to the belonging controls.
        private void UpdateTapsControl()
        {
            _textBoxTaps.Text = _numTaps.ToString();
        }

        // Moves the buttons below the content container.
        private void _panelContent_SizeChanged(object sender, EventArgs e)
        {
            // The buttons sit 4 pixels below the content panel; for example, a panel bottom of 200
            // puts both buttons at y = 204.
            int top = _panelContent.Bottom + 4;
            _buttonOK.Location = new Point(_buttonOK.Location.X, top);
            _buttonCancel.Location = new Point(_buttonCancel.Location.X, top);
        }

        // Pushes the size of the whole form to this window.
        private void _buttonOK_LocationChanged(object sender, EventArgs e)
        {
            // This flag tells the form's SizeChanged handler to record the size that results from
            // this change as the minimum size.
            _captureSize = true;
            // Keeps a 12 pixel margin below the OK button; for example, a button bottom of 229
            // gives a client height of 241.
            ClientSize = new Size(ClientSize.Width, _buttonOK.Bottom + 12);
        }

        // Captures the initial size and sets it as minimum size for the settings window.
        private void sicm_SizeChanged(object sender, EventArgs e)
        {
            if (!_captureSize)
            {
                return;
            }
            // Only sizes that come from moving the buttons become the minimum, so the user cannot
            // shrink the form below the content. Other resizes are ignored.
            this.MinimumSize = Size;
            _captureSize = false;
        }

        // Notifies the cancellation and keeps the dialog open until it is signalled as complete.
        private void sicm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Once the owner has called Complete, the close goes through unhindered; nothing here
            // resets _isComplete, so every later close is also allowed.
            if (_isComplete)
            {
                // We are done. Close and release.
                return;
            }
            else
            {
                // _isClosing stays true while the cancel handlers run, so a call to Complete from
                // inside them only marks the dialog complete and does not call Close again while a
                // close is already in progress.
                _isClosing = true;
                OnSettingsCancelled();
                _isClosing = false;

                // If no handler called Complete during the cancel notification, the close is vetoed
                // and the dialog stays open until the owner signals completion.
                if (!_isComplete)
                {
                    e.Cancel = true;
                }
            }
        }

        // Validates the input fields and accepts the settings.
        private void _buttonOK_Click(object sender, EventArgs e)
        {
            if (_radioButtonCustom.Checked)
            {
                // The Leave handlers are called directly to validate; a failed check sets
                // _focusForced and moves focus to the bad field, and then acceptance is skipped.
                _textBoxCustom_Leave(null, null);
                if (_focusForced)
                {
                    return;
                }
            }

            // The taps field is always checked, even when a preset sample rate is selected.
            _textBoxTaps_Leave(null, null);
            if (_focusForced)
            {
                return;
            }

            OnSettingsAccepted();
        }

        // Cancels the settings.
        private void _buttonCancel_Click(object sender, EventArgs e)
        {
            // In a modal dialog the button's DialogResult closes the form and FormClosing notifies.
            if (Modal)
            {
                return;
            }
            OnSettingsCancelled();
        }

        // Fires the event that the settings are accepted.
        private void OnSettingsAccepted()
        {
            SettingsAccepted?.Invoke();
        }

        // Fires the event that the settings are cancelled.
        private void OnSettingsCancelled()
        {
            SettingsCancelled?.Invoke();
        }

        // Fires the event of the sample rate has changed.
        private void OnSampleRateChanged()
        {
            SampleRateChanged?.Invoke();
        }

        // Fires the event of the number of taps has changed.
        private void OnNumTapsChanged()
        {
            NumTapsChanged?.Invoke();
        }

        // Sets the sample rate to 48 kHz.
        private void _radioButton48kHz_CheckedChanged(object sender, EventArgs e)
        {
            if (!_radioButton48kHz.Checked)
            {
                return;
            }
            _sampleRate = _constSampleRate48kHz;
            _textBoxCustom.Enabled = false;

            OnSampleRateChanged();
        }
        private const double _constSampleRate48kHz = 48000.0;
        private const double _constSampleRate96kHz = 96000.0;

        // Sets the sample rate to 96 kHz.
        private void _radioButton96kHz_CheckedChanged(object sender, EventArgs e)
        {
            if (!_radioButton96kHz.Checked)
            {
                return;
            }
            _sampleRate = _constSampleRate96kHz;
            _textBoxCustom.Enabled = false;
            OnSampleRateChanged();
        }

        // Enables the custom text box and sets the custom sample rate.
        private void _radioButtonCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (!_radioButtonCustom.Checked)
            {
                return;
            }
            _sampleRate = _customSampleRate;
            _textBoxCustom.Enabled = true;
            OnSampleRateChanged();
        }

        // Sets and ensures the "custom" text box.
        private void _textBoxCustom_Leave(object sender, EventArgs e)
        {
            // A comma is turned into a dot, and _numberFormat uses a dot separator, so either
            // separator parses the same way whatever the thread culture. Zero, negative or
            // unparsable input keeps the previous value and puts focus back on the box.
            bool parsed = double.TryParse(_textBoxCustom.Text.Replace(",", "."), NumberStyles.Float, _numberFormat, out double value);
            if (parsed)
            {
                if (value > 0)
                {
                    _focusForced = false;
                    _customSampleRate = value;
                }
                else
                {
                    CTRL_textBoxCustom();
                    return;
                }
            }
            else
            {
                CTRL_textBoxCustom();
                return;
            }

            // Raises the sample rate change through the custom radio button handler, which does
            // nothing unless the custom option is checked.
            _radioButtonCustom_CheckedChanged(null, null);
        }
        private readonly NumberFormatInfo _numberFormat = new NumberFormatInfo();
        /// <summary>
        /// Starting value for the custom rate before any valid input. It becomes the sample rate if
        /// the custom option is chosen first.
        /// </summary>
        private double _customSampleRate = 44.1e+3;

        // Handles the return key and sets the custom sample rate.
        private void _textBoxCustom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue != (int)Keys.Return)
            {
                return;
            }

            bool parsed = double.TryParse(_textBoxCustom.Text.Replace(",", "."), NumberStyles.Float, _numberFormat, out double value);
            if (parsed)
            {
                if (value > 0)
                {
                    _focusForced = false;
                    _customSampleRate = value;
                    _radioButtonCustom_CheckedChanged(null, null);
                    // Moving focus away after Enter raises Leave, which parses the value again.
                    _buttonOK.Focus();
                }
                else
                {
                    CTRL_textBoxCustom();
                }
            }
            else
            {
                CTRL_textBoxCustom();
                return;
            }
        }

        // Selects the input text inside the custom sample rate box.
        private void CTRL_textBoxCustom()
        {
            _textBoxCustom.Focus();
            _textBoxCustom.SelectAll();
            _focusForced = true;
        }

        // Ensures the number of taps text field.
        private void _textBoxTaps_Leave(object sender, EventArgs e)
        {
            // Parsed with the current culture, unlike the custom sample rate. Zero, negative or
            // unparsable input keeps the previous tap count.
            bool parsed = int.TryParse(_textBoxTaps.Text, out int value);
            if (parsed)
            {
                if (value > 0)
                {
                    _focusForced = false;
                    _numTaps = value;
                    // A valid value checked from the OK click moves focus to OK; when OK is clicked
                    // the Leave event for this box may also run before the click handler.
                    if (sender == null)
                    {
                        _buttonOK.Focus();
                    }
                }
                else
                {
                    CTRL_textBoxTaps();
                    return;
                }
            }
            else
            {
                CTRL_textBoxTaps();
                return;
            }

            OnNumTapsChanged();
        }

        // Handles the return key and sets the input of the number of taps.
        private void _textBoxTaps_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue != (int)Keys.Return)
            {
                return;
            }

            // Unlike the custom box, Enter here keeps focus in the field and fires the change
            // event directly.
            bool parsed = int.TryParse(_textBoxTaps.Text, out int value);
            if (parsed)
            {
                if (value > 0)
                {
                    _focusForced = false;
                    _numTaps = value;
                    OnNumTapsChanged();
                }
                else
                {
                    CTRL_textBoxTaps();
                    return;
                }
            }
            else
            {
                CTRL_textBoxTaps();
                return;
            }
        }

        // Selects the input text inside the number of taps box.
        private void CTRL_textBoxTaps()
        {
            _textBoxTaps.Focus();
            _textBoxTaps.SelectAll();
            _focusForced = true;
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposal)
        {
            if (disposal && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposal);
        }

        // Builds controls and arranges them in a grid.
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(sicm));
            _buttonCancel = new Button();
            _buttonOK = new Button();
            _panelFilterGenerationSettings = new Panel();
            _labelSampleRate = new Label();
            _radioButton48kHz = new RadioButton();
            _radioButton96kHz = new RadioButton();
            _radioButtonCustom = new RadioButton();
            _textBoxCustom = new TextBox();
            _labelHz = new Label();
            _panelNumTaps = new Panel();
            _labelNumTaps = new Label();
            _textBoxTaps = new TextBox();
            _panelContent = new Panel();
            _panelFilterGenerationSettings.SuspendLayout();
            _panelNumTaps.SuspendLayout();
            SuspendLayout();
            // 
            // _buttonCancel
            // 
            _buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(_buttonCancel, "_buttonCancel");
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.UseVisualStyleBackColor = true;
            _buttonCancel.Click += _buttonCancel_Click;
            // 
            // _buttonOK
            // 
            resources.ApplyResources(_buttonOK, "_buttonOK");
            _buttonOK.Name = "_buttonOK";
            _buttonOK.UseVisualStyleBackColor = true;
            _buttonOK.Click += _buttonOK_Click;
            // 
            // panel1
            // 
            _panelFilterGenerationSettings.Controls.Add(_labelSampleRate);
            _panelFilterGenerationSettings.Controls.Add(_radioButton48kHz);
            _panelFilterGenerationSettings.Controls.Add(_radioButton96kHz);
            _panelFilterGenerationSettings.Controls.Add(_radioButtonCustom);
            _panelFilterGenerationSettings.Controls.Add(_textBoxCustom);
            _panelFilterGenerationSettings.Controls.Add(_labelHz);
            resources.ApplyResources(_panelFilterGenerationSettings, "panel1");
            _panelFilterGenerationSettings.Name = "panel1";
            _panelFilterGenerationSettings.TabStop = true;
            // 
            // _labelSampleRate
            // 
            resources.ApplyResources(_labelSampleRate, "_labelSampleRate");
            _labelSampleRate.Name = "_labelSampleRate";
            // 
            // _radioButton48kHz
            // 
            resources.ApplyResources(_radioButton48kHz, "_radioButton48kHz");
            _radioButton48kHz.Checked = true;
            _radioButton48kHz.Name = "_radioButton48kHz";
            _radioButton48kHz.TabStop = true;
            _radioButton48kHz.UseVisualStyleBackColor = true;
            _radioButton48kHz.CheckedChanged += _radioButton48kHz_CheckedChanged;
            // 
            // _radioButton96kHz
            // 
            resources.ApplyResources(_radioButton96kHz, "_radioButton96kHz");
            _radioButton96kHz.Name = "_radioButton96kHz";
            _radioButton96kHz.TabStop = true;
            _radioButton96kHz.UseVisualStyleBackColor = true;
            _radioButton96kHz.CheckedChanged += _radioButton96kHz_CheckedChanged;
            // 
            // _radioButtonCustom
            // 
            resources.ApplyResources(_radioButtonCustom, "_radioButtonCustom");
            _radioButtonCustom.Name = "_radioButtonCustom";
            _radioButtonCustom.TabStop = true;
            _radioButtonCustom.UseVisualStyleBackColor = true;
            _radioButtonCustom.CheckedChanged += _radioButtonCustom_CheckedChanged;
            // 
            // _textBoxCustom
            // 
            resources.ApplyResources(_textBoxCustom, "_textBoxCustom");
            _textBoxCustom.Name = "_textBoxCustom";
            _textBoxCustom.KeyDown += _textBoxCustom_KeyDown;
            _textBoxCustom.Leave += _textBoxCustom_Leave;
            // 
            // _labelHz
            // 
            resources.ApplyResources(_labelHz, "_labelHz");
            _labelHz.Name = "_labelHz";
            // 
            // panel2
            // 
            _panelNumTaps.Controls.Add(_labelNumTaps);
            _panelNumTaps.Controls.Add(_textBoxTaps);
            resources.ApplyResources(_panelNumTaps, "panel2");
            _panelNumTaps.Name = "panel2";
            _panelNumTaps.TabStop = true;
            // 
            // _labelNumTaps
            // 
            resources.ApplyResources(_labelNumTaps, "_labelNumTaps");
            _labelNumTaps.Name = "_labelNumTaps";
            // 
            // _textBoxTaps
            // 
            resources.ApplyResources(_textBoxTaps, "_textBoxTaps");
            _textBoxTaps.Name = "_textBoxTaps";
            _textBoxTaps.KeyDown += _textBoxTaps_KeyDown;
            _textBoxTaps.Leave += _textBoxTaps_Leave;
            // 
            // _panelContent
            // 
            resources.ApplyResources(_panelContent, "_panelContent");
            _panelContent.Name = "_panelContent";
            _panelContent.TabStop = true;
            // 
            // FIRGenerationSettingsEditor
            // 
            AcceptButton = _buttonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _buttonCancel;
            Controls.Add(_panelContent);
            Controls.Add(_panelNumTaps);
            Controls.Add(_panelFilterGenerationSettings);
            Controls.Add(_buttonCancel);
            Controls.Add(_buttonOK);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FIRGenerationSettingsEditor";
            FormClosing += sicm_FormClosing;
            _panelFilterGenerationSettings.ResumeLayout(false);
            _panelFilterGenerationSettings.PerformLayout();
            _panelNumTaps.ResumeLayout(false);
            _panelNumTaps.PerformLayout();
            ResumeLayout(false);
        }
        private IContainer components;
        private Button _buttonCancel;
        private Button _buttonOK;
        private Panel _panelFilterGenerationSettings;
        private Label _labelSampleRate;
        private RadioButton _radioButton48kHz;
        private RadioButton _radioButton96kHz;
        private RadioButton _radioButtonCustom;
        private TextBox _textBoxCustom;
        private Label _labelHz;
        private Panel _panelNumTaps;
        private Label _labelNumTaps;
        private TextBox _textBoxTaps;
        private Panel _panelContent;
    }
}
