/*
 * Displays an optimization run: a start/stop button, cancel and default-parameter buttons, a
 * status strip with a shortened status message, state text and a progress bar, and a slot that
 * holds a parameter panel. The setters for progress, optimizer state and status icon first store
 * the value in a field. They then pass the matching Begin* method to UiThread.WaitableAction, and
 * that method reads the field to update the controls. Button clicks become the start, stop, cancel
 * and default-parameter events, and the start button's meaning depends on the last optimizer state
 * that was set.
 */
using System;
using System.Windows.Forms;
using BRASATRA.GUI.WinForms.ExtendedControls;
using UiThread = BRASATRA.GUI.WinForms.ExtendedControls.ActionExtensionMethods;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class FilterOptimizationView : UserControl, BRASATRA.Focus.GUI.Interfaces.IFilterOptimizationView, BRASATRA.Focus.GUI.Interfaces.IOptimizationProgressView
    {
        private int _progress;

        /// <summary>
        /// Holds the last state passed to OptimizerState; it decides both how the start button
        /// looks and which event its click raises.
        /// </summary>
        private BRASATRA.Focus.GUI.Interfaces.OptState _optimizerState = BRASATRA.Focus.GUI.Interfaces.OptState.NotStarted;

        private BRASATRA.Focus.GUI.Interfaces.OptIcon _statusIcon = BRASATRA.Focus.GUI.Interfaces.OptIcon.None;

        private string _status = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterOptimizationView"/> class.
        /// </summary>
        public FilterOptimizationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        public double Progress
        {
            set
            {
                // The incoming value is treated as a fraction and scaled to whole percent, with
                // truncation: 0.425 becomes 42.
                _progress = (int)(value * 100);
                UiThread.WaitableAction(BeginSetProgress);
            }
        }

        /// <summary>
        /// Sets the state of the optimizer.
        /// </summary>
        /// <value>
        /// The state of the optimizer.
        /// </value>
        public BRASATRA.Focus.GUI.Interfaces.OptState OptimizerState
        {
            set
            {
                _optimizerState = value;
                UiThread.WaitableAction(BeginSetOptimizerState);
            }
        }

        /// <summary>
        /// Sets the status icon.
        /// </summary>
        /// <value>
        /// The status icon.
        /// </value>
        public BRASATRA.Focus.GUI.Interfaces.OptIcon StatusIcon
        {
            set
            {
                _statusIcon = value;
                UiThread.WaitableAction(BeginSetStatusIcon);
            }
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string Status
        {
            set
            {
                _status = value;
                // Long messages are cut for the status strip: for a 50-character message the label
                // shows its first 40 characters followed by " ...", while the tooltip below keeps
                // the full text.
                if (_status.Length > 40)
                {
                    _status = _status.Substring(0, 40) + " ...";
                }

                warningLabel.Text = _status;
                warningLabel.ToolTipText = value;
            }
        }

        public event Action startOptimization;

        public event Action cancelOptimization;

        public event Action setDefaultParameters;

        public event Action stopOptimization;

        public void setControlPanel(object parameterPanel)
        {
            var control = parameterPanel as Control;
            // The view grows or shrinks by the difference between the supplied control and the
            // placeholder panel. A 420-pixel-high control replacing a 300-pixel panel adds 120
            // pixels of height, and width is adjusted the same way.
            Height = Height + control.Height - optimizationControlPanel.Height;
            Width = Width - optimizationControlPanel.Width + control.Width;
            control.Dock = DockStyle.Fill;

            optimizationControlPanel.Controls.Add(control);
        }

        public object View()
        {
            return this;
        }

        private void BeginSetProgress()
        {
            // Below the maximum, the bar is first set one step past the target and then back to
            // it, so the final value is _progress. At the maximum, only the second assignment
            // runs.
            if (_progress < progressBar1.Maximum)
            {
                progressBar1.Value = _progress + 1;
            }

            progressBar1.Value = _progress;
        }

        private void _buttonCancel_Click(object sender, EventArgs e)
        {
            cancelOptimization?.Invoke();
        }

        private void _defaultButton_Click(object sender, EventArgs e)
        {
            setDefaultParameters?.Invoke();
        }

        private void _startButton_Click(object sender, EventArgs e)
        {
            // The start button also serves as a stop button while running. In the Stopping state
            // neither event is raised, which matches the button being disabled in
            // BeginSetOptimizerState.
            if (_optimizerState == BRASATRA.Focus.GUI.Interfaces.OptState.Running)
            {
                stopOptimization?.Invoke();
                return;
            }

            if (_optimizerState == BRASATRA.Focus.GUI.Interfaces.OptState.NotStarted)
            {
                startOptimization?.Invoke();
            }
        }

        private void BeginSetStatusIcon()
        {
            // Maps the stored icon to a system icon bitmap shown beside the status text; None
            // clears the image.
            switch (_statusIcon)
            {
                case BRASATRA.Focus.GUI.Interfaces.OptIcon.None:
                    warningLabel.Image = null;
                    break;
                case BRASATRA.Focus.GUI.Interfaces.OptIcon.Information:
                    warningLabel.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                    break;
                case BRASATRA.Focus.GUI.Interfaces.OptIcon.Warning:
                    warningLabel.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
                    break;
                case BRASATRA.Focus.GUI.Interfaces.OptIcon.Error:
                    warningLabel.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                    break;
            }
        }

        private void BeginSetOptimizerState()
        {
            // Running turns the start button into a stop button and shows the progress bar.
            // NotStarted and Stopping both restore the start text and hide the bar, and differ
            // only in whether the button stays enabled.
            switch (_optimizerState)
            {
                case BRASATRA.Focus.GUI.Interfaces.OptState.NotStarted:
                    startButton.Enabled = true;
                    startButton.Text = GuiStrings.Start;
                    statusLabel.Text = GuiStrings.StatusLabelText;
                    progressBar1.Visible = false;
                    break;
                case BRASATRA.Focus.GUI.Interfaces.OptState.Running:
                    startButton.Enabled = true;
                    startButton.Text = GuiStrings.StopOptimization;
                    statusLabel.Text = GuiStrings.OptimizerTerminating;
                    progressBar1.Visible = true;
                    break;
                case BRASATRA.Focus.GUI.Interfaces.OptState.Stopping:
                    startButton.Enabled = false;
                    startButton.Text = GuiStrings.Start;
                    statusLabel.Text = GuiStrings.StatusLabelText;
                    progressBar1.Visible = false;
                    break;
            }
        }
    }
}
