/*
 * Read-only summary of one band bound to a BandSettings model: a hexagon check box carrying the
 * name and colours, and a label listing frequency, gain, slope, Q and bypass. BindModel stores the
 * model, and RefreshFromModel copies its values through guarded setters that mark textChanged and
 * rebuild one text fragment each. RenderText then joins the fragments into the label. Selection,
 * colours and gain are written back to the model: selection from the check box and gain from a
 * right-click reset.
 */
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
		private s4gvg.BandSettings model;
		/// <summary>
		/// Frequency starts at NaN so the first refresh always passes its guard. Gain and Q start
		/// at 0, so a zero from the model leaves their text untouched, which is why
		/// RefreshFromModel rebuilds every fragment afterwards.
		/// </summary>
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
		/// <summary>
		/// Set by every text-affecting setter; RenderText leaves the label unchanged until this is
		/// true.
		/// </summary>
		private bool textChanged;
		private s4dti.ColorPalette resolver;
		public FilterViewer() {
			InitializeComponent();
			
			_hexagonCheckbox.CheckedChanged += HexagonCheckbox_CheckedChanged;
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
				
				_hexagonCheckbox.Checked = this.IsSelected;
				
				model.Selected = this.IsSelected;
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
				
				model.ThemeColor = this.PrimaryColorKey;
				
				if (null == (this.SecondaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.SetColors(this.Resolver.GetColor(this.PrimaryColorKey).Value, this.Resolver.GetColor(this.SecondaryColorKey).Value);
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
				
				model.ThemeColorDark = this.SecondaryColorKey;
				
				if (null == (this.PrimaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.SetColors(this.Resolver.GetColor(this.PrimaryColorKey).Value, this.Resolver.GetColor(this.SecondaryColorKey).Value);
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
				
				// Also repaints the hexagon colours once both keys are known, using Resolver,
				// which must be set and must resolve both keys.
				if (null == (this.PrimaryColorKey) || null == (this.SecondaryColorKey)) {
					return;
				}
				
				_hexagonCheckbox.SetColors(this.Resolver.GetColor(this.PrimaryColorKey).Value, this.Resolver.GetColor(this.SecondaryColorKey).Value);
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
			
			// Ignored until Slopes is set, then clamped into range: with 3 slopes, 7 becomes 2 and
			// -1 becomes 0. An empty list clamps to -1.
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
				
				// Unlike the other text setters here, Gain writes back to the model, so the
				// right-click reset reaches it.
				model.Gain = gain;
				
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
		
		public s4dti.ColorPalette Resolver {
			get {
				return resolver;
			}
			
			set {
				resolver = value;
			}
		}
		
		public void BindModel(s4gvg.BandSettings filterModel) {
			model = filterModel;
			
			RefreshFromModel();
		}
		public object GetContent() {
			return this;
		}
		/// <summary>
		/// Slopes is assigned before SlopeIndex so the clamp has a list to check against.
		/// </summary>
		private void RefreshFromModel() {
			this.FilterName = model.Label;
			
			this.PrimaryColorKey = model.ThemeColor;
			
			this.SecondaryColorKey = model.ThemeColorDark;
			
			this.IsSelected = model.Selected;
			
			this.Frequency = model.Frequency;
			
			this.Bypass = model.Bypass;
			
			this.Gain = model.Gain;
			
			this.Slopes = model.SlopeList;
			
			this.SlopeIndex = model.SelectedSlopeIndex;
			
			this.QFactor = model.QFactor;
			
			// Rebuilds every fragment whichever setters fired, covering values that matched the
			// defaults and flags such as HasGain that have no setter.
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
			// Fragments end in a newline except Q, which always comes last in the joined text.
			bypassText = this.Bypass ? "[B]\n" : "";
		}
		
		private void UpdateGainText() {
			var formatter = new s4un.GainFormatter();
			formatter.Mode = s4un.FormatMode.Rounded;
			formatter.Decimals = 1;
			// Empty when the model has no gain, so the gain line drops out of the label.
			gainText = !model.HasGain ? "" : string.Format("{0} dB\n", formatter.Format(this.Gain));
		}
		
		private void UpdateQFactorText() {
			var formatter = new s4un.GainFormatter();
			formatter.Mode = s4un.FormatMode.Rounded;
			formatter.Decimals = 1;
			qFactorText = !model.HasQFactor ? "" : string.Format("Q = {0}", formatter.Format(this.QFactor));
		}
		
		private void UpdateFrequencyText() {
			var formatter = new s4un.GainFormatter();
			formatter.Mode = s4un.FormatMode.Rounded;
			formatter.Decimals = 0;
			frequencyText = string.Format("{0} Hz\n", formatter.Format(this.Frequency));
		}
		
		private void UpdateSlopeText() {
			var formatter = new s4un.GainFormatter();
			formatter.Mode = s4un.FormatMode.Rounded;
			formatter.Decimals = 0;
			// Looks up the slope at SlopeIndex in the copied list; it is formatted only when the
			// model reports a slope.
			slopeText = !model.HasSlope ? "" : string.Format("{0} {1}\n", formatter.Format(this.Slopes.ToArray()[this.SlopeIndex]), Strings.TextSlopeUnit);
		}
		
		private void RenderText() {
			if (!textChanged) {
				return;
			}
			
			// A bypassed band shows only frequency, the bypass marker and Q; otherwise gain and
			// slope sit between frequency and Q.
			_labelFilterInfo.Text = this.Bypass ? frequencyText + bypassText + qFactorText : frequencyText + gainText + slopeText + qFactorText;
		}
		
		private void HexagonCheckbox_CheckedChanged(object sender, EventArgs e) {
			// Ignores check changes before BindModel, since the IsSelected setter writes to the
			// model.
			if (null == (model)) {
				return;
			}
			
			this.IsSelected = _hexagonCheckbox.Checked;
		}
		
		private void HexagonCheckbox_MouseClick(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				this.Gain = 0;
				
				// The Gain setter marks textChanged and rebuilds the gain fragment, but the label
				// only refreshes through this explicit RenderText call.
				RenderText();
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
			this._hexagonCheckbox.Checked = false;
			this._hexagonCheckbox.HexagonSize = 15;
			resources.ApplyResources(this._hexagonCheckbox, "_hexagonCheckbox");
			this._hexagonCheckbox.Bold = false;
			this._hexagonCheckbox.Name = "_hexagonCheckbox";
			this._hexagonCheckbox.TextIndent = 8;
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
