using s3g = BRASATRA.GUI;
using SidebarTreeView = BRASATRA.Focus.GUI.WinForms.SidebarTreeView;
using DelegateExtensions = Core.DelegateExtensions;

namespace s4fgwi
{
    partial class sicx
    {
        /// <summary>
        /// Notwendige Designervariable.
        /// </summary>
        private readonly System.ComponentModel.Container components = null;

        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonStartAutoSplay;
        private System.Windows.Forms.CheckBox _checkBoxKeepArrayTiltAngle;
        private System.Windows.Forms.ComboBox _comboBoxFirstBox;
        private System.Windows.Forms.ComboBox _comboBoxLastBox;
        private s3g.Divider _dividerLabel1;
        private s3g.Divider _dividerLabel2;
        private s3g.Divider _dividerLabel3;
        private s3g.Divider _dividerLabel4;
        private bool _keepArrayTiltAngle;
        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.Label _label4;
        private System.Windows.Forms.Panel _panelAutoSplayStrategy;
        private System.Windows.Forms.Panel _panelBoxSelection;
        private System.Windows.Forms.Panel _panelBoxStrategyTitle;
        private System.Windows.Forms.Panel _panelContainer;
        private System.Windows.Forms.Panel _panelOkButton;
        private System.Windows.Forms.Panel _panelTargetAreasTitle;
        private System.Windows.Forms.Panel _panelTargetAudienceAreas;
        private System.Windows.Forms.RadioButton _radioButtonArcuate;
        private System.Windows.Forms.RadioButton _radioButtonConventional;
        private System.Windows.Forms.RadioButton _radioButtonSpiral;
        private s3g.SectionToggleButton _smallButtonToggleStrategy;
        private s3g.SectionToggleButton _smallButtonToggleTargetAreas;
        private SidebarTreeView _treeViewTargetAudienceAreas;
        private bool _closeRequested;
        private bool _isClosing;

        private void AutoSplayGuiFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            _isClosing = true;
            DelegateExtensions.SafeInvoke(Cancel);
            _isClosing = false;

            if (!_closeRequested)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing); 
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Designermethode. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sicx));
            this._label1 = new System.Windows.Forms.Label();
            this._label2 = new System.Windows.Forms.Label();
            this._label3 = new System.Windows.Forms.Label();
            this._buttonStartAutoSplay = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._label4 = new System.Windows.Forms.Label();
            this._comboBoxFirstBox = new System.Windows.Forms.ComboBox();
            this._comboBoxLastBox = new System.Windows.Forms.ComboBox();
            this._radioButtonConventional = new System.Windows.Forms.RadioButton();
            this._radioButtonSpiral = new System.Windows.Forms.RadioButton();
            this._radioButtonArcuate = new System.Windows.Forms.RadioButton();
            this._panelBoxSelection = new System.Windows.Forms.Panel();
            this._dividerLabel1 = new s3g.Divider();
            this._panelAutoSplayStrategy = new System.Windows.Forms.Panel();
            this._checkBoxKeepArrayTiltAngle = new System.Windows.Forms.CheckBox();
            this._dividerLabel2 = new s3g.Divider();
            this._panelBoxStrategyTitle = new System.Windows.Forms.Panel();
            this._smallButtonToggleStrategy = new s3g.SectionToggleButton();
            this._panelTargetAudienceAreas = new System.Windows.Forms.Panel();
            this._treeViewTargetAudienceAreas = new SidebarTreeView();
            this._dividerLabel4 = new s3g.Divider();
            this._panelContainer = new System.Windows.Forms.Panel();
            this._panelTargetAreasTitle = new System.Windows.Forms.Panel();
            this._smallButtonToggleTargetAreas = new s3g.SectionToggleButton();
            this._dividerLabel3 = new s3g.Divider();
            this._panelOkButton = new System.Windows.Forms.Panel();
            this._panelBoxSelection.SuspendLayout();
            this._panelAutoSplayStrategy.SuspendLayout();
            this._panelBoxStrategyTitle.SuspendLayout();
            this._panelTargetAudienceAreas.SuspendLayout();
            this._panelContainer.SuspendLayout();
            this._panelTargetAreasTitle.SuspendLayout();
            this._panelOkButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // _label1
            // 
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _label2
            // 
            resources.ApplyResources(this._label2, "_label2");
            this._label2.Name = "_label2";
            // 
            // _label3
            // 
            resources.ApplyResources(this._label3, "_label3");
            this._label3.Name = "_label3";
            // 
            // _buttonStartAutoSplay
            // 
            resources.ApplyResources(this._buttonStartAutoSplay, "_buttonStartAutoSplay");
            this._buttonStartAutoSplay.Name = "_buttonStartAutoSplay";
            this._buttonStartAutoSplay.Click += new System.EventHandler(ButtonStartAutoSplayClick);
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Click += new System.EventHandler(ButtonCancelClick);
            // 
            // _label4
            // 
            resources.ApplyResources(this._label4, "_label4");
            this._label4.Name = "_label4";
            // 
            // _comboBoxFirstBox
            // 
            resources.ApplyResources(this._comboBoxFirstBox, "_comboBoxFirstBox");
            this._comboBoxFirstBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxFirstBox.Name = "_comboBoxFirstBox";
            this._comboBoxFirstBox.SelectedIndexChanged += new System.EventHandler(this.ComboBoxFirstBoxSelectedIndexChanged);
            // 
            // _comboBoxLastBox
            // 
            resources.ApplyResources(this._comboBoxLastBox, "_comboBoxLastBox");
            this._comboBoxLastBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxLastBox.Name = "_comboBoxLastBox";
            this._comboBoxLastBox.SelectedIndexChanged += new System.EventHandler(this.ComboBoxLastBoxSelectedIndexChanged);
            // 
            // _radioButtonConventional
            // 
            resources.ApplyResources(this._radioButtonConventional, "_radioButtonConventional");
            this._radioButtonConventional.Checked = true;
            this._radioButtonConventional.Name = "_radioButtonConventional";
            this._radioButtonConventional.TabStop = true;
            this._radioButtonConventional.UseVisualStyleBackColor = true;
            // 
            // _radioButtonSpiral
            // 
            resources.ApplyResources(this._radioButtonSpiral, "_radioButtonSpiral");
            this._radioButtonSpiral.Name = "_radioButtonSpiral";
            this._radioButtonSpiral.TabStop = true;
            this._radioButtonSpiral.UseVisualStyleBackColor = true;
            // 
            // _radioButtonArcuate
            // 
            resources.ApplyResources(this._radioButtonArcuate, "_radioButtonArcuate");
            this._radioButtonArcuate.Name = "_radioButtonArcuate";
            this._radioButtonArcuate.TabStop = true;
            this._radioButtonArcuate.UseVisualStyleBackColor = true;
            // 
            // _panelBoxSelection
            // 
            this._panelBoxSelection.Controls.Add(this._label1);
            this._panelBoxSelection.Controls.Add(this._dividerLabel1);
            this._panelBoxSelection.Controls.Add(this._comboBoxLastBox);
            this._panelBoxSelection.Controls.Add(this._label2);
            this._panelBoxSelection.Controls.Add(this._comboBoxFirstBox);
            this._panelBoxSelection.Controls.Add(this._label3);
            resources.ApplyResources(this._panelBoxSelection, "_panelBoxSelection");
            this._panelBoxSelection.Name = "_panelBoxSelection";
            // 
            // _dividerLabel1
            // 
            this._dividerLabel1.IsVertical = false;
            this._dividerLabel1.TextIndent = 0;
            resources.ApplyResources(this._dividerLabel1, "_dividerLabel1");
            this._dividerLabel1.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            this._dividerLabel1.Name = "_dividerLabel1";
            // 
            // _panelAutoSplayStrategy
            // 
            this._panelAutoSplayStrategy.Controls.Add(this._checkBoxKeepArrayTiltAngle);
            this._panelAutoSplayStrategy.Controls.Add(this._radioButtonSpiral);
            this._panelAutoSplayStrategy.Controls.Add(this._radioButtonArcuate);
            this._panelAutoSplayStrategy.Controls.Add(this._radioButtonConventional);
            resources.ApplyResources(this._panelAutoSplayStrategy, "_panelAutoSplayStrategy");
            this._panelAutoSplayStrategy.Name = "_panelAutoSplayStrategy";
            // 
            // _checkBoxKeepArrayTiltAngle
            // 
            resources.ApplyResources(this._checkBoxKeepArrayTiltAngle, "_checkBoxKeepArrayTiltAngle");
            this._checkBoxKeepArrayTiltAngle.Name = "_checkBoxKeepArrayTiltAngle";
            this._checkBoxKeepArrayTiltAngle.UseVisualStyleBackColor = true;
            this._checkBoxKeepArrayTiltAngle.CheckedChanged += new System.EventHandler(CheckBoxKeepArrayTiltAngleCheckedChanged);
            // 
            // _dividerLabel2
            // 
            this._dividerLabel2.IsVertical = false;
            this._dividerLabel2.TextIndent = 0;
            resources.ApplyResources(this._dividerLabel2, "_dividerLabel2");
            this._dividerLabel2.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            this._dividerLabel2.Name = "_dividerLabel2";
            this._dividerLabel2.Click += new System.EventHandler(DividerLabel2Click);
            // 
            // _panelBoxStrategyTitle
            // 
            this._panelBoxStrategyTitle.Controls.Add(this._smallButtonToggleStrategy);
            this._panelBoxStrategyTitle.Controls.Add(this._dividerLabel2);
            resources.ApplyResources(this._panelBoxStrategyTitle, "_panelBoxStrategyTitle");
            this._panelBoxStrategyTitle.Name = "_panelBoxStrategyTitle";
            // 
            // _smallButtonToggleStrategy
            // 
            this._smallButtonToggleStrategy.BackColor = System.Drawing.Color.Transparent;
            this._smallButtonToggleStrategy.Mode = s3g.SectionToggleMode.Advanced;
            this._smallButtonToggleStrategy.Look = s3g.SectionToggleLook.Arrow;
            this._smallButtonToggleStrategy.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this._smallButtonToggleStrategy, "_smallButtonToggleStrategy");
            this._smallButtonToggleStrategy.Name = "_smallButtonToggleStrategy";
            this._smallButtonToggleStrategy.Click += new System.EventHandler(SmallButtonToggleStrategyClick);
            // 
            // _panelTargetAudienceAreas
            // 
            this._panelTargetAudienceAreas.Controls.Add(this._treeViewTargetAudienceAreas);
            resources.ApplyResources(this._panelTargetAudienceAreas, "_panelTargetAudienceAreas");
            this._panelTargetAudienceAreas.Name = "_panelTargetAudienceAreas";
            // 
            // _treeView1
            // 
            resources.ApplyResources(this._treeViewTargetAudienceAreas, "_treeView1");
            this._treeViewTargetAudienceAreas.CheckBoxes = true;
            this._treeViewTargetAudienceAreas.FullRowSelect = true;
            this._treeViewTargetAudienceAreas.Name = "_treeViewTargetAudienceAreas";
            this._treeViewTargetAudienceAreas.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("_treeView1.Nodes")))});
            this._treeViewTargetAudienceAreas.ShowPlusMinus = false;
            this._treeViewTargetAudienceAreas.ShowRootLines = false;
            // 
            // _dividerLabel4
            // 
            resources.ApplyResources(this._dividerLabel4, "_dividerLabel4");
            this._dividerLabel4.IsVertical = false;
            this._dividerLabel4.TextIndent = 0;
            this._dividerLabel4.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            this._dividerLabel4.Name = "_dividerLabel4";
            // 
            // _panelContainer
            // 
            resources.ApplyResources(this._panelContainer, "_panelContainer");
            this._panelContainer.Controls.Add(this._panelBoxStrategyTitle);
            this._panelContainer.Controls.Add(this._panelBoxSelection);
            this._panelContainer.Controls.Add(this._panelAutoSplayStrategy);
            this._panelContainer.Controls.Add(this._panelTargetAreasTitle);
            this._panelContainer.Controls.Add(this._panelTargetAudienceAreas);
            this._panelContainer.Name = "_panelContainer";
            // 
            // _panelTargetAreasTitle
            // 
            this._panelTargetAreasTitle.Controls.Add(this._smallButtonToggleTargetAreas);
            this._panelTargetAreasTitle.Controls.Add(this._dividerLabel3);
            resources.ApplyResources(this._panelTargetAreasTitle, "_panelTargetAreasTitle");
            this._panelTargetAreasTitle.Name = "_panelTargetAreasTitle";
            // 
            // _smallButtonToggleTargetAreas
            // 
            this._smallButtonToggleTargetAreas.BackColor = System.Drawing.Color.Transparent;
            this._smallButtonToggleTargetAreas.Mode = s3g.SectionToggleMode.Advanced;
            this._smallButtonToggleTargetAreas.Look = s3g.SectionToggleLook.Arrow;
            this._smallButtonToggleTargetAreas.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this._smallButtonToggleTargetAreas, "_smallButtonToggleTargetAreas");
            this._smallButtonToggleTargetAreas.Name = "_smallButtonToggleTargetAreas";
            this._smallButtonToggleTargetAreas.Click += new System.EventHandler(SmallButtonToggleTargetAreasClick);
            // 
            // _dividerLabel3
            // 
            this._dividerLabel3.IsVertical = false;
            this._dividerLabel3.TextIndent = 0;
            resources.ApplyResources(this._dividerLabel3, "_dividerLabel3");
            this._dividerLabel3.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            this._dividerLabel3.Name = "_dividerLabel3";
            this._dividerLabel3.Click += new System.EventHandler(DividerLabel3Click);
            // 
            // _panelOkButton
            // 
            this._panelOkButton.Controls.Add(this._buttonStartAutoSplay);
            this._panelOkButton.Controls.Add(this._buttonCancel);
            resources.ApplyResources(this._panelOkButton, "_panelOkButton");
            this._panelOkButton.Name = "_panelOkButton";
            // 
            // AutoSplayGui
            // 
            this.AcceptButton = this._buttonStartAutoSplay;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._panelOkButton);
            this.Controls.Add(this._panelContainer);
            this.Controls.Add(this._dividerLabel4);
            this.Controls.Add(this._label4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoSplayGui";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(AutoSplayGuiLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoSplayGuiFormClosing);
            this._panelBoxSelection.ResumeLayout(false);
            this._panelAutoSplayStrategy.ResumeLayout(false);
            this._panelAutoSplayStrategy.PerformLayout();
            this._panelBoxStrategyTitle.ResumeLayout(false);
            this._panelTargetAudienceAreas.ResumeLayout(false);
            this._panelContainer.ResumeLayout(false);
            this._panelTargetAreasTitle.ResumeLayout(false);
            this._panelOkButton.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
