using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FilterEditor.Forms
{
    partial class SystemDefinitionImportDialog
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( Boolean disposing )
        {
            if( disposing && (components != null) )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SystemDefinitionImportDialog ) );
            this.labelIsImporting = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelIsImporting
            // 
            resources.ApplyResources( this.labelIsImporting, "labelIsImporting" );
            this.labelIsImporting.Name = "labelIsImporting";
            // 
            // progressBar
            // 
            resources.ApplyResources( this.progressBar, "progressBar" );
            this.progressBar.MarqueeAnimationSpeed = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // SystemDefinitionImportDialog
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.progressBar );
            this.Controls.Add( this.labelIsImporting );
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemDefinitionImportDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout( false );

        }

        #endregion

        private IContainer components;
        private Label labelIsImporting;
        private ProgressBar progressBar;
    }
}
