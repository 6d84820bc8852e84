namespace BRASATRA.Focus.GUI.WinForms
{
    partial class DCAttenuationEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DCAttenuationEditor));
            this._dcAttenuationNoRadioButton = new System.Windows.Forms.RadioButton();
            this._dcAttenuation6dBRadioButton = new System.Windows.Forms.RadioButton();
            this._dcAttenuation12dBRadioButton = new System.Windows.Forms.RadioButton();
            this._dcAttenuationFullRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NoneRadioButton
            // 
            resources.ApplyResources(this._dcAttenuationNoRadioButton, "NoneRadioButton");
            this._dcAttenuationNoRadioButton.Checked = true;
            this._dcAttenuationNoRadioButton.Name = "NoneRadioButton";
            this._dcAttenuationNoRadioButton.TabStop = true;
            this._dcAttenuationNoRadioButton.UseVisualStyleBackColor = true;
            this._dcAttenuationNoRadioButton.CheckedChanged += new System.EventHandler(this._dcAttenuationNoRadioButton_CheckedChanged);
            // 
            // SixRadioButton
            // 
            resources.ApplyResources(this._dcAttenuation6dBRadioButton, "SixRadioButton");
            this._dcAttenuation6dBRadioButton.Name = "SixRadioButton";
            this._dcAttenuation6dBRadioButton.TabStop = true;
            this._dcAttenuation6dBRadioButton.UseVisualStyleBackColor = true;
            this._dcAttenuation6dBRadioButton.CheckedChanged += new System.EventHandler(this._dcAttenuation6dBRadioButton_CheckedChanged);
            // 
            // TwelveRadioButton
            // 
            resources.ApplyResources(this._dcAttenuation12dBRadioButton, "TwelveRadioButton");
            this._dcAttenuation12dBRadioButton.Name = "TwelveRadioButton";
            this._dcAttenuation12dBRadioButton.TabStop = true;
            this._dcAttenuation12dBRadioButton.UseVisualStyleBackColor = true;
            this._dcAttenuation12dBRadioButton.CheckedChanged += new System.EventHandler(this._dcAttenuation12dBRadioButton_CheckedChanged);
            // 
            // FullRadioButton
            // 
            resources.ApplyResources(this._dcAttenuationFullRadioButton, "FullRadioButton");
            this._dcAttenuationFullRadioButton.Name = "FullRadioButton";
            this._dcAttenuationFullRadioButton.TabStop = true;
            this._dcAttenuationFullRadioButton.UseVisualStyleBackColor = true;
            this._dcAttenuationFullRadioButton.CheckedChanged += new System.EventHandler(this._dcAttenuationFullRadioButton_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DCAttenuationEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dcAttenuationNoRadioButton);
            this.Controls.Add(this._dcAttenuation6dBRadioButton);
            this.Controls.Add(this._dcAttenuation12dBRadioButton);
            this.Controls.Add(this._dcAttenuationFullRadioButton);
            this.Controls.Add(this.label1);
            this.Name = "DCAttenuationEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton _dcAttenuationNoRadioButton;
        private System.Windows.Forms.RadioButton _dcAttenuation6dBRadioButton;
        private System.Windows.Forms.RadioButton _dcAttenuation12dBRadioButton;
        private System.Windows.Forms.RadioButton _dcAttenuationFullRadioButton;
        private System.Windows.Forms.Label label1;
    }
}
