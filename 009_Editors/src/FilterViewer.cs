namespace Editors {
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using BRASATRA.GUI.VirtualEQ.WinFormsGui;
	
	public class FilterViewer: UserControl, s4gvg.IFilterViewer {
		private bool bypass;
		private string bypassText="";
		private string secondaryColorKey;
		private s4gvg.FilterModel model;
		private double frequency = Double.NaN;
		private string frequencyText ="";
		private double gain;
		private string gainText = "";
		private double qFactor;
		private string qFactorText="";
		private bool isSelected;
		private int slopeIndex;
		private string filterName;
		private System.Collections.Generic.List<double> slopes;
		private string slopeText="";
		private string primaryColorKey;
		private bool textChanged;
		private s4dti.ParameterLookup resolver;
		public FilterViewer() {
			InitializeComponent();
			
			_hexagonCheckbox.ciiu += HexagonCheckbox_CheckedChanged;
			_hexagonCheckbox.MouseClick += HexagonCheckbox_MouseClick;
		}
		
		private bool IsSelected {
			get {
				return isSelected;
			}
			
			set {
				if (isSelected == value) {
					return;
				}
				
				isSelected = value;
				
				_hexagonCheckbox.leoe = this.IsSelected;
				
				model.isxw = this.IsSelected;
			}
		}
		
		public string PrimaryColorKey {
			get {
				return primaryColorKey;
			}
			
			set {
				if (primaryColorKey == value) {
					return;
				}
				
				primaryColorKey = value;
				
				model.isxg = this.PrimaryColorKey;
				
				if (null == (this.SecondaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.mcmv(this.Resolver.qtax(this.PrimaryColorKey).xogm, this.Resolver.qtax(this.SecondaryColorKey).xogm);
			}
		}
		
		public string SecondaryColorKey {
			get {
				return secondaryColorKey;
			}
			
			set {
				if (secondaryColorKey == value) {
					return;
				}
				
				secondaryColorKey = value;
				
				model.isxh = this.SecondaryColorKey;
				
				if (null == (this.PrimaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.mcmv(this.Resolver.qtax(this.PrimaryColorKey).xogm, this.Resolver.qtax(this.SecondaryColorKey).xogm);
			}
		}
		
		private string FilterName {
			get {
				return filterName;
			}
			
			set {
				if (filterName == value) {
					return;
				}
				
				filterName = value;
				
				_hexagonCheckbox.Text = this.FilterName;
				
				if (null == (this.PrimaryColorKey) || null == (this.SecondaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.mcmv(this.Resolver.qtax(this.PrimaryColorKey).xogm, this.Resolver.qtax(this.SecondaryColorKey).xogm);
			}
		}
		
		public System.Collections.Generic.IEnumerable<double> Slopes {
			get {
				return slopes;
			}
			
			set { 
				if (slopes == value) {
					return;
				}
				
				slopes = new System.Collections.Generic.List<double>(value);
			}
		}
		
		public int SlopeIndex {
			get {
				return slopeIndex;
			}
			
			set {
				if (this.Slopes == null) {
					return;
				}
				
				value = value < 0 ? 0 : value;
				
				value = value >= this.Slopes.Count() ? this.Slopes.Count() - 1 : value;
				
				if (slopeIndex == value) {
					return;
				}
				
				slopeIndex = value;
				
				textChanged = true;
				
				UpdateSlopeText();
			}
		}
		
		private double Frequency {
			get {
				return frequency;
			}
			
			set {
				if (frequency == value) {
					return;
				}
				
				frequency = value;
				
				textChanged = true;
				
				UpdateFrequencyText();
			}
		}
		
		private bool Bypass {
			get {
				return bypass;
			}
			
			set {
				if (bypass == value) {
					return;
				}
				
				bypass = value;
				
				textChanged = true;
				
				UpdateBypassText();
			}
		}
		
		private double Gain {
			get {
				return gain;
			}
			
			set {
				if (gain == value) {
					return;
				}
				
				gain = value;
				
				textChanged = true;
				
				model.isxn = gain;
				
				UpdateGainText();
			}
		}
		
		public double QFactor {
			get {
				return qFactor;
			}
			
			set {
				if (qFactor == value) {
					return;
				}
				
				qFactor = value;
				
				textChanged = true;
				
				UpdateQFactorText();
			}
		}
		
		public s4dti.ParameterLookup Resolver {
			get {
				return resolver;
			}
			
			set {
				resolver = value;
			}
		}
		
		public void BindModel(s4gvg.FilterModel filterModel) {
			model = filterModel;
			
			RefreshFromModel();
		}
		public object GetContent() {
			return this;
		}
		private void RefreshFromModel() {
			this.FilterName = model.isxj;
			
			this.PrimaryColorKey = model.isxg;
			
			this.SecondaryColorKey = model.isxh;
			
			this.IsSelected = model.isxw;
			
			this.Frequency = model.isxl;
			
			this.Bypass = model.isxt;
			
			this.Gain = model.isxn;
			
			this.Slopes = model.isxp;
			
			this.SlopeIndex = model.isxq;
			
			this.QFactor = model.isxs;
			
			UpdateTexts();
			
			RenderText();
		}
		
		private void UpdateTexts() {
			UpdateFrequencyText();
			
			UpdateBypassText();
			
			UpdateQFactorText();
			
			UpdateGainText();
			
			UpdateSlopeText();
		}
		
		private void UpdateBypassText() {
			bypassText = this.Bypass ? "[B]\n" : "";
		}
		
		private void UpdateGainText() {
			var formatter = new s4un.GainFormatter();
			formatter.btqh = s4un.FormatMode.rii;
			formatter.btqh = 1;
			gainText = !model.isxm ? "" : string.Format("{0} dB\n", formatter.uykz(this.Gain));
		}
		
		private void UpdateQFactorText() {
			var formatter = new s4un.GainFormatter();
			formatter.btqh = s4un.FormatMode.rii;
			formatter.btqh = 1;
			qFactorText = !model.isxr ? "" : string.Format("Q = {0}", formatter.uykz(this.QFactor));
		}
		
		private void UpdateFrequencyText() {
			var formatter = new s4un.GainFormatter();
			formatter.btqh = s4un.FormatMode.rii;
			formatter.btqh = 0;
			frequencyText = string.Format("{0} Hz\n", formatter.uykz(this.Frequency));
		}
		
		private void UpdateSlopeText() {
			var formatter = new s4un.GainFormatter();
			formatter.btqh = s4un.FormatMode.rii;
			formatter.btqh = 0;
			slopeText = !model.isxo ? "" : string.Format("{0} {1}\n", formatter.uykz(this.Slopes.ToArray()[this.SlopeIndex]), Strings.lopy);
		}
		
		private void RenderText() {
			if (!textChanged) {
				return;
			}
			
			_labelFilterInfo.Text = this.Bypass ? frequencyText + bypassText + qFactorText : frequencyText + gainText + slopeText + qFactorText;
		}
		
		private void HexagonCheckbox_CheckedChanged(object sender, EventArgs e) {
			if (null == (model)) {
				return;
			}
			
			this.IsSelected = _hexagonCheckbox.leoe;
		}
		
		private void HexagonCheckbox_MouseClick(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				this.Gain = 0;
			}
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		#region Designer code
		
		private System.ComponentModel.IContainer components = null;
		
		
		private void InitializeComponent() {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterViewer));
			this._labelFilterInfo = new System.Windows.Forms.Label();
			this._hexagonCheckbox = new s4gwe.HexagonCheckBox();
			this.SuspendLayout();
			// 
			// _labelFilterInfo
			// 
			resources.ApplyResources(this._labelFilterInfo, "_labelFilterInfo");
			this._labelFilterInfo.Name = "_labelFilterInfo";
			// 
			// _hexagonCheckbox
			// 
			this._hexagonCheckbox.leoe = false;
			this._hexagonCheckbox.leod = 15;
			resources.ApplyResources(this._hexagonCheckbox, "_hexagonCheckbox");
			this._hexagonCheckbox.leod = false;
			this._hexagonCheckbox.Name = "_hexagonCheckbox";
			this._hexagonCheckbox.leoe = 8;
			// 
			// FilterViewer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._hexagonCheckbox);
			this.Controls.Add(this._labelFilterInfo);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "FilterViewer";
			this.ResumeLayout(false);
		}
		#endregion
		private System.Windows.Forms.Label _labelFilterInfo;
		private s4gwe.HexagonCheckBox _hexagonCheckbox;
	}
}
