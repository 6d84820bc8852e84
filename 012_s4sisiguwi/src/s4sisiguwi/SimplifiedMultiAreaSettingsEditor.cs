/*
 * A WinForms control that stacks caller-supplied per-area controls inside a group box under a
 * centered header label. An exported factory creates instances.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace s4sisiguwi {

	public class SimplifiedMultiAreaSettingsEditor : UserControl, s4sisigui.IAreaSettingsListEditor {

		private System.ComponentModel.IContainer _components;
		private Panel _panelAreaControls;
		private GroupBox _groupBox;
		private Label _labelArea;
		private Label _labelInclude;
		private Panel _panelIncludeLabel;

		public SimplifiedMultiAreaSettingsEditor() {
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e) {
			// Centers the header label in its panel, with no extra offset.
			int x = _panelIncludeLabel.Width / 2 - _labelInclude.Width / 2;
			_labelInclude.Location = new System.Drawing.Point(x, _labelInclude.Location.Y);
			base.OnLoad(e);
		}

		public void SetItems(System.Collections.Generic.IEnumerable<object> controls) {
			_panelAreaControls.Controls.Clear();
			// Items are added in reverse and docked to the top, so they appear top to bottom in
			// enumeration order. TabIndex i keeps tab order matching that order. Every item must
			// be a Control, or the cast throws.
			for (int i = controls.Count() - 1; i >= 0; --i) {
				var itm = (Control)controls.ElementAt(i);
				itm.Dock = DockStyle.Top;
				itm.TabIndex = i;
				_panelAreaControls.Controls.Add(itm);
			}
		}
		public object GetView() { return this; }

		protected override void Dispose(bool disposing) {
			if (disposing && _components != null) {
				_components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(SimplifiedMultiAreaSettingsEditor));
			_panelAreaControls = new Panel();
			_groupBox = new GroupBox();
			_labelInclude = new Label();
			_labelArea = new Label();
			_panelIncludeLabel = new Panel();
			_groupBox.SuspendLayout();
			_panelIncludeLabel.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(_panelAreaControls, "_panelAreaControls");
			_panelAreaControls.Name = "_panelAreaControls";
			resources.ApplyResources(_groupBox, "_groupBox");
			_groupBox.Controls.Add(_panelIncludeLabel);
			_groupBox.Controls.Add(_labelArea);
			_groupBox.Controls.Add(_panelAreaControls);
			_groupBox.Name = "_groupBox";
			_groupBox.TabStop = false;
			resources.ApplyResources(_labelInclude, "_labelInclude");
			_labelInclude.Name = "_labelInclude";
			resources.ApplyResources(_labelArea, "_labelArea");
			_labelArea.Name = "_labelArea";
			resources.ApplyResources(_panelIncludeLabel, "_panelIncludeLabel");
			_panelIncludeLabel.Controls.Add(_labelInclude);
			_panelIncludeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			_panelIncludeLabel.Name = "_panelIncludeLabel";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(_groupBox);
			this.Name = "SimplifiedMultiAreaSettingsEditor";
			_groupBox.ResumeLayout(false);
			_groupBox.PerformLayout();
			_panelIncludeLabel.ResumeLayout(false);
			_panelIncludeLabel.PerformLayout();
			this.ResumeLayout(false);
		}
	}

	[System.ComponentModel.Composition.Export]
	internal class SimplifiedMultiAreaSettingsEditorFactory : s4sisigui.IAreaSettingsListEditorFactory {
		public s4sisigui.IAreaSettingsListEditor Create() { return new SimplifiedMultiAreaSettingsEditor(); }
	}
}
