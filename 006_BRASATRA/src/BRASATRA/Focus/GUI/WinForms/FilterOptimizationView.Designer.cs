using System.Collections.Generic;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class FilterOptimizationView : UserControl, BRASATRA.Focus.GUI.Interfaces.IFilterOptimizationView
    {
        /// <exclude />
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button startButton;

        private System.Windows.Forms.Button buttonCancel;

        private System.Windows.Forms.Button defaultButton;

        private System.Windows.Forms.StatusStrip statusStrip1;

        private System.Windows.Forms.ToolStripStatusLabel warningLabel;

        private System.Windows.Forms.ToolStripStatusLabel dummySpring;

        private System.Windows.Forms.ToolStripStatusLabel statusLabel;

        private System.Windows.Forms.ToolStripProgressBar progressBar1;

        private System.Windows.Forms.ToolTip toolTip1;

        private System.Windows.Forms.Panel optimizationControlPanel;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterOptimizationView));
            startButton = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            defaultButton = new System.Windows.Forms.Button();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            warningLabel = new System.Windows.Forms.ToolStripStatusLabel();
            dummySpring = new System.Windows.Forms.ToolStripStatusLabel();
            statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            optimizationControlPanel = new System.Windows.Forms.Panel();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // startButton
            // 
            resources.ApplyResources(startButton, "startButton");
            startButton.Name = "startButton";
            startButton.UseVisualStyleBackColor = true;
            startButton.Click += _startButton_Click;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += _buttonCancel_Click;
            // 
            // defaultButton
            // 
            resources.ApplyResources(defaultButton, "defaultButton");
            defaultButton.Name = "defaultButton";
            defaultButton.UseVisualStyleBackColor = true;
            defaultButton.Click += _defaultButton_Click;
            // 
            // statusStrip1
            // 
            resources.ApplyResources(statusStrip1, "statusStrip1");
            statusStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { warningLabel, dummySpring, statusLabel, progressBar1 });
            statusStrip1.Name = "statusStrip1";
            statusStrip1.ShowItemToolTips = true;
            statusStrip1.SizingGrip = false;
            // 
            // warningLabel
            // 
            warningLabel.AutoToolTip = true;
            warningLabel.Name = "warningLabel";
            resources.ApplyResources(warningLabel, "warningLabel");
            // 
            // dummySpring
            // 
            dummySpring.Name = "dummySpring";
            resources.ApplyResources(dummySpring, "dummySpring");
            dummySpring.Spring = true;
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            resources.ApplyResources(statusLabel, "statusLabel");
            // 
            // progressBar1
            // 
            progressBar1.Name = "progressBar1";
            resources.ApplyResources(progressBar1, "progressBar1");
            // 
            // optimizationControlPanel
            // 
            resources.ApplyResources(optimizationControlPanel, "optimizationControlPanel");
            optimizationControlPanel.Name = "optimizationControlPanel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(statusStrip1);
            Controls.Add(defaultButton);
            Controls.Add(buttonCancel);
            Controls.Add(startButton);
            Controls.Add(optimizationControlPanel);
            DoubleBuffered = true;
            Name = "FilterOptimizationView";
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
