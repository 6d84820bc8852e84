using System;
using System.Windows.Forms;

namespace s4sisiguwi
{
	partial class LoudnessDirectivityEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoudnessDirectivityEditor));
            _labelPower = new System.Windows.Forms.Label();
            _labelUniformity = new System.Windows.Forms.Label();
            _labelEfficiency = new System.Windows.Forms.Label();
            _labelAvoidance = new System.Windows.Forms.Label();
            _labelAvoidancePercent = new System.Windows.Forms.Label();
            _trackBarAvoidance = new System.Windows.Forms.TrackBar();
            _labelEfficiencyPercent = new System.Windows.Forms.Label();
            _labelOnlyMinimize = new System.Windows.Forms.Label();
            _trackBarEfficiency = new System.Windows.Forms.TrackBar();
            _labelPowerPercent = new System.Windows.Forms.Label();
            _labelObjectiveWeights = new System.Windows.Forms.Label();
            _labelLoud = new System.Windows.Forms.Label();
            _trackBarPower = new System.Windows.Forms.TrackBar();
            _radioButtonLoud = new System.Windows.Forms.RadioButton();
            _radioButtonBalanced = new System.Windows.Forms.RadioButton();
            _radioButtonSmooth = new System.Windows.Forms.RadioButton();
            _radioButtonAvoid = new System.Windows.Forms.RadioButton();
            _radioButtonCustom = new System.Windows.Forms.RadioButton();
            _trackBarUniformity = new System.Windows.Forms.TrackBar();
            _labelUniformityPercent = new System.Windows.Forms.Label();
            _groupBoxOptimizationPriorities = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarAvoidance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarEfficiency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarPower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarUniformity)).BeginInit();
            this._groupBoxOptimizationPriorities.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelPower
            // 
            resources.ApplyResources(this._labelPower, "_labelPower");
            this._labelPower.Name = "_labelPower";
            // 
            // _labelUniformity
            // 
            resources.ApplyResources(this._labelUniformity, "_labelUniformity");
            this._labelUniformity.Name = "_labelUniformity";
            // 
            // _labelEfficiency
            // 
            resources.ApplyResources(this._labelEfficiency, "_labelEfficiency");
            this._labelEfficiency.Name = "_labelEfficiency";
            // 
            // _labelAvoidance
            // 
            resources.ApplyResources(this._labelAvoidance, "_labelAvoidance");
            this._labelAvoidance.Name = "_labelAvoidance";
            // 
            // _labelAvoidancePercent
            // 
            resources.ApplyResources(this._labelAvoidancePercent, "_labelAvoidancePercent");
            this._labelAvoidancePercent.Name = "_labelAvoidancePercent";
            // 
            // _trackBarAvoidance
            // 
            this._trackBarAvoidance.LargeChange = 1;
            resources.ApplyResources(this._trackBarAvoidance, "_trackBarAvoidance");
            this._trackBarAvoidance.Maximum = 20;
            this._trackBarAvoidance.Name = "_trackBarAvoidance";
            this._trackBarAvoidance.Scroll += new System.EventHandler(this.HandleTrackBarAvoidanceValueChanged);
            // 
            // _labelEfficiencyPercent
            // 
            resources.ApplyResources(this._labelEfficiencyPercent, "_labelEfficiencyPercent");
            this._labelEfficiencyPercent.Name = "_labelEfficiencyPercent";
            // 
            // _labelOnlyMinimize
            // 
            resources.ApplyResources(this._labelOnlyMinimize, "_labelOnlyMinimize");
            this._labelOnlyMinimize.Name = "_labelOnlyMinimize";
            // 
            // _trackBarEfficiency
            // 
            this._trackBarEfficiency.LargeChange = 1;
            resources.ApplyResources(this._trackBarEfficiency, "_trackBarEfficiency");
            this._trackBarEfficiency.Maximum = 20;
            this._trackBarEfficiency.Name = "_trackBarEfficiency";
            this._trackBarEfficiency.Scroll += new System.EventHandler(this.HandleTrackBarEfficiencyValueChanged);
            // 
            // _labelPowerPercent
            // 
            resources.ApplyResources(this._labelPowerPercent, "_labelPowerPercent");
            this._labelPowerPercent.Name = "_labelPowerPercent";
            // 
            // _labelObjectiveWeights
            // 
            resources.ApplyResources(this._labelObjectiveWeights, "_labelObjectiveWeights");
            this._labelObjectiveWeights.Name = "_labelObjectiveWeights";
            // 
            // _labelLoud
            // 
            resources.ApplyResources(this._labelLoud, "_labelLoud");
            this._labelLoud.Name = "_labelLoud";
            // 
            // _trackBarPower
            // 
            this._trackBarPower.LargeChange = 1;
            resources.ApplyResources(this._trackBarPower, "_trackBarPower");
            this._trackBarPower.Maximum = 20;
            this._trackBarPower.Name = "_trackBarPower";
            this._trackBarPower.Value = 8;
            this._trackBarPower.Scroll += new System.EventHandler(this.HandleTrackBarPowerValueChanged);
            // 
            // _radioButtonLoud
            // 
            resources.ApplyResources(this._radioButtonLoud, "_radioButtonLoud");
            this._radioButtonLoud.Checked = true;
            this._radioButtonLoud.Name = "_radioButtonLoud";
            this._radioButtonLoud.TabStop = true;
            this._radioButtonLoud.UseVisualStyleBackColor = true;
            this._radioButtonLoud.CheckedChanged += new System.EventHandler(this.HandleRadioButtonLoudCheckedChanged);
            // 
            // _radioButtonBalanced
            // 
            resources.ApplyResources(this._radioButtonBalanced, "_radioButtonBalanced");
            this._radioButtonBalanced.Name = "_radioButtonBalanced";
            this._radioButtonBalanced.UseVisualStyleBackColor = true;
            this._radioButtonBalanced.CheckedChanged += new System.EventHandler(this.HandleRadioButtonBalancedCheckedChanged);
            // 
            // _radioButtonSmooth
            // 
            resources.ApplyResources(this._radioButtonSmooth, "_radioButtonSmooth");
            this._radioButtonSmooth.Name = "_radioButtonSmooth";
            this._radioButtonSmooth.UseVisualStyleBackColor = true;
            this._radioButtonSmooth.CheckedChanged += new System.EventHandler(this.HandleRadioButtonSmoothCheckedChanged);
            // 
            // _radioButtonAvoid
            // 
            resources.ApplyResources(this._radioButtonAvoid, "_radioButtonAvoid");
            this._radioButtonAvoid.Name = "_radioButtonAvoid";
            this._radioButtonAvoid.UseVisualStyleBackColor = true;
            this._radioButtonAvoid.CheckedChanged += new System.EventHandler(this.HandleRadioButtonAvoidCheckedChanged);
            // 
            // _radioButtonCustom
            // 
            resources.ApplyResources(this._radioButtonCustom, "_radioButtonCustom");
            this._radioButtonCustom.Name = "_radioButtonCustom";
            this._radioButtonCustom.UseVisualStyleBackColor = true;
            this._radioButtonCustom.CheckedChanged += new System.EventHandler(this.HandleRadioButtonCustomCheckedChanged);
            // 
            // _trackBarUniformity
            // 
            resources.ApplyResources(this._trackBarUniformity, "_trackBarUniformity");
            this._trackBarUniformity.LargeChange = 1;
            this._trackBarUniformity.Maximum = 20;
            this._trackBarUniformity.Name = "_trackBarUniformity";
            this._trackBarUniformity.Value = 8;
            this._trackBarUniformity.Scroll += new System.EventHandler(this.HandleTrackBarUniformityValueChanged);
            // 
            // _labelUniformityPercent
            // 
            resources.ApplyResources(this._labelUniformityPercent, "_labelUniformityPercent");
            this._labelUniformityPercent.Name = "_labelUniformityPercent";
            // 
            // _groupBoxOptimizationPriorities
            // 
            resources.ApplyResources(this._groupBoxOptimizationPriorities, "_groupBoxOptimizationPriorities");
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelAvoidance);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelEfficiency);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelUniformity);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelPower);
            this._groupBoxOptimizationPriorities.Controls.Add(this._radioButtonLoud);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelUniformityPercent);
            this._groupBoxOptimizationPriorities.Controls.Add(this._trackBarEfficiency);
            this._groupBoxOptimizationPriorities.Controls.Add(this._trackBarUniformity);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelPowerPercent);
            this._groupBoxOptimizationPriorities.Controls.Add(this._radioButtonCustom);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelEfficiencyPercent);
            this._groupBoxOptimizationPriorities.Controls.Add(this._radioButtonAvoid);
            this._groupBoxOptimizationPriorities.Controls.Add(this._trackBarAvoidance);
            this._groupBoxOptimizationPriorities.Controls.Add(this._radioButtonSmooth);
            this._groupBoxOptimizationPriorities.Controls.Add(this._trackBarPower);
            this._groupBoxOptimizationPriorities.Controls.Add(this._radioButtonBalanced);
            this._groupBoxOptimizationPriorities.Controls.Add(this._labelAvoidancePercent);
            this._groupBoxOptimizationPriorities.Name = "_groupBoxOptimizationPriorities";
            this._groupBoxOptimizationPriorities.TabStop = false;
            // 
            // LoudnessDirectivityEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBoxOptimizationPriorities);
            this.Controls.Add(this._labelLoud);
            this.Controls.Add(this._labelObjectiveWeights);
            this.Controls.Add(this._labelOnlyMinimize);
            this.Name = "LoudnessDirectivityEditor";
            ((System.ComponentModel.ISupportInitialize)(this._trackBarAvoidance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarEfficiency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarPower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarUniformity)).EndInit();
            this._groupBoxOptimizationPriorities.ResumeLayout(false);
            this._groupBoxOptimizationPriorities.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		
		#endregion
		
		private Label _labelAvoidancePercent;
		private TrackBar _trackBarAvoidance;
		private Label _labelEfficiencyPercent;
		private Label _labelOnlyMinimize;
		private TrackBar _trackBarEfficiency;
		private Label _labelPowerPercent;
		private Label _labelObjectiveWeights;
		private Label _labelLoud;
		private TrackBar _trackBarPower;
		private RadioButton _radioButtonLoud;
		private RadioButton _radioButtonBalanced;
		private RadioButton _radioButtonSmooth;
		private RadioButton _radioButtonAvoid;
		private RadioButton _radioButtonCustom;
		private TrackBar _trackBarUniformity;
		private Label _labelUniformityPercent;
		private Label _labelAvoidance;
		private Label _labelEfficiency;
		private Label _labelUniformity;
		private Label _labelPower;
		private GroupBox _groupBoxOptimizationPriorities;
	}
}
