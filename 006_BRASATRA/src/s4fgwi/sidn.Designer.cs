namespace s4fgwi
{
    partial class sidn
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
            DisposeChildControls();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(sidn));
            var unitSystemManager1 = new s4un.lhyi();
            var unitSystemManager2 = new s4un.lhyi();
            var unitSystemManager3 = new s4un.lhyi();
            var unitSystemManager4 = new s4un.lhyi();
            var unitSystemManager5 = new s4un.lhyi();
            this._labelZ = new System.Windows.Forms.Label();
            this._labelLength = new System.Windows.Forms.Label();
            this._labelAngle = new System.Windows.Forms.Label();
            this._textBoxFrontD = new s4gwe.svfv();
            this._textBoxFrontZ = new s4gwe.svfv();
            this._textBoxLength = new s4gwe.svfv();
            this._textBoxAngle = new s4gwe.svfz();
            this._labelEarHeight = new System.Windows.Forms.Label();
            this._labelFront = new System.Windows.Forms.Label();
            this._buttonRemoveArea = new System.Windows.Forms.Button();
            this._labelD = new System.Windows.Forms.Label();
            this._textBoxLabel = new System.Windows.Forms.TextBox();
            this._labelBack = new System.Windows.Forms.Label();
            this._textBoxBackZ = new s4gwe.svfv();
            this._textBoxBackD = new s4gwe.svfv();
            this._selectionIndicator = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._comboBoxEarHeight = new System.Windows.Forms.ComboBox();
            this._groupBoxBorder = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2.SuspendLayout();
            this._tableLayout.SuspendLayout();
            this._groupBoxBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelZ
            // 
            resources.ApplyResources(this._labelZ, "_labelZ");
            this._labelZ.Name = "_labelZ";
            // 
            // _labelLength
            // 
            resources.ApplyResources(this._labelLength, "_labelLength");
            this._labelLength.Name = "_labelLength";
            // 
            // _labelAngle
            // 
            resources.ApplyResources(this._labelAngle, "_labelAngle");
            this._labelAngle.Name = "_labelAngle";
            // 
            // _textBoxFrontD
            // 
            resources.ApplyResources(this._textBoxFrontD, "_textBoxFrontD");
            this._textBoxFrontD.schr = LengthQuantity;
            this._textBoxFrontD.Name = "_textBoxFrontD";
            this._textBoxFrontD.schr = unitSystemManager1;
            this._textBoxFrontD.schr = 0D;
            // 
            // _textBoxFrontZ
            // 
            resources.ApplyResources(this._textBoxFrontZ, "_textBoxFrontZ");
            this._textBoxFrontZ.schr = LengthQuantity;
            this._textBoxFrontZ.Name = "_textBoxFrontZ";
            this._textBoxFrontZ.schr = unitSystemManager2;
            this._textBoxFrontZ.schr = 0D;
            // 
            // _textBoxLength
            // 
            resources.ApplyResources(this._textBoxLength, "_textBoxLength");
            this._textBoxLength.schr = LengthQuantity;
            this._textBoxLength.Name = "_textBoxLength";
            this._tableLayout.SetRowSpan(this._textBoxLength, 2);
            this._textBoxLength.schr = unitSystemManager3;
            this._textBoxLength.schr = 0D;
            // 
            // _textBoxAngle
            // 
            resources.ApplyResources(this._textBoxAngle, "_textBoxAngle");
            this._textBoxAngle.wloj = 2;
            this._textBoxAngle.wloj = false;
            this._textBoxAngle.wlok = true;
            this._textBoxAngle.wloj = 0D;
            this._textBoxAngle.wlok = 0D;
            this._textBoxAngle.Name = "_textBoxAngle";
            this._tableLayout.SetRowSpan(this._textBoxAngle, 2);
            this._textBoxAngle.wlol = 0D;
            // 
            // _labelEarHeight
            // 
            resources.ApplyResources(this._labelEarHeight, "_labelEarHeight");
            this._labelEarHeight.Name = "_labelEarHeight";
            // 
            // _labelFront
            // 
            resources.ApplyResources(this._labelFront, "_labelFront");
            this._labelFront.Name = "_labelFront";
            // 
            // _buttonRemoveArea
            // 
            resources.ApplyResources(this._buttonRemoveArea, "_buttonRemoveArea");
            this._buttonRemoveArea.Name = "_buttonRemoveArea";
            this._buttonRemoveArea.TabStop = false;
            this._buttonRemoveArea.UseVisualStyleBackColor = true;
            this._buttonRemoveArea.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _labelD
            // 
            resources.ApplyResources(this._labelD, "_labelD");
            this._labelD.Name = "_labelD";
            // 
            // _textBoxLabel
            // 
            resources.ApplyResources(this._textBoxLabel, "_textBoxLabel");
            this._textBoxLabel.Name = "_textBoxLabel";
            // 
            // _labelBack
            // 
            resources.ApplyResources(this._labelBack, "_labelBack");
            this._labelBack.Name = "_labelBack";
            // 
            // _textBoxBackZ
            // 
            resources.ApplyResources(this._textBoxBackZ, "_textBoxBackZ");
            this._textBoxBackZ.schr = LengthQuantity;
            this._textBoxBackZ.Name = "_textBoxBackZ";
            this._textBoxBackZ.schr = unitSystemManager4;
            this._textBoxBackZ.schr = 0D;
            // 
            // _textBoxBackD
            // 
            resources.ApplyResources(this._textBoxBackD, "_textBoxBackD");
            this._textBoxBackD.schr = LengthQuantity;
            this._textBoxBackD.Name = "_textBoxBackD";
            this._textBoxBackD.schr = unitSystemManager5;
            this._textBoxBackD.schr = 0D;
            // 
            // _selectionIndicator
            // 
            this._selectionIndicator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(94)))), ((int)(((byte)(118)))));
            resources.ApplyResources(this._selectionIndicator, "_selectionIndicator");
            this._selectionIndicator.Name = "_selectionIndicator";
            this._tableLayout.SetRowSpan(this._selectionIndicator, 5);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this._tableLayout.SetColumnSpan(this.tableLayoutPanel2, 5);
            this.tableLayoutPanel2.Controls.Add(this._buttonRemoveArea, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._textBoxLabel, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _tableLayout
            // 
            resources.ApplyResources(this._tableLayout, "_tableLayout");
            this._tableLayout.Controls.Add(this._labelBack, 0, 3);
            this._tableLayout.Controls.Add(this._textBoxBackZ, 2, 3);
            this._tableLayout.Controls.Add(this._textBoxBackD, 1, 3);
            this._tableLayout.Controls.Add(this._selectionIndicator, 5, 0);
            this._tableLayout.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this._tableLayout.Controls.Add(this._labelD, 1, 1);
            this._tableLayout.Controls.Add(this._labelZ, 2, 1);
            this._tableLayout.Controls.Add(this._labelLength, 3, 1);
            this._tableLayout.Controls.Add(this._labelAngle, 4, 1);
            this._tableLayout.Controls.Add(this._textBoxFrontD, 1, 2);
            this._tableLayout.Controls.Add(this._textBoxFrontZ, 2, 2);
            this._tableLayout.Controls.Add(this._textBoxLength, 3, 2);
            this._tableLayout.Controls.Add(this._textBoxAngle, 4, 2);
            this._tableLayout.Controls.Add(this._labelEarHeight, 1, 4);
            this._tableLayout.Controls.Add(this._comboBoxEarHeight, 2, 4);
            this._tableLayout.Controls.Add(this._labelFront, 0, 2);
            this._tableLayout.Name = "_tableLayout";
            // 
            // _comboBoxEarHeight
            // 
            resources.ApplyResources(this._comboBoxEarHeight, "_comboBoxEarHeight");
            this._tableLayout.SetColumnSpan(this._comboBoxEarHeight, 3);
            this._comboBoxEarHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxEarHeight.FormattingEnabled = true;
            this._comboBoxEarHeight.Name = "_comboBoxEarHeight";
            // 
            // _groupBoxBorder
            // 
            this._groupBoxBorder.Controls.Add(this._tableLayout);
            resources.ApplyResources(this._groupBoxBorder, "_groupBoxBorder");
            this._groupBoxBorder.Name = "_groupBoxBorder";
            this._groupBoxBorder.TabStop = false;
            // 
            // AudienceAreaDefaultPropertiesView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBoxBorder);
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(0, 150);
            this.MinimumSize = new System.Drawing.Size(300, 150);
            this.Name = "AudienceAreaDefaultPropertiesView";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this._tableLayout.ResumeLayout(false);
            this._tableLayout.PerformLayout();
            this._groupBoxBorder.ResumeLayout(false);
            this._groupBoxBorder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _labelZ;
        private System.Windows.Forms.Label _labelLength;
        private System.Windows.Forms.Label _labelAngle;
        private s4gwe.svfv _textBoxFrontD;
        private s4gwe.svfv _textBoxFrontZ;
        private s4gwe.svfv _textBoxLength;
        private System.Windows.Forms.TableLayoutPanel _tableLayout;
        private System.Windows.Forms.Label _labelBack;
        private s4gwe.svfv _textBoxBackZ;
        private s4gwe.svfv _textBoxBackD;
        private System.Windows.Forms.Label _selectionIndicator;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button _buttonRemoveArea;
        private System.Windows.Forms.TextBox _textBoxLabel;
        private System.Windows.Forms.Label _labelD;
        private s4gwe.svfz _textBoxAngle;
        private System.Windows.Forms.Label _labelEarHeight;
        private System.Windows.Forms.ComboBox _comboBoxEarHeight;
        private System.Windows.Forms.Label _labelFront;
        private System.Windows.Forms.GroupBox _groupBoxBorder;
    }
}
