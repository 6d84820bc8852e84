namespace Editors {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using BRASATRA.GUI.VirtualEQ.WinFormsGui;
	
	public class FilterEditor: UserControl, s4gvg.IFilterEditor {
		private const string FrequencyKey = "Frequency";
		private const string GainKey = "Gain";
		private const string SlopeKey = "Slope";
		private const string QFactorKey = "QFactor";
		
		private readonly s4un.ParameterBinding parameters;
		private s4gwe.UnitValueUpDown gainUpDown;
		private readonly ComboBox slopeComboBox;
		private s4gwe.UnitValueUpDown qFactorUpDown;
		private s4gvg.FilterModel model;
		private bool isSelected;
		private string filterName;
		private string primaryColorKey;
		private string secondaryColorKey;
		private double frequency = Double.NaN;
		private string gainDisplayMode;
		private double gain = Double.NaN;
		private System.Collections.Generic.List<double> slopes;
		private int slopeIndex;
		private string qFactorDisplayMode;
		private double qFactor = double.NaN;
		private bool bypass;
		private bool solo;
		private s4dti.ParameterLookup resolver;
		private double lowerBound;
		private double upperBound;
		private event EventHandler soloActivated;
		
		public FilterEditor() {
			var parameterGroup = new s4un.ParameterGroup();
			parameterGroup.acig(FrequencyKey, new s4un.GainFormatter(){btqh = s4un.FormatMode.let, btqi = int.MaxValue, btqj = 0});
			var gainFormat = new s4un.GainFormatter();
			gainFormat.btqh = s4un.FormatMode.rii;
			gainFormat.btqh = 1;
			gainFormat.btqh = 0.1;
			parameterGroup.acig(GainKey, gainFormat);
			var slopeFormat = new s4un.GainFormatter();
			slopeFormat.btqh = s4un.FormatMode.rii;
			slopeFormat.btqh = 0;
			parameterGroup.acig(SlopeKey, slopeFormat);
			parameterGroup.acig(QFactorKey, new s4un.GainFormatter(){btqh = s4un.FormatMode.let, btqi = int.MaxValue, btqj = 3});
			parameters = new s4un.ParameterBinding();
			parameters.sdwv(parameterGroup);
			
			InitializeComponent();
			
			_frequencyUpDown.hmkp = FrequencyKey;
			_frequencyUpDown.hmkp = parameters;
			gainUpDown.hmkp = GainKey;
			gainUpDown.hmkp = parameters;
			qFactorUpDown.hmkp = QFactorKey;
			qFactorUpDown.hmkp = parameters;
			
			gainUpDown.Width = _panel1.Width;
			gainUpDown.Height = _panel1.Height;
			
			slopeComboBox = new ComboBox();
			slopeComboBox.Width = _panel1.Width;
			slopeComboBox.Height = 20;
			slopeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			slopeComboBox.Dock = DockStyle.Fill;
			
			qFactorUpDown.Width = _panel2.Width;
			qFactorUpDown.Height = _panel2.Height;
			qFactorUpDown.Dock = DockStyle.Fill;
			
			gainUpDown.gejy += SimpleFilterEditor_in_ValueChanged;
			gainUpDown.GotFocus += Any_in_GotFocus;
			qFactorUpDown.GotFocus += Any_in_GotFocus;
			qFactorUpDown.gejy += QFactorUpDown_ValueChanged;
			slopeComboBox.SelectedIndexChanged += SimpleFilterEditor_in_ValueChanged;
			slopeComboBox.GotFocus += Any_in_GotFocus;
			_hexagonCheckBox.ciiu += HexagonCheckBox_CheckedChanged;
			_hexagonCheckBox.MouseClick += HexagonCheckBox_MouseClick;
			_frequencyUpDown.gejy += FrequencyUpDown_ValueChanged;
			_frequencyUpDown.GotFocus += Any_in_GotFocus;
			_bypassCheckBox.CheckedChanged += BypassCheckBox_CheckedChanged;
			_bypassCheckBox.GotFocus += Any_in_GotFocus;
			_soloCheckBox.CheckedChanged += SoloCheckBox_CheckedChanged;
			_soloCheckBox.GotFocus += Any_in_GotFocus;
		}
		
		public bool IsSelected {
			get {
				return isSelected;
			}
			
			set {
				if (isSelected == value) {
					return;
				}
				
				isSelected = value;
				
				_hexagonCheckBox.leoe = this.IsSelected;
				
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
				
				_hexagonCheckBox.mcmv(this.Resolver.qtax(this.PrimaryColorKey).xogm, this.Resolver.qtax(this.SecondaryColorKey).xogm);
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
				
				_hexagonCheckBox.mcmv(this.Resolver.qtax(this.PrimaryColorKey).xogm, this.Resolver.qtax(this.SecondaryColorKey).xogm);
			}
		}
		
		public string FilterName {
			get {
				return filterName;
			}
			
			set {
				if (filterName == value) {
					return;
				}
				
				filterName = value;
				
				_hexagonCheckBox.Text = this.FilterName;
				
				model.isxj = this.FilterName;
			}
		}
		
		public double Frequency {
			get {
				return frequency;
			}
			
			set {
				if (frequency == value) {
					return;
				}
				
				frequency = value;
				
				_frequencyUpDown.hmkp = this.Frequency;
				
				model.isxl = this.Frequency;
			}
		}
		
		public double Gain {
			get {
				return gain;
			}
			
			set {
				if (gain == value) {
					return;
				}
				
				gain = value;
				
				gainUpDown.hmkp = this.Gain;
				
				model.isxn = gain;
			}
		}
		
		public int SlopeIndex {
			get {
				return slopeIndex;
			}
			
			set {
				if (slopeIndex == value) {
					return;
				}
				
				slopeIndex = value;
				
				slopeComboBox.SelectedIndex = this.SlopeIndex;
				
				model.isxq = this.SlopeIndex;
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
				
				qFactorUpDown.hmkp = this.QFactor;
				
				model.isxs = this.QFactor;
			}
		}
		
		public bool Bypass {
			get {
				return bypass;
			}
			
			set {
				if (bypass == value) {
					return;
				}
				
				bypass = value;
				
				_bypassCheckBox.Checked = this.Bypass;
				
				model.isxt = this.Bypass;
			}
		}
		
		private bool Solo {
			get {
				return solo;
			}
			
			set {
				if (solo == value) {
					return;
				}
				
				solo = value;
				
				_soloCheckBox.Checked = this.Solo;
				
				if (this.Solo) {
					soloActivated?.Invoke(this, new EventArgs());
				}
				
				model.isxu = this.Solo;
			}
		}
		
		private string GainDisplayMode {
			get {
				return gainDisplayMode;
			}
			
			set {
				if (gainDisplayMode == value) {
					return;
				}
				
				gainDisplayMode = value;
				
				_panel1.Controls.Clear();
				
				switch (this.GainDisplayMode) {
				case "DisplayGain":
					_panel1.Controls.Add(gainUpDown);
					break;
				case "DisplaySlope":
					_panel1.Controls.Add(slopeComboBox);
					break;
				default:
					throw new ArgumentOutOfRangeException("value");
				}
			}
		}
		
		private System.Collections.Generic.IEnumerable<double> Slopes {
			get {
				return slopes;
			}
			
			set {
				if (slopes == value) {
					return;
				}
				
				slopes = new System.Collections.Generic.List<double>(value);
				
				slopeComboBox.Items.Clear();
				
				foreach (var slope in this.Slopes) {
					slopeComboBox.Items.Add(string.Format("{0} {1}", parameters.sdxd(SlopeKey, slope), Strings.lopy));
				}
			}
		}
		
		private string QFactorDisplayMode {
			get {
				return qFactorDisplayMode;
			}
			
			set {
				if (qFactorDisplayMode == value) {
					return;
				}
				
				qFactorDisplayMode = value;
				
				_panel2.Controls.Clear();
				
				switch (this.QFactorDisplayMode) {
				case "DisplayQFactor":
					_panel2.Controls.Add(qFactorUpDown);
					break;
				case "HideQFactor":
					break;
				default:
					throw new ArgumentOutOfRangeException("value");
				}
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
		
		public double LowerBound {
			get {
				return lowerBound;
			}
			
			set {
				lowerBound = value;
			}
		}
		
		public double UpperBound {
			get {
				return upperBound;
			}
			
			set {
				upperBound = value;
			}
		}
		
		public event EventHandler SoloActivated {
			add {soloActivated += value;}
			remove {soloActivated -= value;}
		}
		
		public object GetContent() {
			return this;
		}
		public void BindModel(s4gvg.FilterModel filterModel) {
			model = filterModel;
			
			this.FilterName = filterModel.isxj;
			
			this.PrimaryColorKey = filterModel.isxg;
			
			this.SecondaryColorKey = filterModel.isxh;
			
			this.IsSelected = filterModel.isxw;
			
			this.Frequency = filterModel.isxl;
			
			this.GainDisplayMode = filterModel.isxm && !filterModel.isxo ? "DisplayGain" : "DisplaySlope";
			
			this.Gain = filterModel.isxn;
			
			this.Slopes = filterModel.isxp;
			
			this.SlopeIndex = filterModel.isxq;
			
			this.QFactorDisplayMode = filterModel.isxr ? "DisplayQFactor" : "HideQFactor";
			
			this.QFactor = filterModel.isxs;
			
			if (filterModel.isxk == s4gvg.FilterKind.lxik || filterModel.isxk == s4gvg.FilterKind.lxil) {
				this.Width = 87;
				
				_hexagonCheckBox.Location = new Point(13, _hexagonCheckBox.Location.Y);
				
				_soloCheckBox.Location = new Point(46, _soloCheckBox.Location.Y);
				
				_bypassCheckBox.Location = new Point(18, _soloCheckBox.Location.Y);
			} else {
				this.Width = 67;
				
				_hexagonCheckBox.Location = new Point(3, _hexagonCheckBox.Location.Y);
				
				_soloCheckBox.Location = new Point(36, _soloCheckBox.Location.Y);
				
				_bypassCheckBox.Location = new Point(8, _soloCheckBox.Location.Y);
			}
			
			this.Bypass = filterModel.isxt;
			
			this.Solo = filterModel.isxu;
			
			filterModel.xnol += Model_PropertyChanged;
		}
		private void Model_PropertyChanged(object s, PropertyChangedEventArgs e) {
			if (e.PropertyName == "Solo") {
				this.Solo = model.isxu; }
			else if (e.PropertyName == QFactorKey) {
				this.QFactor = model.isxs;
			} else if (e.PropertyName == GainKey) {
				this.Gain = model.isxn;
			} else if (e.PropertyName == FrequencyKey) {
				this.Frequency = model.isxl;
			} else if (e.PropertyName == "Selected") {
				this.IsSelected = model.isxw;
			}
		}
		
		private void HexagonCheckBox_CheckedChanged(object sender, EventArgs e) {
			this.IsSelected = _hexagonCheckBox.leoe;
		}
		
		private void FrequencyUpDown_ValueChanged() {
			this.Frequency = _frequencyUpDown.hmkp;
		}
		
		private void SimpleFilterEditor_in_ValueChanged() {
			this.Gain = gainUpDown.hmkp;
		}
		
		private void SimpleFilterEditor_in_ValueChanged(object s, EventArgs e) {
			this.SlopeIndex = slopeComboBox.SelectedIndex;
		}
		
		private void QFactorUpDown_ValueChanged() {
			this.QFactor = qFactorUpDown.hmkp;
		}
		
		private void BypassCheckBox_CheckedChanged(object s, EventArgs e) {
			this.Bypass = _bypassCheckBox.Checked;
		}
		
		private void SoloCheckBox_CheckedChanged(object s, EventArgs e) {
			this.Solo = _soloCheckBox.Checked;
		}
		
		private void Any_in_GotFocus(object s, EventArgs e) {
			this.IsSelected = true;
		}
		private void HexagonCheckBox_MouseClick(object s, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				this.Gain = 0;
			}
		}
		
		protected override void Dispose(bool disposing) {
			UnsubscribeEvents();
			
			if (disposing && (components != null)) {
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		private void UnsubscribeEvents() {
			gainUpDown.gejy -= SimpleFilterEditor_in_ValueChanged;
			gainUpDown.GotFocus -= Any_in_GotFocus;
			qFactorUpDown.GotFocus -= Any_in_GotFocus;
			qFactorUpDown.gejy -= QFactorUpDown_ValueChanged;
			slopeComboBox.SelectedIndexChanged -= SimpleFilterEditor_in_ValueChanged;
			slopeComboBox.GotFocus -= Any_in_GotFocus;
			_hexagonCheckBox.ciiu -= HexagonCheckBox_CheckedChanged;
			_hexagonCheckBox.MouseClick -= HexagonCheckBox_MouseClick;
			_frequencyUpDown.gejy -= FrequencyUpDown_ValueChanged;
			_frequencyUpDown.GotFocus -= Any_in_GotFocus;
			_bypassCheckBox.CheckedChanged -= BypassCheckBox_CheckedChanged;
			_bypassCheckBox.GotFocus -= Any_in_GotFocus;
			_soloCheckBox.CheckedChanged -= SoloCheckBox_CheckedChanged;
			_soloCheckBox.GotFocus -= Any_in_GotFocus;
		}
		
		#region Designer Code
		private System.ComponentModel.IContainer components = null;
		
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterEditor));
			this._hexagonCheckBox = new s4gwe.HexagonCheckBox();
			this._panel1 = new System.Windows.Forms.Panel();
			this._panel2 = new System.Windows.Forms.Panel();
			this._frequencyUpDown = new s4gwe.UnitValueUpDown();
			this.gainUpDown = new s4gwe.UnitValueUpDown();
			this.qFactorUpDown = new s4gwe.UnitValueUpDown();
			this._bypassCheckBox = new System.Windows.Forms.CheckBox();
			this._soloCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _hexagonCheckBox
			// 
			resources.ApplyResources(this._hexagonCheckBox, "_hexagonCheckBox");
			this._hexagonCheckBox.leoe = false;
			this._hexagonCheckBox.leod = 15;
			this._hexagonCheckBox.leod = false;
			this._hexagonCheckBox.MaximumSize = new System.Drawing.Size(62, 17);
			this._hexagonCheckBox.MinimumSize = new System.Drawing.Size(62, 17);
			this._hexagonCheckBox.Name = "_hexagonCheckBox";
			this._hexagonCheckBox.leoe = 8;
			// 
			// _panel1
			// 
			resources.ApplyResources(this._panel1, "_panel1");
			this._panel1.Name = "_panel1";
			// 
			// _panel2
			// 
			resources.ApplyResources(this._panel2, "_panel2");
			this._panel2.Name = "_panel2";
			// 
			// _bypassCheckBox
			// 
			resources.ApplyResources(this._bypassCheckBox, "_bypassCheckBox");
			this._bypassCheckBox.Name = "_bypassCheckBox";
			this._bypassCheckBox.UseVisualStyleBackColor = true;
			// 
			// _soloCheckBox
			// 
			resources.ApplyResources(this._soloCheckBox, "_soloCheckBox");
			this._soloCheckBox.Name = "_soloCheckBox";
			this._soloCheckBox.UseVisualStyleBackColor = true;
			// 
			// _frequencyUpDown
			// 
			resources.ApplyResources(this._frequencyUpDown, "_frequencyUpDown");
			this._frequencyUpDown.Name = "_frequencyUpDown";
			// 
			// FilterEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._panel2);
			this.Controls.Add(this._frequencyUpDown);
			this.Controls.Add(this._soloCheckBox);
			this.Controls.Add(this._bypassCheckBox);
			this.Controls.Add(this._panel1);
			this.Controls.Add(this._hexagonCheckBox);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "FilterEditor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		#region Private controls
		private s4gwe.HexagonCheckBox _hexagonCheckBox;
		private System.Windows.Forms.Panel _panel1;
		private System.Windows.Forms.Panel _panel2;
		private s4gwe.UnitValueUpDown _frequencyUpDown;
		private System.Windows.Forms.CheckBox _bypassCheckBox;
		private System.Windows.Forms.CheckBox _soloCheckBox;
		#endregion
	}
}
