using BRASATRA.GUI.WinForms.ExtendedControls;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    partial class AudienceAreaRelativePropertiesView
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudienceAreaRelativePropertiesView));
            this.m_GroupBoxBorder = new System.Windows.Forms.GroupBox();
            this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_LabelBack = new System.Windows.Forms.Label();
            this.m_TextBoxBackAngle = new BRASATRA.GUI.WinForms.ExtendedControls.AngleTextBoxGui();
            this.m_TextBoxBackLength = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_TextBoxBackZRelative = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_TextBoxBackD = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_SelectionIndicator = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ButtonRemoveArea = new System.Windows.Forms.Button();
            this.m_TextBoxLabel = new System.Windows.Forms.TextBox();
            this.m_LabelZ = new System.Windows.Forms.Label();
            this.m_LabelLength = new System.Windows.Forms.Label();
            this.m_LabelAngle = new System.Windows.Forms.Label();
            this.m_TextBoxFrontD = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_TextBoxFrontZRelative = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_TextBoxFrontLength = new BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui();
            this.m_TextBoxFrontAngle = new BRASATRA.GUI.WinForms.ExtendedControls.AngleTextBoxGui();
            this.m_LabelEarHeight = new System.Windows.Forms.Label();
            this.m_ComboBoxEarHeight = new System.Windows.Forms.ComboBox();
            this.m_LabelFront = new System.Windows.Forms.Label();
            this.m_LabelD = new System.Windows.Forms.Label();
            this.m_GroupBoxBorder.SuspendLayout();
            this.m_TableLayout.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GroupBoxBorder
            // 
            this.m_GroupBoxBorder.Controls.Add(this.m_TableLayout);
            resources.ApplyResources(this.m_GroupBoxBorder, "_groupBoxBorder");
            this.m_GroupBoxBorder.Name = "_groupBoxBorder";
            this.m_GroupBoxBorder.TabStop = false;
            // 
            // m_TableLayout
            // 
            resources.ApplyResources(this.m_TableLayout, "_tableLayout");
            this.m_TableLayout.Controls.Add(this.m_LabelBack, 0, 3);
            this.m_TableLayout.Controls.Add(this.m_TextBoxBackAngle, 4, 3);
            this.m_TableLayout.Controls.Add(this.m_TextBoxBackLength, 3, 3);
            this.m_TableLayout.Controls.Add(this.m_TextBoxBackZRelative, 2, 3);
            this.m_TableLayout.Controls.Add(this.m_TextBoxBackD, 1, 3);
            this.m_TableLayout.Controls.Add(this.m_SelectionIndicator, 5, 0);
            this.m_TableLayout.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.m_TableLayout.Controls.Add(this.m_LabelD, 1, 1);
            this.m_TableLayout.Controls.Add(this.m_LabelZ, 2, 1);
            this.m_TableLayout.Controls.Add(this.m_LabelLength, 3, 1);
            this.m_TableLayout.Controls.Add(this.m_LabelAngle, 4, 1);
            this.m_TableLayout.Controls.Add(this.m_TextBoxFrontD, 1, 2);
            this.m_TableLayout.Controls.Add(this.m_TextBoxFrontZRelative, 2, 2);
            this.m_TableLayout.Controls.Add(this.m_TextBoxFrontLength, 3, 2);
            this.m_TableLayout.Controls.Add(this.m_TextBoxFrontAngle, 4, 2);
            this.m_TableLayout.Controls.Add(this.m_LabelEarHeight, 1, 4);
            this.m_TableLayout.Controls.Add(this.m_ComboBoxEarHeight, 2, 4);
            this.m_TableLayout.Controls.Add(this.m_LabelFront, 0, 2);
            this.m_TableLayout.Name = "_tableLayout";
            // 
            // m_LabelBack
            // 
            resources.ApplyResources(this.m_LabelBack, "_labelBack");
            this.m_LabelBack.Name = "_labelBack";
            // 
            // m_TextBoxBackAngle
            // 
            this.m_TextBoxBackAngle.ClipMode = BRASATRA.Units.AngleUnits.AngleClipMode.ClipToNormalizedPositivePeriod;
            resources.ApplyResources(this.m_TextBoxBackAngle, "_textBoxBackAngle");
            this.m_TextBoxBackAngle.UseDefaultRange = false;
            this.m_TextBoxBackAngle.Periodic = true;
            this.m_TextBoxBackAngle.Maximum = 0D;
            this.m_TextBoxBackAngle.Minimum = -360D;
            this.m_TextBoxBackAngle.Name = "_textBoxBackAngle";
            this.m_TextBoxBackAngle.Value = 0D;
            // 
            // m_TextBoxBackLength
            // 
            resources.ApplyResources(this.m_TextBoxBackLength, "_textBoxBackLength");
            this.m_TextBoxBackLength.Name = "_textBoxBackLength";
            this.m_TextBoxBackLength.Value = 0D;
            // 
            // m_TextBoxBackZRelative
            // 
            resources.ApplyResources(this.m_TextBoxBackZRelative, "_textBoxBackZ");
            this.m_TextBoxBackZRelative.Name = "_textBoxBackZ";
            this.m_TextBoxBackZRelative.Value = 0D;
            // 
            // m_TextBoxBackD
            // 
            resources.ApplyResources(this.m_TextBoxBackD, "_textBoxBackD");
            this.m_TextBoxBackD.Name = "_textBoxBackD";
            this.m_TextBoxBackD.Value = 0D;
            // 
            // m_SelectionIndicator
            // 
            this.m_SelectionIndicator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(94)))), ((int)(((byte)(118)))));
            resources.ApplyResources(this.m_SelectionIndicator, "_selectionIndicator");
            this.m_SelectionIndicator.Name = "_selectionIndicator";
            this.m_TableLayout.SetRowSpan(this.m_SelectionIndicator, 5);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.m_TableLayout.SetColumnSpan(this.tableLayoutPanel2, 5);
            this.tableLayoutPanel2.Controls.Add(this.m_ButtonRemoveArea, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_TextBoxLabel, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // m_ButtonRemoveArea
            // 
            resources.ApplyResources(this.m_ButtonRemoveArea, "_buttonRemoveArea");
            this.m_ButtonRemoveArea.Margin = new System.Windows.Forms.Padding(1);
            this.m_ButtonRemoveArea.Name = "_buttonRemoveArea";
            this.m_ButtonRemoveArea.TabStop = false;
            this.m_ButtonRemoveArea.UseVisualStyleBackColor = true;
            this.m_ButtonRemoveArea.Click += new System.EventHandler(this.OnRemoveAreaButtonClicked);
            // 
            // m_TextBoxLabel
            // 
            resources.ApplyResources(this.m_TextBoxLabel, "_textBoxLabel");
            this.m_TextBoxLabel.Name = "_textBoxLabel";
            // 
            // m_LabelZ
            // 
            resources.ApplyResources(this.m_LabelZ, "_labelZ");
            this.m_LabelZ.Name = "_labelZ";
            // 
            // m_LabelLength
            // 
            resources.ApplyResources(this.m_LabelLength, "_labelLength");
            this.m_LabelLength.Name = "_labelLength";
            // 
            // m_LabelAngle
            // 
            resources.ApplyResources(this.m_LabelAngle, "_labelAngle");
            this.m_LabelAngle.Name = "_labelAngle";
            // 
            // m_TextBoxFrontD
            // 
            resources.ApplyResources(this.m_TextBoxFrontD, "_textBoxFrontD");
            this.m_TextBoxFrontD.Name = "_textBoxFrontD";
            this.m_TextBoxFrontD.Value = 0D;
            // 
            // m_TextBoxFrontZRelative
            // 
            resources.ApplyResources(this.m_TextBoxFrontZRelative, "_textBoxFrontZ");
            this.m_TextBoxFrontZRelative.Name = "_textBoxFrontZ";
            this.m_TextBoxFrontZRelative.Value = 0D;
            // 
            // m_TextBoxFrontLength
            // 
            resources.ApplyResources(this.m_TextBoxFrontLength, "_textBoxFrontLength");
            this.m_TextBoxFrontLength.Name = "_textBoxFrontLength";
            this.m_TextBoxFrontLength.Value = 0D;
            // 
            // m_TextBoxFrontAngle
            // 
            this.m_TextBoxFrontAngle.ClipMode = BRASATRA.Units.AngleUnits.AngleClipMode.ClipToNormalizedPositivePeriod;
            resources.ApplyResources(this.m_TextBoxFrontAngle, "_textBoxFrontAngle");
            this.m_TextBoxFrontAngle.Periodic = true;
            this.m_TextBoxFrontAngle.Name = "_textBoxFrontAngle";
            this.m_TextBoxFrontAngle.Value = 0D;
            // 
            // m_LabelEarHeight
            // 
            resources.ApplyResources(this.m_LabelEarHeight, "_labelEarHeight");
            this.m_LabelEarHeight.Name = "_labelEarHeight";
            // 
            // m_ComboBoxEarHeight
            // 
            resources.ApplyResources(this.m_ComboBoxEarHeight, "_comboBoxEarHeight");
            this.m_TableLayout.SetColumnSpan(this.m_ComboBoxEarHeight, 3);
            this.m_ComboBoxEarHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxEarHeight.FormattingEnabled = true;
            this.m_ComboBoxEarHeight.Name = "_comboBoxEarHeight";
            // 
            // m_LabelFront
            // 
            resources.ApplyResources(this.m_LabelFront, "_labelFront");
            this.m_LabelFront.Name = "_labelFront";
            // 
            // m_LabelD
            // 
            resources.ApplyResources(this.m_LabelD, "_labelD");
            this.m_LabelD.Name = "_labelD";
            // 
            // AudienceAreaRelativePropertiesView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_GroupBoxBorder);
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(0, 150);
            this.MinimumSize = new System.Drawing.Size(300, 150);
            this.Name = "AudienceAreaRelativePropertiesView";
            this.m_GroupBoxBorder.ResumeLayout(false);
            this.m_GroupBoxBorder.PerformLayout();
            this.m_TableLayout.ResumeLayout(false);
            this.m_TableLayout.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_GroupBoxBorder;
        private TableLayoutPanel m_TableLayout;
        private Button m_ButtonRemoveArea;
        private Label m_LabelD;
        private Label m_LabelZ;
        private Label m_LabelLength;
        private Label m_LabelAngle;
        private LengthTextBoxGui m_TextBoxFrontD;
        private LengthTextBoxGui m_TextBoxFrontZRelative;
        private LengthTextBoxGui m_TextBoxFrontLength;
        private AngleTextBoxGui m_TextBoxFrontAngle;
        private Label m_LabelBack;
        private AngleTextBoxGui m_TextBoxBackAngle;
        private LengthTextBoxGui m_TextBoxBackLength;
        private LengthTextBoxGui m_TextBoxBackZRelative;
        private LengthTextBoxGui m_TextBoxBackD;
        private Label m_LabelEarHeight;
        private ComboBox m_ComboBoxEarHeight;
        private TableLayoutPanel tableLayoutPanel2;
        private TextBox m_TextBoxLabel;
        private Label m_LabelFront;
        private Label m_SelectionIndicator;
    }
}
