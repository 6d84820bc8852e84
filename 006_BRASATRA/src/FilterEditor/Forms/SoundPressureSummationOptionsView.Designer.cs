using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FilterEditor.Forms
{
    partial class SoundPressureSummationOptionsView
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SoundPressureSummationOptionsView));
            this.radioButtonPowerSum = new RadioButton();
            this.radioButtonComplexSum = new RadioButton();
            this.labelSoundPressureSummationLimit = new Label();
            this.comboBoxFrequencyLimit = new ComboBox();
            this.SuspendLayout();
            // 
            // radioButtonPowerSum
            // 
            resources.ApplyResources(this.radioButtonPowerSum, "radioButtonPowerSum");
            this.radioButtonPowerSum.Name = "radioButtonPowerSum";
            this.radioButtonPowerSum.UseVisualStyleBackColor = true;
            this.radioButtonPowerSum.CheckedChanged += new System.EventHandler(this.radioButtonPowerSum_CheckedChanged);
            // 
            // radioButtonComplexSum
            // 
            resources.ApplyResources(this.radioButtonComplexSum, "radioButtonComplexSum");
            this.radioButtonComplexSum.Name = "radioButtonComplexSum";
            this.radioButtonComplexSum.UseVisualStyleBackColor = true;
            // 
            // labelSoundPressureSummationLimit
            // 
            resources.ApplyResources(this.labelSoundPressureSummationLimit, "labelSoundPressureSummationLimit");
            this.labelSoundPressureSummationLimit.Name = "labelSoundPressureSummationLimit";
            // 
            // comboBoxFrequencyLimit
            // 
            this.comboBoxFrequencyLimit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFrequencyLimit.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxFrequencyLimit, "comboBoxFrequencyLimit");
            this.comboBoxFrequencyLimit.Name = "comboBoxFrequencyLimit";
            this.comboBoxFrequencyLimit.SelectedIndexChanged += new System.EventHandler(this.comboBoxFrequencyLimit_SelectedIndexChanged);
            // 
            // SoundPressureSummationOptionsView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxFrequencyLimit);
            this.Controls.Add(this.labelSoundPressureSummationLimit);
            this.Controls.Add(this.radioButtonComplexSum);
            this.Controls.Add(this.radioButtonPowerSum);
            this.Name = "SoundPressureSummationOptionsView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components;
        private RadioButton radioButtonPowerSum;
        private RadioButton radioButtonComplexSum;
        private Label labelSoundPressureSummationLimit;
        private ComboBox comboBoxFrequencyLimit;
    }
}
