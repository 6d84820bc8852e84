/*
 * A user control with a label, a drop-down of input configuration names and a panel that holds
 * filter settings views supplied by the caller. Programmatic updates to the list or the selection
 * run with the drop-down's SelectedIndexChanged handler detached. As a result, SelectionChanged
 * fires only for choices the user makes, and it reports the chosen name. The settings panel is
 * sized to the lowest bottom edge of its children. After load, each change in the panel's size
 * resets the control's own height to label plus drop-down plus panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Utils;
using EventUtils = Core.DelegateExtensions;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class InputConfigurationsEditorView : UserControl, IInputConfigurationsEditorView
    {
        private System.ComponentModel.IContainer components;
        private Label _labelInputConfiguration;
        private ComboBox _comboBoxAvailableInputConfigurations;
        private Panel _panelInputFilterSettings;
        private Panel _panelComboBox;

        public InputConfigurationsEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the drop-down's text when the user changes the selection;
        /// SetAvailableInputConfigurations and SetSelectedInputConfiguration do not raise it.
        /// </summary>
        public event Action<string> SelectionChanged;

        public void SetAvailableInputConfigurations(IEnumerable<string> newValue)
        {
            Action action = new Action(() =>
            {
                _comboBoxAvailableInputConfigurations.Items.Clear();
                _comboBoxAvailableInputConfigurations.Items.AddRange(newValue.Cast<object>().ToArray());
                // With zero or one entry there is nothing to choose, so the list is enabled only
                // when it has two or more entries.
                _comboBoxAvailableInputConfigurations.Enabled = _comboBoxAvailableInputConfigurations.Items.Count > 1;
            });
            SuppressSelectionChanged(action);
        }

        public void SetSelectedInputConfiguration(string newValue)
        {
            Action action = new Action(() =>
            {
                _comboBoxAvailableInputConfigurations.SelectedItem = newValue;
            });
            SuppressSelectionChanged(action);
        }

        public void SetInputFilterSettingsView(object inputFilterSettingsViewAsObject)
        {
            var inputFilterSettingsView = inputFilterSettingsViewAsObject as Control;

            // Top docking stacks controls in reverse z-order, so bringing the new view to the
            // front places it below any views added earlier.
            inputFilterSettingsView.Dock = DockStyle.Top;
            _panelInputFilterSettings.Controls.Add(inputFilterSettingsView);
            inputFilterSettingsView.BringToFront();

            ResizePanel();
        }

        public void ClearInputFilterSettingsPanel()
        {
            _panelInputFilterSettings.Controls.Clear();

            ResizePanel();
        }

        public void ShowNoInputFilterSettingsMessage()
        {
            _panelInputFilterSettings.Controls.Add(new Label
            {
                Text = GuiStrings.NoInputFilterSettings,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Padding = new Padding(0, 6, 0, 0),
                AutoSize = true
            });
            ResizePanel();
        }

        public object AsControl()
        {
            return this;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ResizePanel();
            UpdateHeight();

            // This is subscribed only after the first sizing, so later panel resizes, including
            // those made by ResizePanel, keep the control's Height in step.
            _panelInputFilterSettings.SizeChanged += _panelInputFilterSettings_SizeChanged;
        }

        void _panelInputFilterSettings_SizeChanged(object sender, EventArgs e)
        {
            UpdateHeight();
        }

        private void UpdateHeight()
        {
            Height = _labelInputConfiguration.Height + _comboBoxAvailableInputConfigurations.Height + _panelInputFilterSettings.Height;
        }

        private void ResizePanel()
        {
            // An empty panel gets height 0. Otherwise the height is the greatest Bottom among the
            // children; for example, views ending at 40 and 95 give 95.
            int bottom = 0;
            foreach (Control c in _panelInputFilterSettings.Controls)
                bottom = Math.Max(bottom, c.Bottom);

            _panelInputFilterSettings.Height = bottom;
        }

        private void _comboBoxAvailableInputConfigurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            EventUtils.SafeInvoke(SelectionChanged, _comboBoxAvailableInputConfigurations.Text);
        }

        private void SuppressSelectionChanged(Action action)
        {
            // Detaching the handler stops changes made by action from raising SelectionChanged; it
            // is attached again once action returns.
            _comboBoxAvailableInputConfigurations.SelectedIndexChanged -= _comboBoxAvailableInputConfigurations_SelectedIndexChanged;
            action();
            _comboBoxAvailableInputConfigurations.SelectedIndexChanged += _comboBoxAvailableInputConfigurations_SelectedIndexChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputConfigurationsEditorView));
            this._labelInputConfiguration = new System.Windows.Forms.Label();
            this._comboBoxAvailableInputConfigurations = new System.Windows.Forms.ComboBox();
            this._panelInputFilterSettings = new System.Windows.Forms.Panel();
            this._panelComboBox = new System.Windows.Forms.Panel();
            this._panelComboBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelInputConfiguration
            // 
            resources.ApplyResources(this._labelInputConfiguration, "_labelInputConfiguration");
            this._labelInputConfiguration.Name = "_labelInputConfiguration";
            // 
            // _comboBoxAvailableInputConfigurations
            // 
            resources.ApplyResources(this._comboBoxAvailableInputConfigurations, "_comboBoxAvailableInputConfigurations");
            this._comboBoxAvailableInputConfigurations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxAvailableInputConfigurations.FormattingEnabled = true;
            this._comboBoxAvailableInputConfigurations.Name = "_comboBoxAvailableInputConfigurations";
            this._comboBoxAvailableInputConfigurations.SelectedIndexChanged += this._comboBoxAvailableInputConfigurations_SelectedIndexChanged;
            // 
            // _panelInputFilterSettings
            // 
            this._panelInputFilterSettings.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._panelInputFilterSettings, "_panelInputFilterSettings");
            this._panelInputFilterSettings.Name = "_panelInputFilterSettings";
            // 
            // _panelComboBox
            // 
            this._panelComboBox.Controls.Add(this._comboBoxAvailableInputConfigurations);
            resources.ApplyResources(this._panelComboBox, "_panelComboBox");
            this._panelComboBox.Name = "_panelComboBox";
            // 
            // InputConfigurationsEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._panelInputFilterSettings);
            this.Controls.Add(this._panelComboBox);
            this.Controls.Add(this._labelInputConfiguration);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(150, 41);
            this.Name = "InputConfigurationsEditorView";
            this._panelComboBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
