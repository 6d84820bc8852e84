partial class LevelFalloffEditor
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelFalloffEditor));
        this._radioButtonNoneDecrease = new System.Windows.Forms.RadioButton();
        this._radioButtonStandardDecrease = new System.Windows.Forms.RadioButton();
        this._radioButtonOther = new System.Windows.Forms.RadioButton();
        this._comboBoxOther = new System.Windows.Forms.ComboBox();
        this._groupBox = new System.Windows.Forms.GroupBox();
        this._groupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // _radioButtonNoneDecrease
        // 
        resources.ApplyResources(this._radioButtonNoneDecrease, "_radioButtonNoneDecrease");
        this._radioButtonNoneDecrease.Name = "_radioButtonNoneDecrease";
        this._radioButtonNoneDecrease.TabStop = true;
        this._radioButtonNoneDecrease.UseVisualStyleBackColor = true;
        this._radioButtonNoneDecrease.CheckedChanged += new System.EventHandler(this.OnNoneDecreaseCheckedChanged);
        // 
        // _radioButtonStandardDecrease
        // 
        resources.ApplyResources(this._radioButtonStandardDecrease, "_radioButtonStandardDecrease");
        this._radioButtonStandardDecrease.Name = "_radioButtonStandardDecrease";
        this._radioButtonStandardDecrease.TabStop = true;
        this._radioButtonStandardDecrease.UseVisualStyleBackColor = true;
        this._radioButtonStandardDecrease.CheckedChanged += new System.EventHandler(this.OnStandardDecreaseCheckedChanged);
        // 
        // _radioButtonOther
        // 
        resources.ApplyResources(this._radioButtonOther, "_radioButtonOther");
        this._radioButtonOther.Name = "_radioButtonOther";
        this._radioButtonOther.TabStop = true;
        this._radioButtonOther.UseVisualStyleBackColor = true;
        this._radioButtonOther.CheckedChanged += new System.EventHandler(this.OnOtherCheckedChanged);
        // 
        // _comboBoxOther
        // 
        resources.ApplyResources(this._comboBoxOther, "_comboBoxOther");
        this._comboBoxOther.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBoxOther.FormattingEnabled = true;
        this._comboBoxOther.Name = "_comboBoxOther";
        this._comboBoxOther.SelectedIndexChanged += new System.EventHandler(this.OnOtherSelected);
        // 
        // _groupBox
        // 
        resources.ApplyResources(this._groupBox, "_groupBox");
        this._groupBox.Controls.Add(this._comboBoxOther);
        this._groupBox.Controls.Add(this._radioButtonOther);
        this._groupBox.Controls.Add(this._radioButtonNoneDecrease);
        this._groupBox.Controls.Add(this._radioButtonStandardDecrease);
        this._groupBox.Name = "_groupBox";
        this._groupBox.TabStop = false;
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._groupBox);
        this.Name = "LevelFalloffEditor";
        this._groupBox.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    private System.Windows.Forms.RadioButton _radioButtonNoneDecrease;
    private System.Windows.Forms.RadioButton _radioButtonStandardDecrease;
    private System.Windows.Forms.RadioButton _radioButtonOther;
    private System.Windows.Forms.ComboBox _comboBoxOther;
    private System.Windows.Forms.GroupBox _groupBox;
}
