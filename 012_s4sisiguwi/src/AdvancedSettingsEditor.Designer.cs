partial class AdvancedSettingsEditor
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsEditor));
        this._radioButtonGlobalEQWithRolloff = new System.Windows.Forms.RadioButton();
        this._radioButtonMaxGain = new System.Windows.Forms.RadioButton();
        this._radioButtonGlobalEQ = new System.Windows.Forms.RadioButton();
        this._labelFilterNormalization = new System.Windows.Forms.Label();
        this._labelResolution = new System.Windows.Forms.Label();
        this._labelHiRes = new System.Windows.Forms.Label();
        this._labelLoRes = new System.Windows.Forms.Label();
        this._trackBarResolution = new System.Windows.Forms.TrackBar();
        this._labelFrequencyRange = new System.Windows.Forms.Label();
        this._comboBoxUpperFrequency = new System.Windows.Forms.ComboBox();
        this._labelTo = new System.Windows.Forms.Label();
        this._labelFrom = new System.Windows.Forms.Label();
        this._comboBoxLowerFrequency = new System.Windows.Forms.ComboBox();
        this._checkBoxAdvanced = new System.Windows.Forms.CheckBox();
        this._groupBox = new System.Windows.Forms.GroupBox();
        this._comboBoxReferenceReceivers = new System.Windows.Forms.ComboBox();
        this._radioButtonReferenceReceiver = new System.Windows.Forms.RadioButton();
        ((System.ComponentModel.ISupportInitialize)(this._trackBarResolution)).BeginInit();
        this._groupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // _radioButtonGlobalEQWithRolloff
        // 
        resources.ApplyResources(this._radioButtonGlobalEQWithRolloff, "_radioButtonGlobalEQWithRolloff");
        this._radioButtonGlobalEQWithRolloff.Name = "_radioButtonGlobalEQWithRolloff";
        this._radioButtonGlobalEQWithRolloff.UseVisualStyleBackColor = true;
        this._radioButtonGlobalEQWithRolloff.CheckedChanged += new System.EventHandler(this.OnGlobalEqWithRolloffCheckedChanged);
        // 
        // _radioButtonMaxGain
        // 
        resources.ApplyResources(this._radioButtonMaxGain, "_radioButtonMaxGain");
        this._radioButtonMaxGain.Checked = true;
        this._radioButtonMaxGain.Name = "_radioButtonMaxGain";
        this._radioButtonMaxGain.TabStop = true;
        this._radioButtonMaxGain.UseVisualStyleBackColor = true;
        this._radioButtonMaxGain.CheckedChanged += new System.EventHandler(this.OnMaxGainCheckedChanged);
        // 
        // _radioButtonGlobalEQ
        // 
        resources.ApplyResources(this._radioButtonGlobalEQ, "_radioButtonGlobalEQ");
        this._radioButtonGlobalEQ.Name = "_radioButtonGlobalEQ";
        this._radioButtonGlobalEQ.UseVisualStyleBackColor = true;
        this._radioButtonGlobalEQ.CheckedChanged += new System.EventHandler(this.OnGlobalEqCheckedChanged);
        // 
        // _labelFilterNormalization
        // 
        resources.ApplyResources(this._labelFilterNormalization, "_labelFilterNormalization");
        this._labelFilterNormalization.Name = "_labelFilterNormalization";
        // 
        // _labelResolution
        // 
        resources.ApplyResources(this._labelResolution, "_labelResolution");
        this._labelResolution.Name = "_labelResolution";
        // 
        // _labelHiRes
        // 
        resources.ApplyResources(this._labelHiRes, "_labelHiRes");
        this._labelHiRes.Name = "_labelHiRes";
        // 
        // _labelLoRes
        // 
        resources.ApplyResources(this._labelLoRes, "_labelLoRes");
        this._labelLoRes.Name = "_labelLoRes";
        // 
        // _trackBarResolution
        // 
        resources.ApplyResources(this._trackBarResolution, "_trackBarResolution");
        this._trackBarResolution.LargeChange = 1;
        this._trackBarResolution.Maximum = 4;
        this._trackBarResolution.Name = "_trackBarResolution";
        this._trackBarResolution.Value = 2;
        this._trackBarResolution.Scroll += new System.EventHandler(this.OnResolutionScroll);
        // 
        // _labelFrequencyRange
        // 
        resources.ApplyResources(this._labelFrequencyRange, "_labelFrequencyRange");
        this._labelFrequencyRange.Name = "_labelFrequencyRange";
        // 
        // _comboBoxUpperFrequency
        // 
        this._comboBoxUpperFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBoxUpperFrequency.FormattingEnabled = true;
        resources.ApplyResources(this._comboBoxUpperFrequency, "_comboBoxUpperFrequency");
        this._comboBoxUpperFrequency.Name = "_comboBoxUpperFrequency";
        this._comboBoxUpperFrequency.SelectedIndexChanged += new System.EventHandler(this.OnUpperFrequencyChanged);
        // 
        // _labelTo
        // 
        resources.ApplyResources(this._labelTo, "_labelTo");
        this._labelTo.Name = "_labelTo";
        // 
        // _labelFrom
        // 
        resources.ApplyResources(this._labelFrom, "_labelFrom");
        this._labelFrom.Name = "_labelFrom";
        // 
        // _comboBoxLowerFrequency
        // 
        this._comboBoxLowerFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBoxLowerFrequency.FormattingEnabled = true;
        resources.ApplyResources(this._comboBoxLowerFrequency, "_comboBoxLowerFrequency");
        this._comboBoxLowerFrequency.Name = "_comboBoxLowerFrequency";
        this._comboBoxLowerFrequency.SelectedIndexChanged += new System.EventHandler(this.OnLowerFrequencyChanged);
        // 
        // _checkBoxAdvanced
        // 
        resources.ApplyResources(this._checkBoxAdvanced, "_checkBoxAdvanced");
        this._checkBoxAdvanced.Name = "_checkBoxAdvanced";
        this._checkBoxAdvanced.UseVisualStyleBackColor = true;
        this._checkBoxAdvanced.CheckedChanged += new System.EventHandler(this.OnAdvancedCheckedChanged);
        // 
        // _groupBox
        // 
        resources.ApplyResources(this._groupBox, "_groupBox");
        this._groupBox.Controls.Add(this._comboBoxReferenceReceivers);
        this._groupBox.Controls.Add(this._radioButtonReferenceReceiver);
        this._groupBox.Controls.Add(this._labelFrequencyRange);
        this._groupBox.Controls.Add(this._comboBoxLowerFrequency);
        this._groupBox.Controls.Add(this._radioButtonGlobalEQWithRolloff);
        this._groupBox.Controls.Add(this._labelFrom);
        this._groupBox.Controls.Add(this._radioButtonMaxGain);
        this._groupBox.Controls.Add(this._labelTo);
        this._groupBox.Controls.Add(this._radioButtonGlobalEQ);
        this._groupBox.Controls.Add(this._comboBoxUpperFrequency);
        this._groupBox.Controls.Add(this._labelFilterNormalization);
        this._groupBox.Controls.Add(this._trackBarResolution);
        this._groupBox.Controls.Add(this._labelResolution);
        this._groupBox.Controls.Add(this._labelLoRes);
        this._groupBox.Controls.Add(this._labelHiRes);
        this._groupBox.Name = "_groupBox";
        this._groupBox.TabStop = false;
        // 
        // _comboBoxReferenceReceivers
        // 
        resources.ApplyResources(this._comboBoxReferenceReceivers, "_comboBoxReferenceReceivers");
        this._comboBoxReferenceReceivers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBoxReferenceReceivers.FormattingEnabled = true;
        this._comboBoxReferenceReceivers.Name = "_comboBoxReferenceReceivers";
        this._comboBoxReferenceReceivers.SelectedIndexChanged += new System.EventHandler(this.OnReferenceReceiverSelected);
        // 
        // _radioButtonReferenceReceiver
        // 
        resources.ApplyResources(this._radioButtonReferenceReceiver, "_radioButtonReferenceReceiver");
        this._radioButtonReferenceReceiver.Name = "_radioButtonReferenceReceiver";
        this._radioButtonReferenceReceiver.UseVisualStyleBackColor = true;
        this._radioButtonReferenceReceiver.CheckedChanged += new System.EventHandler(this.OnReferenceReceiverCheckedChanged);
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._groupBox);
        this.Controls.Add(this._checkBoxAdvanced);
        this.Name = "AdvancedSettingsEditor";
        ((System.ComponentModel.ISupportInitialize)(this._trackBarResolution)).EndInit();
        this._groupBox.ResumeLayout(false);
        this._groupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.RadioButton _radioButtonGlobalEQWithRolloff;
    private System.Windows.Forms.RadioButton _radioButtonMaxGain;
    private System.Windows.Forms.RadioButton _radioButtonGlobalEQ;
    private System.Windows.Forms.Label _labelFilterNormalization;
    private System.Windows.Forms.Label _labelResolution;
    private System.Windows.Forms.Label _labelHiRes;
    private System.Windows.Forms.Label _labelLoRes;
    private System.Windows.Forms.TrackBar _trackBarResolution;
    private System.Windows.Forms.Label _labelFrequencyRange;
    private System.Windows.Forms.ComboBox _comboBoxUpperFrequency;
    private System.Windows.Forms.Label _labelTo;
    private System.Windows.Forms.Label _labelFrom;
    private System.Windows.Forms.ComboBox _comboBoxLowerFrequency;
    private System.Windows.Forms.CheckBox _checkBoxAdvanced;
    private System.Windows.Forms.GroupBox _groupBox;
    private System.Windows.Forms.ComboBox _comboBoxReferenceReceivers;
    private System.Windows.Forms.RadioButton _radioButtonReferenceReceiver;
}
