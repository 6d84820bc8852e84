/*
 * A user control that shows an input name in a label next to a drop-down of filter names. Items
 * and the selected index are set in code with the drop-down's handler detached. So
 * SelectionChanged, which carries no data, fires only for user selections, and listeners read
 * SelectedIndex themselves.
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
    public class InputFilterSettingsEditorView : UserControl, IInputFilterSettingsEditorView
    {
        private System.ComponentModel.IContainer components;
        private Label _labelInput;
        private ComboBox _comboBoxAvailableFilters;

        public InputFilterSettingsEditorView()
        {
            InitializeComponent();
        }

        public event Action SelectionChanged;

        public void SetAvailableInputFilters(IEnumerable<string> newValue)
        {
            Action action = new Action(() =>
            {
                // Items are appended, not replaced, so repeated calls add up.
                _comboBoxAvailableFilters.Items.AddRange(newValue.Cast<object>().ToArray());
                // Example: an empty sequence leaves zero items, so the placeholder text is added
                // and selected, giving one item and a disabled list. Three names give an enabled
                // list with nothing selected.
                if (_comboBoxAvailableFilters.Items.Count == 0)
                {
                    _comboBoxAvailableFilters.Items.Add(GuiStrings.NoFiltersAvailable);
                    _comboBoxAvailableFilters.SelectedIndex = 0;
                }
                _comboBoxAvailableFilters.Enabled = _comboBoxAvailableFilters.Items.Count > 1;
                // Both controls are made visible once the list has been filled.
                FilterIndexChanged();
            });
            FilterIndexChanged(action);
        }

        public string Input
        {
            get { return _labelInput.Text; }
            set { _labelInput.Text = value; }
        }

        public int SelectedIndex
        {
            get { return _comboBoxAvailableFilters.SelectedIndex; }
            set 
            {
                Action action = new Action(() =>
                {
                    // Setting the index here does not raise SelectionChanged; the ComboBox rejects
                    // out-of-range values by throwing.
                    _comboBoxAvailableFilters.SelectedIndex = value;
                });
                FilterIndexChanged(action);
            }
        }

        public object AsControl()
        {
            return this;
        }

        #region Private

        private void FilterIndexChanged()
        {
            _comboBoxAvailableFilters.Visible = true;
            _labelInput.Visible = true;
        }

        #endregion

        #region Private Gui Methods

        private void _comboBoxAvailableFilters_SelectedIndexChanged(object sender, EventArgs e)
        {
            EventUtils.SafeInvoke(SelectionChanged);
        }

        /// <summary>
        /// Used for every change made in code: detach the handler, run the change, then attach the
        /// handler again.
        /// </summary>
        private void FilterIndexChanged(Action action)
        {
            _comboBoxAvailableFilters.SelectedIndexChanged -= _comboBoxAvailableFilters_SelectedIndexChanged;
            action();
            _comboBoxAvailableFilters.SelectedIndexChanged += _comboBoxAvailableFilters_SelectedIndexChanged;
        }

        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputFilterSettingsEditorView));
            this._labelInput = new System.Windows.Forms.Label();
            this._comboBoxAvailableFilters = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // _labelInput
            // 
            this._labelInput.AutoEllipsis = true;
            resources.ApplyResources(this._labelInput, "_labelInput");
            this._labelInput.Name = "_labelInput";
            // 
            // _comboBoxAvailableFilters
            // 
            resources.ApplyResources(this._comboBoxAvailableFilters, "_comboBoxAvailableFilters");
            this._comboBoxAvailableFilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxAvailableFilters.FormattingEnabled = true;
            this._comboBoxAvailableFilters.Name = "_comboBoxAvailableFilters";
            this._comboBoxAvailableFilters.SelectedIndexChanged += this._comboBoxAvailableFilters_SelectedIndexChanged;
            // 
            // InputFilterSettingsEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._comboBoxAvailableFilters);
            this.Controls.Add(this._labelInput);
            this.DoubleBuffered = true;
            this.Name = "InputFilterSettingsEditorView";
            this.ResumeLayout(false);

        }
    }
}
