/*
 * Run panel for an optimization, with a result name box, start, cancel and default buttons, a
 * status strip holding a warning icon, status text and a progress bar, and a slot for a
 * caller-supplied control. Callers push Progress, State, WarningLevel and WarningText through
 * write-only setters. Each setter stores its value in a field and lets the matching Update method
 * apply it to the controls. Button clicks and result name edits are passed to the caller through
 * five events. The current state decides both how the start button looks and which event a click
 * on it raises.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BRASATRA.Focus.GUI.Interfaces;
using ActionExtensionMethods = BRASATRA.GUI.WinForms.ExtendedControls.ActionExtensionMethods;
using BRASATRA.Focus.GUI.WinForms;


namespace s4fgwi {
	public partial class sicp : UserControl, hxvm, IOptimizationRunPanel {
		/// <summary>
		/// Progress held as a whole percentage, truncated by the cast, so 0.427 becomes 42.
		/// </summary>
		int progressValue;
		OptimizationRunState state = OptimizationRunState.Ready;
		OptimizationWarningLevel warningLevel;
		string warningText = "";
		Action cancelClicked;
		Action<string> resultNameChanged;
		Action startClicked;
		Action stopClicked;
		Action defaultClicked;
		public sicp() : base() {

			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			resultNameTextBox.TextChanged += (s, e) => resultNameChanged?.Invoke(resultNameTextBox.Text);


		}
		public string ResultName {
			get => resultNameTextBox.Text;
			set => resultNameTextBox.Text = value;
		}
		public double Progress {
			set {
				progressValue = (int)(value * 100);
				// Stores the value first, then queues the UI update through ActionExtensionMethods, so setters may
				// be called off the UI thread.
				ActionExtensionMethods.WaitableAction(UpdateProgress);
			}
		}
		public OptimizationRunState State {
			set {
				state = value;
				ActionExtensionMethods.WaitableAction(UpdateState);
			}
		}
		public OptimizationWarningLevel WarningLevel {
			set {
				warningLevel = value;
				ActionExtensionMethods.WaitableAction(UpdateWarningIcon);
			}
		}
		public string WarningText {
			set {
				warningText = value;
				ActionExtensionMethods.WaitableAction(UpdateWarningText);
			}
		}
		public event Action CancelClicked { add => cancelClicked += value; remove => cancelClicked -= value; }
		public event Action<string> ResultNameChanged { add => resultNameChanged += value; remove => resultNameChanged -= value; }
		public event Action StartClicked { add => startClicked += value; remove => startClicked -= value; }
		public event Action StopClicked { add => stopClicked += value; remove => stopClicked -= value; }
		public event Action DefaultClicked { add => defaultClicked += value; remove => defaultClicked -= value; }
		public void ghis(object view) {
		}
		public void SetOptimizationControl(object control) {
			var view = control as Control;
			// The panel takes the view's size and the control grows or shrinks by the same
			// amounts; for example, with a control width of 600, a panel width of 400 and a view
			// width of 450, widthDifference is -50 and the new width is 650.
			var height = Height + view.Height - optimizationControlPanel.Height;
			var widthDifference = optimizationControlPanel.Width - view.Width;
			var width = Width - widthDifference;
			// Setting both the maximum and the minimum width to the new width fixes the control's
			// width, while the height limits stay as they were.
			MaximumSize = new Size(width, MaximumSize.Height);
			MinimumSize = new Size(width, MinimumSize.Height);
			optimizationControlPanel.Width = view.Width;
			Height = height;
			view.Dock = DockStyle.Fill;
			optimizationControlPanel.Controls.Add(view);
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			//スタートウィンドウのサイズを指定
			Size = new Size(538, 459);
		}
		void UpdateProgress() {
			var max = progressBar1.Maximum;
			// Below Maximum the bar is first set one step past the target and then set back, so a
			// target of 42 goes to 43 and then to 42; at Maximum only the second assignment runs.
			if (progressValue < max) progressBar1.Value = progressValue + 1;
			progressBar1.Value = progressValue;
		}
		void UpdateState() {
			switch (state) {
				case OptimizationRunState.Disabled:
					startButton.Enabled = false;
					startButton.Text = GuiStrings.vvor;
					progressBar1.Visible = false;
					resultNameTextBox.Enabled = true;
					statusLabel.Text = GuiStrings.vvob;
					break;
				case OptimizationRunState.Ready:
					startButton.Enabled = true;
					startButton.Text = GuiStrings.vvor;
					resultNameTextBox.Enabled = true;
					statusLabel.Text = GuiStrings.vvob;
					progressBar1.Visible = false;
					break;
				// While running, the start button stays enabled but shows a different caption, so
				// it serves as the stop button, and the result name cannot be edited.
				case OptimizationRunState.Running:
					startButton.Enabled = true;
					startButton.Text = GuiStrings.vvng;
					resultNameTextBox.Enabled = false;
					statusLabel.Text = GuiStrings.vvoc;
					progressBar1.Visible = true;
					break;
			}
		}
		void buttonCancel_Click(object sender, EventArgs e) {
			cancelClicked?.Invoke();
		}
		void defaultButton_Click(object sender, EventArgs e) {
			defaultClicked?.Invoke();
		}
		void startButton_Click(object sender, EventArgs e) {
			// Only Ready raises StartClicked and only Running raises StopClicked; in Disabled the
			// button is disabled, and any other state raises nothing.
			switch (state) {
				case OptimizationRunState.Ready:
					startClicked?.Invoke();
					break;
				case OptimizationRunState.Running:
					stopClicked?.Invoke();
					break;
			}
		}
		void UpdateWarningText() {
			warningLabel.Text = warningText;
		}
		void UpdateWarningIcon() {
			switch (warningLevel) {
				case OptimizationWarningLevel.None:
					warningLabel.Image = null;
					break;
				case OptimizationWarningLevel.Information:
					warningLabel.Image = SystemIcons.Information.ToBitmap();
					break;
				case OptimizationWarningLevel.Warning:
					warningLabel.Image = SystemIcons.Warning.ToBitmap();
					break;
				case OptimizationWarningLevel.Error:
					warningLabel.Image = SystemIcons.Error.ToBitmap();
					break;
			}
		}
	}
}
