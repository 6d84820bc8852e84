/*
 * A WinForms control that edits one area's include setting through a single checkbox whose checked
 * state means the area is ignored. Both the IncludeArea setter and user clicks on the checkbox
 * raise Changed. An exported factory builds a new instance per request.
 */
using System;
using System.Windows.Forms;

using EventRaiser = Core.DelegateExtensions;

namespace s4sisiguwi {

	public class SimplifiedAreaSettingsEditor : UserControl, s4sisigui.IAreaSettingsEditor {

		private Action _changed;
		private System.ComponentModel.IContainer _components;
		private Label _labelAreaName;
		private CheckBox _checkBoxIgnoreArea;
		private Panel _panel;

		public SimplifiedAreaSettingsEditor() {
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e) {
			// Centers the checkbox in the panel, nudged 2 px right; e.g. panel 100, checkbox 40
			// gives x = 50 - 20 + 2 = 32.
			int x = _panel.Width / 2 - _checkBoxIgnoreArea.Width / 2 + 2;
			_checkBoxIgnoreArea.Location = new System.Drawing.Point(x, _checkBoxIgnoreArea.Location.Y);
			base.OnLoad(e);
		}

		/// <summary>
		/// Checked == value means the current include state differs from the requested one, so only
		/// a real change flips the box.
		/// </summary>
		public bool IncludeArea { get => !_checkBoxIgnoreArea.Checked; set { if (_checkBoxIgnoreArea.Checked == value) { _checkBoxIgnoreArea.Checked = !value; EventRaiser.SafeInvoke(_changed); } } }

		public void SetAreaName(string name) { _labelAreaName.Text = name; }
		/// <summary>
		/// Lock-free add and remove: each retries its CompareExchange until no other thread has
		/// replaced _changed in between.
		/// </summary>
		public event Action Changed { add { Action a, b = _changed; do { a = b; Action c = (Action)Delegate.Combine(a, value); b = System.Threading.Interlocked.CompareExchange(ref _changed, c, a); } while (b != a); } remove { Action a, b = _changed; do { a = b; Action c = (Action)Delegate.Remove(a, value); b = System.Threading.Interlocked.CompareExchange(ref _changed, c, a); } while (b != a); } }
		public object GetView() { return this; }

		private void CheckBoxIgnoreArea_CheckedChanged(object sender, EventArgs e) {
			EventRaiser.SafeInvoke(_changed);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && _components != null) {
				_components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(SimplifiedAreaSettingsEditor));
			_labelAreaName = new Label();
			_checkBoxIgnoreArea = new CheckBox();
			_panel = new Panel();
			_panel.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(_labelAreaName, "_labelAreaName");
			_labelAreaName.Name = "_labelAreaName";
			resources.ApplyResources(_checkBoxIgnoreArea, "_checkBoxIgnoreArea");
			_checkBoxIgnoreArea.Name = "_checkBoxIgnoreArea";
			_checkBoxIgnoreArea.UseVisualStyleBackColor = true;
			_checkBoxIgnoreArea.CheckedChanged += new EventHandler(CheckBoxIgnoreArea_CheckedChanged);
			resources.ApplyResources(_panel, "_panel");
			_panel.Controls.Add(_checkBoxIgnoreArea);
			_panel.Name = "_panel";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(_panel);
			this.Controls.Add(_labelAreaName);
			this.Name = "SimplifiedAreaSettingsEditor";
			_panel.ResumeLayout(false);
			_panel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	[System.ComponentModel.Composition.Export]
	internal class SimplifiedAreaSettingsEditorFactory : s4sisigui.IAreaSettingsEditorFactory {
		public s4sisigui.IAreaSettingsEditor Create() { return new SimplifiedAreaSettingsEditor(); }
	}
}
