/*
 * Hosts the optimization settings screen: callers plug their own controls into two panels, push
 * progress, button mode, status icon and message through write-only properties, and listen to
 * events raised from the buttons and the result-name box. Each property setter stores its value in
 * a field and then passes the matching On… update method to ActionExtensionMethods.WaitableAction;
 * that method copies the field onto the child controls. The start button's meaning follows the
 * last button mode set: in Optimize mode it raises OptimizationStarted, and in Stop mode it raises
 * CancelOptimization.
 */
using BRASATRA.Focus.GUI.Interfaces;
using EventExtensionMethods = Core.DelegateExtensions;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.GUI.WinForms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class OptimizationForm : UserControl, IOptimizationFormInterface, IOptimizationControlInterface
    {
        private StatusDescription settingStatus;
        private int progress;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel audienceAreaSelectionPanel;
        private System.Windows.Forms.Panel optimizationControlPanel;
        private System.Windows.Forms.Label resultLabel;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox resultNameTextBox;
        private System.Windows.Forms.Button restoreDefaultVariableSettingsButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel warningLabel;
        private System.Windows.Forms.ToolStripStatusLabel dummySpring;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripProgressBar progressBar1;
        /// <summary>
        /// Read both by OnUpdateOptimizeButtonMode and by the click handler, so the button's label
        /// and its click behaviour come from the same value; it starts as Optimize.
        /// </summary>
        private OptimizationControlButtonMode OptimizationMode = OptimizationControlButtonMode.Optimize;
        private string messageText = "";

        public OptimizationForm()
        {
            this.InitializeComponent();
            // Every text change, including one made through the ResultName setter, is forwarded as
            // ResultNameEntered with the current text.
            this.resultNameTextBox.TextChanged += (s, e) => EventExtensionMethods.SafeInvoke(this.ResultNameEntered, this.resultNameTextBox.Text);
        }

        public string ResultName
        {
            get { return this.resultNameTextBox.Text; }
            set { this.resultNameTextBox.Text = value; }
        }

        public double ProgressStatus
        {
            set
            {
                // Expects a fraction; 0.456 becomes 45 because the cast truncates. The result must
                // lie within the progress bar's range for OnSetProgress to succeed.
                this.progress = (int)(value * 100);
                ActionExtensionMethods.WaitableAction(()=>this.OnSetProgress());
            }
        }

        public OptimizationControlButtonMode OptimizationButtonMode
        { 
            set
            {
                this.OptimizationMode = value;
                ActionExtensionMethods.WaitableAction(()=>this.OnUpdateOptimizeButtonMode());  
            }
        }

        public StatusDescription SettingStatus 
        { 
            set 
            { 
                this.settingStatus = value; 
                ActionExtensionMethods.WaitableAction(()=>this.OnUpdateSettingStatus());
            }
        }

        public string MessageText
        {             
            set
            {
                this.messageText = value;
                ActionExtensionMethods.WaitableAction(()=>this.OnUpdateMessageText());
            }
        }

        public event Action OptimizationStarted;

        public event Action<string> ResultNameEntered;

        public event Action RestoreDefaultVariableSettings;

        public event Action CancelOptimization;

        public event Action CancelClicked;

        /// <summary>
        /// controlObject must be a Control, because any other object becomes null here and the Dock
        /// assignment then throws NullReferenceException. The added control is docked to fill the
        /// panel.
        /// </summary>
        public void AddToFocusOptimizationSettingsControl(object controlObject)
        {
            Control control = controlObject as Control;
            control.Dock = DockStyle.Fill;
            this.audienceAreaSelectionPanel.Controls.Add(control);
        }

        public void AddToOptimizationControlPanel(object controlObject)
        {
            Control control = controlObject as Control;
            control.Dock = DockStyle.Fill;
            this.optimizationControlPanel.Controls.Add(control);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Applied after base.OnLoad, so this fixed size replaces whatever size was in effect
            // at load time.
            this.Size = new System.Drawing.Size(812, 453);
        }

        /// <summary>
        /// Disabled and Optimize differ only in whether the start button is enabled. Stop relabels
        /// the button to cancel, locks the result name and shows the progress bar. A mode value not
        /// listed leaves the controls unchanged.
        /// </summary>
        private void OnUpdateOptimizeButtonMode()
        {
            switch (this.OptimizationMode)
            {
                case OptimizationControlButtonMode.Disabled:
                    this.startButton.Enabled = false;
                    this.startButton.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.optimization;
                    this.progressBar1.Visible = false;
                    this.resultNameTextBox.Enabled = true;
                    this.statusLabel.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.ready;
                    break;

                case OptimizationControlButtonMode.Optimize:
                    this.startButton.Enabled = true;
                    this.startButton.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.optimization;
                    this.resultNameTextBox.Enabled = true;
                    this.statusLabel.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.ready;
                    this.progressBar1.Visible = false;
                    break;

                case OptimizationControlButtonMode.Stop:
                    this.startButton.Enabled = true;
                    this.startButton.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.cancel;
                    this.resultNameTextBox.Enabled = false;
                    this.statusLabel.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.optimizing;
                    this.progressBar1.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// When there is room, the bar is first set one above the target and then back to it, so
        /// the final change is always a decrease. At progress 50 with Maximum 100, Value goes to 51
        /// and then 50, while at 100 only the second assignment runs. A progress outside
        /// Minimum..Maximum makes the Value setter throw ArgumentOutOfRangeException.
        /// </summary>
        private void OnSetProgress()
        {
            if (this.progress < this.progressBar1.Maximum)
            {
                this.progressBar1.Value = this.progress + 1;
            }
            this.progressBar1.Value = this.progress;
        }

        /// <summary>
        /// Raises CancelClicked, which is a separate event from the CancelOptimization that the
        /// start button raises in Stop mode.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            EventExtensionMethods.SafeInvoke(this.CancelClicked);
        }

        private void restoreDefaultVariableSettingsButton_Click(object sender, EventArgs e)
        {
            EventExtensionMethods.SafeInvoke(this.RestoreDefaultVariableSettings);
        }

        private void optimizationButton_Click(object sender, EventArgs e)
        {
            // In Disabled mode, or for any other unlisted value, a click raises nothing.
            OptimizationControlButtonMode optimizationMode = this.OptimizationMode;
            switch (optimizationMode)
            {
                case OptimizationControlButtonMode.Stop:
                    EventExtensionMethods.SafeInvoke(this.CancelOptimization);
                    break;

                case OptimizationControlButtonMode.Optimize:
                    EventExtensionMethods.SafeInvoke(this.OptimizationStarted);
                    break;
            }
        }

        private void OnUpdateMessageText()
        {
            this.warningLabel.Text = this.messageText;
        }

        /// <summary>
        /// Icon.ToBitmap creates a new bitmap on each call, so a replaced image is a different
        /// object and gets disposed. Only an unlisted status value keeps the same image, which is
        /// then left alone. Switching to Ok clears the image and disposes the old one.
        /// </summary>
        private void OnUpdateSettingStatus()
        {
            Image previousImage = this.warningLabel.Image;
            switch (this.settingStatus)
            {
                case StatusDescription.Ok:
                    this.warningLabel.Image = null;
                    break;

                case StatusDescription.Information:
                    this.warningLabel.Image = SystemIcons.Information.ToBitmap();
                    break;

                case StatusDescription.Warning:
                    this.warningLabel.Image = SystemIcons.Warning.ToBitmap();
                    break;

                case StatusDescription.Error:
                    this.warningLabel.Image = SystemIcons.Error.ToBitmap();
                    break;
            }
            if (previousImage != null && previousImage != this.warningLabel.Image)
            {
                previousImage.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Some resource keys, such as label1, buttonCancel and defaultButton, differ from the
        /// field names. Layout, text and sizes come from the resource file under those keys, so
        /// renaming a key here requires the same change in the resources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptimizationForm));
            this.audienceAreaSelectionPanel = new System.Windows.Forms.Panel();
            this.optimizationControlPanel = new System.Windows.Forms.Panel();
            this.resultLabel = new System.Windows.Forms.Label();
            this.startButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.resultNameTextBox = new System.Windows.Forms.TextBox();
            this.restoreDefaultVariableSettingsButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.warningLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.dummySpring = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();

            // 
            // audienceAreaSelectionPanel
            // 
            resources.ApplyResources(this.audienceAreaSelectionPanel, "audienceAreaSelectionPanel");
            this.audienceAreaSelectionPanel.Name = "audienceAreaSelectionPanel";
            // 
            // optimizationControlPanel
            // 
            resources.ApplyResources(this.optimizationControlPanel, "optimizationControlPanel");
            this.optimizationControlPanel.BackColor = System.Drawing.SystemColors.Control;
            this.optimizationControlPanel.Name = "optimizationControlPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.resultLabel, "label1");
            this.resultLabel.Name = "label1";
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.optimizationButton_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.cancelButton, "buttonCancel");
            this.cancelButton.Name = "buttonCancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // resultNameTextBox
            // 
            resources.ApplyResources(this.resultNameTextBox, "resultNameTextBox");
            this.resultNameTextBox.Name = "resultNameTextBox";
            // 
            // defaultButton
            // 
            resources.ApplyResources(this.restoreDefaultVariableSettingsButton, "defaultButton");
            this.restoreDefaultVariableSettingsButton.Name = "defaultButton";
            this.restoreDefaultVariableSettingsButton.UseVisualStyleBackColor = true;
            this.restoreDefaultVariableSettingsButton.Click += new System.EventHandler(this.restoreDefaultVariableSettingsButton_Click);
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.warningLabel,
            this.dummySpring,
            this.statusLabel,
            this.progressBar1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // warningLabel
            // 
            this.warningLabel.Name = "warningLabel";
            resources.ApplyResources(this.warningLabel, "warningLabel");
            // 
            // dummySpring
            // 
            this.dummySpring.Name = "dummySpring";
            resources.ApplyResources(this.dummySpring, "dummySpring");
            this.dummySpring.Spring = true;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            resources.ApplyResources(this.statusLabel, "statusLabel");
            // 
            // progressBar1
            // 
            this.progressBar1.Name = "progressBar1";
            resources.ApplyResources(this.progressBar1, "progressBar1");
            // 
            // OptimizationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.restoreDefaultVariableSettingsButton);
            this.Controls.Add(this.resultNameTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.resultLabel);
            this.Controls.Add(this.optimizationControlPanel);
            this.Controls.Add(this.audienceAreaSelectionPanel);
            this.Name = "OptimizationForm";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
