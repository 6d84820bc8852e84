namespace BRASATRA.Focus.GUI.WinForms
{
    partial class FilterNormalizationEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterNormalizationEditor));
            this.CheckboxNormalization = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _checkBoxNormalization
            // 
            resources.ApplyResources(this.CheckboxNormalization, "_checkBoxNormalization");
            this.CheckboxNormalization.Name = "_checkBoxNormalization";
            this.CheckboxNormalization.UseVisualStyleBackColor = true;
            this.CheckboxNormalization.CheckedChanged += new System.EventHandler(this.CheckboxNormalization_CheckedChanged);
            // 
            // FilterNormalizationEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CheckboxNormalization);
            this.Name = "FilterNormalizationEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox CheckboxNormalization;
    }
}
