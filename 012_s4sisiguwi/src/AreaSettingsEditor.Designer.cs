partial class AreaSettingsEditor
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
        if (disposing)
        {
            _areaSettings.PropertyChanged -= OnSettingsPropertyChanged;
        }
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaSettingsEditor));
        this._labelArea = new System.Windows.Forms.Label();
        this._radioButtonAudience = new System.Windows.Forms.RadioButton();
        this._radioButtonNonAudience = new System.Windows.Forms.RadioButton();
        this._radioButtonExclude = new System.Windows.Forms.RadioButton();
        this.SuspendLayout();
        // 
        // _labelArea
        // 
        this._labelArea.AutoEllipsis = true;
        resources.ApplyResources(this._labelArea, "_labelArea");
        this._labelArea.Name = "_labelArea";
        // 
        // _radioButtonAudience
        // 
        resources.ApplyResources(this._radioButtonAudience, "_radioButtonAudience");
        this._radioButtonAudience.Name = "_radioButtonAudience";
        this._radioButtonAudience.TabStop = true;
        this._radioButtonAudience.UseVisualStyleBackColor = true;
        this._radioButtonAudience.CheckedChanged += new System.EventHandler(this.OnAudienceCheckedChanged);
        // 
        // _radioButtonNonAudience
        // 
        resources.ApplyResources(this._radioButtonNonAudience, "_radioButtonNonAudience");
        this._radioButtonNonAudience.Name = "_radioButtonNonAudience";
        this._radioButtonNonAudience.TabStop = true;
        this._radioButtonNonAudience.UseVisualStyleBackColor = true;
        this._radioButtonNonAudience.CheckedChanged += new System.EventHandler(this.OnNonAudienceCheckedChanged);
        // 
        // _radioButtonExclude
        // 
        resources.ApplyResources(this._radioButtonExclude, "_radioButtonExclude");
        this._radioButtonExclude.Name = "_radioButtonExclude";
        this._radioButtonExclude.TabStop = true;
        this._radioButtonExclude.UseVisualStyleBackColor = true;
        this._radioButtonExclude.CheckedChanged += new System.EventHandler(this.OnExcludeCheckedChanged);
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._radioButtonExclude);
        this.Controls.Add(this._radioButtonNonAudience);
        this.Controls.Add(this._radioButtonAudience);
        this.Controls.Add(this._labelArea);
        this.Name = "AreaSettingsEditor";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label _labelArea;
    private System.Windows.Forms.RadioButton _radioButtonAudience;
    private System.Windows.Forms.RadioButton _radioButtonNonAudience;
    private System.Windows.Forms.RadioButton _radioButtonExclude;
}
