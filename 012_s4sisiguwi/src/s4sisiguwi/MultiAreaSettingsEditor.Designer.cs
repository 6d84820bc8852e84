using System.Windows.Forms;

namespace s4sisiguwi
{
	partial class MultiAreaSettingsEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiAreaSettingsEditor));
            _labelArea = new System.Windows.Forms.Label();
            _labelAudience = new System.Windows.Forms.Label();
            _panelAreaEditors = new System.Windows.Forms.Panel();
            _labelNonAudience = new System.Windows.Forms.Label();
            _labelExclude = new System.Windows.Forms.Label();
            _groupBox = new System.Windows.Forms.GroupBox();
            this._groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelArea
            // 
            resources.ApplyResources(this._labelArea, "_labelArea");
            this._labelArea.Name = "_labelArea";
            // 
            // _labelAudience
            // 
            resources.ApplyResources(this._labelAudience, "_labelAudience");
            this._labelAudience.Name = "_labelAudience";
            // 
            // _panelAreaEditors
            // 
            resources.ApplyResources(this._panelAreaEditors, "_panelAreaEditors");
            this._panelAreaEditors.BackColor = System.Drawing.SystemColors.Control;
            this._panelAreaEditors.Name = "_panelAreaEditors";
            // 
            // _labelNonAudience
            // 
            resources.ApplyResources(this._labelNonAudience, "_labelNonAudience");
            this._labelNonAudience.Name = "_labelNonAudience";
            // 
            // _labelExclude
            // 
            resources.ApplyResources(this._labelExclude, "_labelExclude");
            this._labelExclude.Name = "_labelExclude";
            // 
            // _groupBox
            // 
            resources.ApplyResources(this._groupBox, "_groupBox");
            this._groupBox.Controls.Add(this._labelArea);
            this._groupBox.Controls.Add(this._labelExclude);
            this._groupBox.Controls.Add(this._labelAudience);
            this._groupBox.Controls.Add(this._labelNonAudience);
            this._groupBox.Controls.Add(this._panelAreaEditors);
            this._groupBox.Name = "_groupBox";
            this._groupBox.TabStop = false;
            // 
            // MultiAreaSettingsEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._groupBox);
            this.Name = "MultiAreaSettingsEditor";
            this._groupBox.ResumeLayout(false);
            this._groupBox.PerformLayout();
            this.ResumeLayout(false);
		}
		
		#endregion
		
		private Label _labelArea;
		private Label _labelAudience;
		private Panel _panelAreaEditors;
		private Label _labelNonAudience;
		private Label _labelExclude;
		private GroupBox _groupBox;
	}
}
