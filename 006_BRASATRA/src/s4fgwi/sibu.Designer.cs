using UnitSystemManager = BRASATRA.Units.UnitSystemManager;
using UnitUpDown = BRASATRA.GUI.WinForms.ExtendedControls.UnitUpDown;
using UnitLabel = BRASATRA.GUI.WinForms.ExtendedControls.UnitLabel;

namespace s4fgwi
{
	partial class sibu
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sibu));
			UnitSystemManager unit1 = new UnitSystemManager();
			UnitSystemManager unit2 = new UnitSystemManager();
			UnitSystemManager unit3 = new UnitSystemManager();
			UnitSystemManager unit4 = new UnitSystemManager();
			this.stepMoveUpDown = new UnitUpDown();
			this.stepMoveLabel = new UnitLabel();
			this.minusXButton = new System.Windows.Forms.Button();
			this.plusXButton = new System.Windows.Forms.Button();
			this.minusYButton = new System.Windows.Forms.Button();
			this.plusYButton = new System.Windows.Forms.Button();
			this.minusZButton = new System.Windows.Forms.Button();
			this.plusZButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.moveGroupBox = new System.Windows.Forms.GroupBox();
			this.turnGroupBox = new System.Windows.Forms.GroupBox();
			this.stepTurnLabel = new UnitLabel();
			this.stepTurnUpDown = new UnitUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.plusHorButton = new System.Windows.Forms.Button();
			this.minusHorButton = new System.Windows.Forms.Button();
			this.horLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.moveGroupBox.SuspendLayout();
			this.turnGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// stepMoveUpDown
			// 
			resources.ApplyResources(this.stepMoveUpDown, "stepMoveUpDown");
			this.stepMoveUpDown.ParameterName = "Length";
			this.stepMoveUpDown.Name = "stepMoveUpDown";
			this.stepMoveUpDown.UnitSystemManager = unit1;
			this.stepMoveUpDown.Value = 1D;
			this.stepMoveUpDown.Changed += new System.Action(this.stepMoveUpDown_ValueChanged);
			// 
			// stepMoveLabel
			// 
			this.stepMoveLabel.DecimalPlaces = 2;
			resources.ApplyResources(this.stepMoveLabel, "stepMoveLabel");
			this.stepMoveLabel.UnitName = "Length";
			this.stepMoveLabel.Name = "stepMoveLabel";
			this.stepMoveLabel.Format = "{0:F2} {1}";
			this.stepMoveLabel.UnitSystemManager = unit2;
			this.stepMoveLabel.Value = 0D;
			// 
			// minusXButton
			// 
			resources.ApplyResources(this.minusXButton, "minusXButton");
			this.minusXButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Minus;
			this.minusXButton.Name = "minusXButton";
			this.toolTip1.SetToolTip(this.minusXButton, resources.GetString("minusXButton.ToolTip"));
			this.minusXButton.UseVisualStyleBackColor = true;
			this.minusXButton.Click += new System.EventHandler(this.minusXButton_Click);
			// 
			// plusXButton
			// 
			resources.ApplyResources(this.plusXButton, "plusXButton");
			this.plusXButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Plus;
			this.plusXButton.Name = "plusXButton";
			this.toolTip1.SetToolTip(this.plusXButton, resources.GetString("plusXButton.ToolTip"));
			this.plusXButton.UseVisualStyleBackColor = true;
			this.plusXButton.Click += new System.EventHandler(this.plusXButton_Click);
			// 
			// minusYButton
			// 
			resources.ApplyResources(this.minusYButton, "minusYButton");
			this.minusYButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Minus;
			this.minusYButton.Name = "minusYButton";
			this.toolTip1.SetToolTip(this.minusYButton, resources.GetString("minusYButton.ToolTip"));
			this.minusYButton.UseVisualStyleBackColor = true;
			this.minusYButton.Click += new System.EventHandler(this.minusYButton_Click);
			// 
			// plusYButton
			// 
			resources.ApplyResources(this.plusYButton, "plusYButton");
			this.plusYButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Plus;
			this.plusYButton.Name = "plusYButton";
			this.toolTip1.SetToolTip(this.plusYButton, resources.GetString("plusYButton.ToolTip"));
			this.plusYButton.UseVisualStyleBackColor = true;
			this.plusYButton.Click += new System.EventHandler(this.plusYButton_Click);
			// 
			// minusZButton
			// 
			resources.ApplyResources(this.minusZButton, "minusZButton");
			this.minusZButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Minus;
			this.minusZButton.Name = "minusZButton";
			this.toolTip1.SetToolTip(this.minusZButton, resources.GetString("minusZButton.ToolTip"));
			this.minusZButton.UseVisualStyleBackColor = true;
			this.minusZButton.Click += new System.EventHandler(this.minusZButton_Click);
			// 
			// plusZButton
			// 
			resources.ApplyResources(this.plusZButton, "plusZButton");
			this.plusZButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Plus;
			this.plusZButton.Name = "plusZButton";
			this.toolTip1.SetToolTip(this.plusZButton, resources.GetString("plusZButton.ToolTip"));
			this.plusZButton.UseVisualStyleBackColor = true;
			this.plusZButton.Click += new System.EventHandler(this.plusZButton_Click);
			// 
			// closeButton
			// 
			resources.ApplyResources(this.closeButton, "closeButton");
			this.closeButton.Name = "closeButton";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// moveGroupBox
			// 
			this.moveGroupBox.Controls.Add(this.label1);
			this.moveGroupBox.Controls.Add(this.label3);
			this.moveGroupBox.Controls.Add(this.stepMoveUpDown);
			this.moveGroupBox.Controls.Add(this.stepMoveLabel);
			this.moveGroupBox.Controls.Add(this.minusZButton);
			this.moveGroupBox.Controls.Add(this.plusZButton);
			this.moveGroupBox.Controls.Add(this.label2);
			this.moveGroupBox.Controls.Add(this.plusXButton);
			this.moveGroupBox.Controls.Add(this.minusYButton);
			this.moveGroupBox.Controls.Add(this.plusYButton);
			this.moveGroupBox.Controls.Add(this.minusXButton);
			resources.ApplyResources(this.moveGroupBox, "moveGroupBox");
			this.moveGroupBox.Name = "moveGroupBox";
			this.moveGroupBox.TabStop = false;
			// 
			// turnGroupBox
			// 
			this.turnGroupBox.Controls.Add(this.stepTurnLabel);
			this.turnGroupBox.Controls.Add(this.stepTurnUpDown);
			this.turnGroupBox.Controls.Add(this.label5);
			this.turnGroupBox.Controls.Add(this.plusHorButton);
			this.turnGroupBox.Controls.Add(this.minusHorButton);
			this.turnGroupBox.Controls.Add(this.horLabel);
			resources.ApplyResources(this.turnGroupBox, "turnGroupBox");
			this.turnGroupBox.Name = "turnGroupBox";
			this.turnGroupBox.TabStop = false;
			// 
			// stepTurnLabel
			// 
			this.stepTurnLabel.DecimalPlaces = 2;
			resources.ApplyResources(this.stepTurnLabel, "stepTurnLabel");
			this.stepTurnLabel.UnitName = "Angle";
			this.stepTurnLabel.Name = "stepTurnLabel";
			this.stepTurnLabel.Format = "{0:F2} {1}";
			this.stepTurnLabel.UnitSystemManager = unit3;
			this.stepTurnLabel.Value = 0D;
			// 
			// stepTurnUpDown
			// 
			resources.ApplyResources(this.stepTurnUpDown, "stepTurnUpDown");
			this.stepTurnUpDown.ParameterName = "Angle";
			this.stepTurnUpDown.Name = "stepTurnUpDown";
			this.stepTurnUpDown.UnitSystemManager = unit4;
			this.stepTurnUpDown.Value = 1D;
			this.stepTurnUpDown.Changed += new System.Action(this.stepTurnUpDown_ValueChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// plusHorButton
			// 
			resources.ApplyResources(this.plusHorButton, "plusHorButton");
			this.plusHorButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Plus;
			this.plusHorButton.Name = "plusHorButton";
			this.toolTip1.SetToolTip(this.plusHorButton, resources.GetString("plusHorButton.ToolTip"));
			this.plusHorButton.UseVisualStyleBackColor = true;
			this.plusHorButton.Click += new System.EventHandler(this.plusHorButton_Click);
			// 
			// minusHorButton
			// 
			resources.ApplyResources(this.minusHorButton, "minusHorButton");
			this.minusHorButton.Image = global::BRASATRA.Focus.GUI.WinForms.Properties.Resources.Minus;
			this.minusHorButton.Name = "minusHorButton";
			this.toolTip1.SetToolTip(this.minusHorButton, resources.GetString("minusHorButton.ToolTip"));
			this.minusHorButton.UseVisualStyleBackColor = true;
			this.minusHorButton.Click += new System.EventHandler(this.minusHorButton_Click);
			// 
			// horLabel
			// 
			resources.ApplyResources(this.horLabel, "horLabel");
			this.horLabel.Name = "horLabel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.turnGroupBox);
			this.Controls.Add(this.moveGroupBox);
			this.Controls.Add(this.closeButton);
			this.DoubleBuffered = true;
			this.Name = "MoveActiveSourcesView";
			this.moveGroupBox.ResumeLayout(false);
			this.moveGroupBox.PerformLayout();
			this.turnGroupBox.ResumeLayout(false);
			this.turnGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private UnitUpDown stepMoveUpDown;
		private UnitLabel stepMoveLabel;
		private System.Windows.Forms.Button minusXButton;
		private System.Windows.Forms.Button plusXButton;
		private System.Windows.Forms.Button minusYButton;
		private System.Windows.Forms.Button plusYButton;
		private System.Windows.Forms.Button minusZButton;
		private System.Windows.Forms.Button plusZButton;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox moveGroupBox;
		private System.Windows.Forms.GroupBox turnGroupBox;
		private UnitLabel stepTurnLabel;
		private UnitUpDown stepTurnUpDown;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button plusHorButton;
		private System.Windows.Forms.Button minusHorButton;
		private System.Windows.Forms.Label horLabel;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
