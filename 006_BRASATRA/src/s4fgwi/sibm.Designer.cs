namespace s4fgwi
{
    partial class sibm
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sibm));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.standardButton = new System.Windows.Forms.RadioButton();
            this.subButton = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.standardButton);
            this.flowLayoutPanel1.Controls.Add(this.subButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // standardButton
            // 
            resources.ApplyResources(this.standardButton, "standardButton");
            this.standardButton.Name = "standardButton";
            this.standardButton.TabStop = true;
            this.standardButton.UseVisualStyleBackColor = true;
            // 
            // subButton
            // 
            resources.ApplyResources(this.subButton, "subButton");
            this.subButton.Name = "subButton";
            this.subButton.TabStop = true;
            this.subButton.UseVisualStyleBackColor = true;
            // 
            // FlagFilterView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "FlagFilterView";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton subButton;
        private System.Windows.Forms.RadioButton standardButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
