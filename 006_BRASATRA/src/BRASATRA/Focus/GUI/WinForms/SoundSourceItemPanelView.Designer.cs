namespace BRASATRA.Focus.GUI.WinForms
{
    partial class SoundSourceItemPanelView
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this._contentPanel = new System.Windows.Forms.Panel();
            this._pictureBoxToolTipIcon = new System.Windows.Forms.PictureBox();
            this._versionLabel = new System.Windows.Forms.Label();
            this._sytemNameLabel = new System.Windows.Forms.Label();
            this._manufacturerLabel = new System.Windows.Forms.Label();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxToolTipIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _contentPanel
            // 
            this._contentPanel.Controls.Add(this._pictureBoxToolTipIcon);
            this._contentPanel.Controls.Add(this._versionLabel);
            this._contentPanel.Controls.Add(this._sytemNameLabel);
            this._contentPanel.Controls.Add(this._manufacturerLabel);
            this._contentPanel.Controls.Add(this._pictureBox);
            this._contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contentPanel.Location = new System.Drawing.Point(2, 2);
            this._contentPanel.Name = "_contentPanel";
            this._contentPanel.Size = new System.Drawing.Size(439, 110);
            this._contentPanel.TabIndex = 0;
            // 
            // _pictureBoxToolTipIcon
            // 
            this._pictureBoxToolTipIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureBoxToolTipIcon.Location = new System.Drawing.Point(417, 85);
            this._pictureBoxToolTipIcon.Name = "_pictureBoxToolTipIcon";
            this._pictureBoxToolTipIcon.Size = new System.Drawing.Size(16, 16);
            this._pictureBoxToolTipIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBoxToolTipIcon.TabIndex = 12;
            this._pictureBoxToolTipIcon.TabStop = false;
            // 
            // _versionLabel
            // 
            this._versionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._versionLabel.Location = new System.Drawing.Point(267, 68);
            this._versionLabel.Name = "_versionLabel";
            this._versionLabel.Size = new System.Drawing.Size(169, 13);
            this._versionLabel.TabIndex = 11;
            this._versionLabel.Text = "Version X.XX";
            this._versionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _sytemNameLabel
            // 
            this._sytemNameLabel.AutoSize = true;
            this._sytemNameLabel.Location = new System.Drawing.Point(0, 87);
            this._sytemNameLabel.Margin = new System.Windows.Forms.Padding(3);
            this._sytemNameLabel.Name = "_sytemNameLabel";
            this._sytemNameLabel.Size = new System.Drawing.Size(41, 13);
            this._sytemNameLabel.TabIndex = 10;
            this._sytemNameLabel.Text = "System";
            // 
            // _manufacturerLabel
            // 
            this._manufacturerLabel.AutoSize = true;
            this._manufacturerLabel.Location = new System.Drawing.Point(0, 68);
            this._manufacturerLabel.Margin = new System.Windows.Forms.Padding(3);
            this._manufacturerLabel.Name = "_manufaturerLabel";
            this._manufacturerLabel.Size = new System.Drawing.Size(70, 13);
            this._manufacturerLabel.TabIndex = 9;
            this._manufacturerLabel.Text = "Manufacturer";
            // 
            // _pictureBox
            // 
            this._pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureBox.Location = new System.Drawing.Point(3, 3);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(433, 59);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBox.TabIndex = 8;
            this._pictureBox.TabStop = false;
            // 
            // SoundSourceItemPanelView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this._contentPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SoundSourceItemPanelView";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(443, 114);
            this._contentPanel.ResumeLayout(false);
            this._contentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxToolTipIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _contentPanel;
        private System.Windows.Forms.Label _versionLabel;
        private System.Windows.Forms.Label _sytemNameLabel;
        private System.Windows.Forms.Label _manufacturerLabel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.PictureBox _pictureBoxToolTipIcon;
    }
}
