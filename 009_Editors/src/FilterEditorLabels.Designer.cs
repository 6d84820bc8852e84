namespace Editors {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	
	
	public class FilterEditorLabels: UserControl {
		private System.Windows.Forms.Label labelFrequency;
		
		private System.Windows.Forms.Label labelGain;
		
		private System.Windows.Forms.Label labelQFactor;
		
		private IContainer components = null;
		public FilterEditorLabels() {
			InitializeComponent();
		}
		private void FilterEditorLabels_Load(object sender, EventArgs e) {
			// Neeeeedlessly set it so that it is in the middle
			double p = (labelFrequency.Location.Y + labelQFactor.Location.Y + labelFrequency.Size.Height) / 2.0 - labelGain.Size.Height / 2.0;
			labelGain.Location = new Point(labelGain.Location.X, (int)p);
		}
		
		///// <summary>
		///// Clean up any resources being used.
		///// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		
		///// <summary> 
		///// Required method for Designer support - do not modify 
		///// the contents of this method with the code editor.
		///// </summary>
		private void InitializeComponent() {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterEditorLabels));
			this.labelFrequency = new System.Windows.Forms.Label();
			this.labelGain = new System.Windows.Forms.Label();
			this.labelQFactor = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _labelFrequency
			// 
			resources.ApplyResources(this.labelFrequency, "_labelFrequency");
			this.labelFrequency.Name = "_labelFrequency";
			// 
			// _labelGain
			// 
			resources.ApplyResources(this.labelGain, "_labelGain");
			this.labelGain.Name = "_labelGain";
			// 
			// _labelQFactor
			// 
			resources.ApplyResources(this.labelQFactor, "_labelQFactor");
			this.labelQFactor.Name = "_labelQFactor";
			// 
			// FilterEditorLabels
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.labelQFactor);
			this.Controls.Add(this.labelGain);
			this.Controls.Add(this.labelFrequency);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "FilterEditorLabels";
			this.Load += new System.EventHandler(this.FilterEditorLabels_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion
	}
}
