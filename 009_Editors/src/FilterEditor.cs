/*
 * Editable strip for one equalizer band, bound to a BandSettings model. BindModel copies the
 * model's values into property setters; each setter stops when the value is unchanged, otherwise
 * it updates its input control and writes the value back to the model. User edits come back
 * through control events into the same setters, and Model_PropertyChanged feeds some model changes
 * in, so the equality guards are what end the control-setter-model round trip. The first panel
 * shows either a gain up-down or a slope list, the second shows or hides the Q up-down, and the
 * editor's width depends on the filter type.
 */
namespace Editors {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using BRASATRA.GUI.VirtualEQ.WinFormsGui;
	
	public class FilterEditor: UserControl, s4gvg.IFilterEditor {
		/// <summary>
		/// These keys name the parameter group scales and the up-downs' ParameterName, and they are
		/// compared with PropertyName in Model_PropertyChanged, so they must match the names the
		/// model reports there for those updates to arrive.
		/// </summary>
		private const string FrequencyKey = "Frequency";
		private const string GainKey = "Gain";
		private const string SlopeKey = "Slope";
		private const string QFactorKey = "QFactor";
		
		private readonly s4un.ParameterBinding parameters;
		private s4gwe.UnitValueUpDown gainUpDown;
		/// <summary>
		/// Built in code after InitializeComponent rather than by the designer, and only placed on
		/// screen when GainDisplayMode is DisplaySlope.
		/// </summary>
		private readonly ComboBox slopeComboBox;
		private s4gwe.UnitValueUpDown qFactorUpDown;
		private s4gvg.BandSettings model;
		private bool isSelected;
		private string filterName;
		private string primaryColorKey;
		private string secondaryColorKey;
		/// <summary>
		/// Frequency, gain and Q start at NaN so the first assignment always passes the setters'
		/// equality guard, because NaN compares unequal to every double, including NaN itself.
		/// </summary>
		private double frequency = Double.NaN;
		private string gainDisplayMode;
		private double gain = Double.NaN;
		/// <summary>
		/// Copy of the model's slope list; SlopeIndex indexes both it and the combo box items built
		/// from it.
		/// </summary>
		private System.Collections.Generic.List<double> slopes;
		private int slopeIndex;
		private string qFactorDisplayMode;
		private double qFactor = double.NaN;
		private bool bypass;
		private bool solo;
		private s4dti.ColorPalette resolver;
		private double lowerBound;
		private double upperBound;
		/// <summary>
		/// Raised by the Solo setter only when solo turns on, before the model is updated.
		/// </summary>
		private event EventHandler soloActivated;
		
		public FilterEditor() {
			var parameterGroup = new s4un.ParameterGroup();
			parameterGroup.SetScale(FrequencyKey, new s4un.GainFormatter(){Mode = s4un.FormatMode.Variable, MaximumDecimals = int.MaxValue, MinimumDecimals = 0});
			var gainFormat = new s4un.GainFormatter();
			gainFormat.Mode = s4un.FormatMode.Rounded;
			gainFormat.Decimals = 1;
			gainFormat.StepValue = 0.1;
			parameterGroup.SetScale(GainKey, gainFormat);
			var slopeFormat = new s4un.GainFormatter();
			slopeFormat.Mode = s4un.FormatMode.Rounded;
			slopeFormat.Decimals = 0;
			parameterGroup.SetScale(SlopeKey, slopeFormat);
			parameterGroup.SetScale(QFactorKey, new s4un.GainFormatter(){Mode = s4un.FormatMode.Variable, MaximumDecimals = int.MaxValue, MinimumDecimals = 3});
			parameters = new s4un.ParameterBinding();
			parameters.SetGroup(parameterGroup);
			
			// Must run before the lines below, since it creates the up-downs, panels and check
			// boxes they configure.
			InitializeComponent();
			
			_frequencyUpDown.ParameterName = FrequencyKey;
			_frequencyUpDown.ConvertInfo = parameters;
			gainUpDown.ParameterName = GainKey;
			gainUpDown.ConvertInfo = parameters;
			qFactorUpDown.ParameterName = QFactorKey;
			qFactorUpDown.ConvertInfo = parameters;
			
			// The gain up-down is sized to its panel but not docked, while the slope combo and the
			// Q up-down below fill their panels.
			gainUpDown.Width = _panel1.Width;
			gainUpDown.Height = _panel1.Height;
			
			slopeComboBox = new ComboBox();
			slopeComboBox.Width = _panel1.Width;
			slopeComboBox.Height = 20;
			// DropDownList allows only choices from the list, so SelectedIndex is either a slope
			// position or -1.
			slopeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			slopeComboBox.Dock = DockStyle.Fill;
			
			qFactorUpDown.Width = _panel2.Width;
			qFactorUpDown.Height = _panel2.Height;
			qFactorUpDown.Dock = DockStyle.Fill;
			
			// Changed binds the parameterless overload of SimpleFilterEditor_in_ValueChanged, and
			// SelectedIndexChanged binds the (object, EventArgs) one; the delegate type picks the
			// overload. GotFocus on every input goes to Any_in_GotFocus.
			gainUpDown.Changed += SimpleFilterEditor_in_ValueChanged;
			gainUpDown.GotFocus += Any_in_GotFocus;
			qFactorUpDown.GotFocus += Any_in_GotFocus;
			qFactorUpDown.Changed += QFactorUpDown_ValueChanged;
			slopeComboBox.SelectedIndexChanged += SimpleFilterEditor_in_ValueChanged;
			slopeComboBox.GotFocus += Any_in_GotFocus;
			_hexagonCheckBox.CheckedChanged += HexagonCheckBox_CheckedChanged;
			_hexagonCheckBox.MouseClick += HexagonCheckBox_MouseClick;
			_frequencyUpDown.Changed += FrequencyUpDown_ValueChanged;
			_frequencyUpDown.GotFocus += Any_in_GotFocus;
			_bypassCheckBox.CheckedChanged += BypassCheckBox_CheckedChanged;
			_bypassCheckBox.GotFocus += Any_in_GotFocus;
			_soloCheckBox.CheckedChanged += SoloCheckBox_CheckedChanged;
			_soloCheckBox.GotFocus += Any_in_GotFocus;
		}
		
		/// <summary>
		/// Selection is mirrored in the field, the hexagon check box and the model. Setting the
		/// check box raises CheckedChanged, which re-enters here and stops at the guard. BindModel
		/// must have run first, since the model is written without a null check.
		/// </summary>
		public bool IsSelected {
			get {
				return isSelected;
			}
			
			set {
				if (isSelected == value) {
					return;
				}
				
				isSelected = value;
				
				_hexagonCheckBox.Checked = this.IsSelected;
				
				model.Selected = this.IsSelected;
			}
		}
		
		/// <summary>
		/// Both colour setters write the model first and repaint the hexagon only once both keys
		/// are non-null. By then Resolver must be set and GetColor must return a value for each
		/// key, because .Value is read directly.
		/// </summary>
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
				
				_hexagonCheckBox.SetColors(this.Resolver.GetColor(this.PrimaryColorKey).Value, this.Resolver.GetColor(this.SecondaryColorKey).Value);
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
				
				_hexagonCheckBox.SetColors(this.Resolver.GetColor(this.PrimaryColorKey).Value, this.Resolver.GetColor(this.SecondaryColorKey).Value);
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
				
				model.Label = this.FilterName;
			}
		}
		
		public double Frequency {
			get {
				return frequency;
			}
			
			set {
				// Plain == comparison: a NaN value never matches, so assigning NaN always pushes
				// to the up-down and the model.
				if (frequency == value) {
					return;
				}
				
				frequency = value;
				
				_frequencyUpDown.Value = this.Frequency;
				
				model.Frequency = this.Frequency;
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
				
				gainUpDown.Value = this.Gain;
				
				model.Gain = gain;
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
				
				// Assigning SelectedIndex raises SelectedIndexChanged, which calls back into this
				// setter with the same index and returns at the guard.
				slopeComboBox.SelectedIndex = this.SlopeIndex;
				
				model.SelectedSlopeIndex = this.SlopeIndex;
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
				
				qFactorUpDown.Value = this.QFactor;
				
				model.QFactor = this.QFactor;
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
				
				model.Bypass = this.Bypass;
			}
		}
		
		/// <summary>
		/// Solo is private; other code learns of it only through SoloActivated. Checking the box
		/// raises CheckedChanged back into this setter, where the guard absorbs it.
		/// </summary>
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
				
				model.Solo = this.Solo;
			}
		}
		
		/// <summary>
		/// Swaps the content of _panel1: DisplayGain shows the gain up-down and DisplaySlope the
		/// slope combo box; any other string throws.
		/// </summary>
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
		
		/// <summary>
		/// Stores a copy of the sequence and rebuilds the combo items as the formatted slope
		/// followed by the unit text. The guard compares by reference with the stored copy, so
		/// passing the model's list again still rebuilds.
		/// </summary>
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
					slopeComboBox.Items.Add(string.Format("{0} {1}", parameters.Format(SlopeKey, slope), Strings.TextSlopeUnit));
				}
				
				// Keeps the current index if it fits, otherwise picks the last item: with 3 slopes
				// and SlopeIndex 5 it selects 2, and with no slopes Count - 1 gives -1, which
				// clears the selection. Through SelectedIndexChanged this can change SlopeIndex
				// and the model's SelectedSlopeIndex.
				slopeComboBox.SelectedIndex = Math.Min(this.SlopeIndex, slopeComboBox.Items.Count - 1);
			}
		}
		
		/// <summary>
		/// HideQFactor leaves _panel2 empty; the QFactor setter still stores the value and writes
		/// it to the model.
		/// </summary>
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
		
		public s4dti.ColorPalette Resolver {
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
		
		/// <summary>
		/// Explicit accessors forward subscriptions to the private delegate field that the Solo
		/// setter invokes.
		/// </summary>
		public event EventHandler SoloActivated {
			add {soloActivated += value;}
			remove {soloActivated -= value;}
		}
		
		public object GetContent() {
			return this;
		}
		/// <summary>
		/// Slopes is set before SlopeIndex so the combo has items to index. Each setter writes its
		/// value straight back to the model, and the PropertyChanged subscription comes last, so
		/// these writes are not echoed through Model_PropertyChanged during binding.
		/// </summary>
		public void BindModel(s4gvg.BandSettings filterModel) {
			model = filterModel;
			
			this.FilterName = filterModel.Label;
			
			this.PrimaryColorKey = filterModel.ThemeColor;
			
			this.SecondaryColorKey = filterModel.ThemeColorDark;
			
			this.IsSelected = filterModel.Selected;
			
			this.Frequency = filterModel.Frequency;
			
			// The gain up-down appears only for a band with gain and no slope. With HasGain and
			// HasSlope both true, or with HasGain false, the slope list is shown.
			this.GainDisplayMode = filterModel.HasGain && !filterModel.HasSlope ? "DisplayGain" : "DisplaySlope";
			
			this.Gain = filterModel.Gain;
			
			this.Slopes = filterModel.SlopeList;
			
			this.SlopeIndex = filterModel.SelectedSlopeIndex;
			
			this.QFactorDisplayMode = filterModel.HasQFactor ? "DisplayQFactor" : "HideQFactor";
			
			this.QFactor = filterModel.QFactor;
			
			// High-pass and low-pass editors are 87 pixels wide and other types 67, and all three
			// check boxes shift right by the same 10 pixels. The bypass box takes its Y from the
			// solo box, which puts both on one row.
			if (filterModel.Type == s4gvg.FilterKind.HighPass || filterModel.Type == s4gvg.FilterKind.LowPass) {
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
			
			this.Bypass = filterModel.Bypass;
			
			this.Solo = filterModel.Solo;
			
			filterModel.PropertyChanged += Model_PropertyChanged;
		}
		/// <summary>
		/// Only Solo, QFactor, Gain, Frequency and Selected are pulled back from the model; other
		/// property changes are ignored here. Each assignment goes through its setter, so an
		/// unchanged value stops at the guard instead of being written back again.
		/// </summary>
		private void Model_PropertyChanged(object s, PropertyChangedEventArgs e) {
			if (e.PropertyName == "Solo") {
				this.Solo = model.Solo; }
			else if (e.PropertyName == QFactorKey) {
				this.QFactor = model.QFactor;
			} else if (e.PropertyName == GainKey) {
				this.Gain = model.Gain;
			} else if (e.PropertyName == FrequencyKey) {
				this.Frequency = model.Frequency;
			} else if (e.PropertyName == "Selected") {
				this.IsSelected = model.Selected;
			}
		}
		
		private void HexagonCheckBox_CheckedChanged(object sender, EventArgs e) {
			this.IsSelected = _hexagonCheckBox.Checked;
		}
		
		private void FrequencyUpDown_ValueChanged() {
			this.Frequency = _frequencyUpDown.Value;
		}
		
		private void SimpleFilterEditor_in_ValueChanged() {
			this.Gain = gainUpDown.Value;
		}
		
		/// <summary>
		/// Slope overload: SelectedIndex can be -1 when the list is empty, and that value is passed
		/// on to the model.
		/// </summary>
		private void SimpleFilterEditor_in_ValueChanged(object s, EventArgs e) {
			this.SlopeIndex = slopeComboBox.SelectedIndex;
		}
		
		private void QFactorUpDown_ValueChanged() {
			this.QFactor = qFactorUpDown.Value;
		}
		
		private void BypassCheckBox_CheckedChanged(object s, EventArgs e) {
			this.Bypass = _bypassCheckBox.Checked;
		}
		
		private void SoloCheckBox_CheckedChanged(object s, EventArgs e) {
			this.Solo = _soloCheckBox.Checked;
		}
		
		/// <summary>
		/// Focusing any input selects this band, which checks the hexagon and writes Selected to
		/// the model.
		/// </summary>
		private void Any_in_GotFocus(object s, EventArgs e) {
			this.IsSelected = true;
		}
		/// <summary>
		/// A right-click on the hexagon resets gain to 0 and pushes it to the up-down and the
		/// model, even when the gain up-down is not on screen.
		/// </summary>
		private void HexagonCheckBox_MouseClick(object s, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				this.Gain = 0;
			}
		}
		
		/// <summary>
		/// Detaches the control handlers before base disposal, whether or not disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing) {
			UnsubscribeEvents();
			
			if (disposing && (components != null)) {
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		private void UnsubscribeEvents() {
			gainUpDown.Changed -= SimpleFilterEditor_in_ValueChanged;
			gainUpDown.GotFocus -= Any_in_GotFocus;
			qFactorUpDown.GotFocus -= Any_in_GotFocus;
			qFactorUpDown.Changed -= QFactorUpDown_ValueChanged;
			slopeComboBox.SelectedIndexChanged -= SimpleFilterEditor_in_ValueChanged;
			slopeComboBox.GotFocus -= Any_in_GotFocus;
			_hexagonCheckBox.CheckedChanged -= HexagonCheckBox_CheckedChanged;
			_hexagonCheckBox.MouseClick -= HexagonCheckBox_MouseClick;
			_frequencyUpDown.Changed -= FrequencyUpDown_ValueChanged;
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
			this._hexagonCheckBox.Checked = false;
			this._hexagonCheckBox.HexagonSize = 15;
			this._hexagonCheckBox.Bold = false;
			this._hexagonCheckBox.MaximumSize = new System.Drawing.Size(62, 17);
			this._hexagonCheckBox.MinimumSize = new System.Drawing.Size(62, 17);
			this._hexagonCheckBox.Name = "_hexagonCheckBox";
			this._hexagonCheckBox.TextIndent = 8;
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
