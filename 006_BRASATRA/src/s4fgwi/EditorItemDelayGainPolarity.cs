/*
 * Builds a WinForms editor for one item's gain, delay and polarity inversion, plus a warning icon
 * and label shown together. The two spinners take their parameter names and formatting from a
 * ParameterBinding built in CreateUnitSystemManager. Gain changes to one decimal in steps of 0.1,
 * and delay changes to three decimals in steps of 1. Changes to the spinners and the checkbox are
 * raised as parameterless events, and listeners read the new values through the properties. A
 * resize handler keeps both spinners the same width and left-aligned at a point derived from the
 * table width. GainDelayPolarityEditorFactory creates one editor per call and passes it the icon
 * loader it was given.
 */
namespace s4fgwi
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Windows.Forms;
    using IIconLoader = BRASATRA.Drawing.Themes.Interfaces.IIconLoader;
    using IIcon = BRASATRA.Drawing.Themes.Interfaces.IIcon;
    using s4dth = BRASATRA.Drawing.Themes;
    using BRASATRA.Focus.GUI.Interfaces;
    using UnitUpDown = BRASATRA.GUI.WinForms.ExtendedControls.UnitUpDown;
    using ParameterBinding = BRASATRA.Units.ParameterBinding;
    using ParameterGroup = BRASATRA.Units.ParameterGroup;
    using GainFormatter = BRASATRA.Units.GainFormatter;
    using lhyu = BRASATRA.Units.DelayFormatter<BRASATRA.Units.DelayUnit, BRASATRA.Units.DelayValue>;
    using FormatMode = BRASATRA.Units.FormatMode;
    using UnitSystemManager = BRASATRA.Units.UnitSystemManager;
    using DelegateExtensions = Core.DelegateExtensions;

    /// <summary>
    /// Implements IGainDelayPolarityEditor; the listener calls ShowWarning and HideWarning, and the
    /// control never calls them itself.
    /// </summary>
    public class sidt : UserControl, IGainDelayPolarityEditor
    {
        // Value constants
        private const String Gain = "Gain";
        private const String Delay = "Delay";

        private IContainer components;
        private CheckBox _checkBoxInvertPolarity;
        private UnitUpDown _unitValueUpDownDelay;
        private Label _labelDelay;
        private UnitUpDown _unitValueUpDownGain;
        private Label _labelGain;
        private TableLayoutPanel _tableLayoutPanel1;
        private Panel gainPanel;
        private Panel delayPanel;
        private PictureBox _warningPictureBox;
        private ToolTip toolTip1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label _shortWarningLabel;

        
        /// <summary>
        /// With a null loader a new IconLoader is used, so the constructor still works when the
        /// factory was given null.
        /// </summary>
        public sidt(IIconLoader imageProvider = null)
        {
            if (imageProvider == null)
            {
                imageProvider = new s4dth.IconLoader();
            }
            // The icon is loaded before the controls exist. Its image is assigned only after
            // InitializeComponent has created the picture box.
            IIcon warningImage = imageProvider.GetIcon("warning");
            InitializeComponent();
            _warningPictureBox.Image = warningImage.Image;

            // Replaces the "Length" parameter names set in InitializeComponent. The names Gain and
            // Delay must match the keys used in CreateUnitSystemManager.
            ParameterBinding manager = CreateUnitSystemManager();
            _unitValueUpDownDelay.ParameterName = Delay;
            _unitValueUpDownDelay.ConvertInfo = manager;

            _unitValueUpDownGain.ParameterName = Gain;
            _unitValueUpDownGain.ConvertInfo = manager;

            // Subscribed after InitializeComponent has set both values to 1, so those initial
            // values raise no events.
            _unitValueUpDownGain.Changed += OnGainValueChanged;
            _unitValueUpDownDelay.Changed += OnDelayValueChanged;
        }

        
        public event Action GainValueChanged;

        
        public event Action DelayValueChanged;

        
        public event Action InvertPolarityChanged;

        
        /// <summary>
        /// The icon and the short label are always shown or hidden together.
        /// </summary>
        public void ShowWarning()
        {
            _warningPictureBox.Visible = true;
            _shortWarningLabel.Visible = true;
        }

        
        public void HideWarning()
        {
            _warningPictureBox.Visible = false;
            _shortWarningLabel.Visible = false;
        }

        
        public Double GainValue
        {
            get
            {
                return _unitValueUpDownGain.Value;
            }
            set
            {
                _unitValueUpDownGain.Value = value;
            }
        }

        
        public Double DelayValue
        {
            get
            {
                return _unitValueUpDownDelay.Value;
            }
            set
            {
                _unitValueUpDownDelay.Value = value;
            }
        }

        
        public Boolean InvertPolarity
        {
            get
            {
                return _checkBoxInvertPolarity.Checked;
            }
            // Changing Checked to a new value fires CheckedChanged, so setting this property also
            // raises InvertPolarityChanged. Setting it to its current value raises nothing.
            set
            {
                _checkBoxInvertPolarity.Checked = value;
            }
        }

        
        /// <summary>
        /// Builds one group holding both formatters under the names Gain and Delay, and binds it.
        /// Both spinners share the returned object.
        /// </summary>
        private static ParameterBinding CreateUnitSystemManager()
        {
            ParameterGroup collection = new ParameterGroup();
            GainFormatter gainRange = new GainFormatter();
            // default(FormatMode) is the enum's zero value; the same mode is used for delay.
            gainRange.Mode = default(FormatMode);
            gainRange.Decimals = 1;
            gainRange.StepValue = 0.1;
            collection.SetScale(Gain, gainRange);
            lhyu delayRange = new lhyu();
            delayRange.Mode = default(FormatMode);
            delayRange.Decimals = 3;
            delayRange.StepValue = 1D;
            collection.SetScale(Delay, delayRange);
            ParameterBinding manager = new ParameterBinding();
            manager.SetGroup(collection);
            return manager;
        }

        
        private void innerPolarityCheckboxChangedHandler(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(InvertPolarityChanged);
        }

        
        private void sidtResizeHandler(object sender, EventArgs e)
        {
            // With a table 400 pixels wide, width is 100 and left is 200 - 100 - 16 = 84, so the
            // spinners end 16 pixels left of the centre. The casts truncate: at 401 pixels, 100.25
            // becomes 100 and 200.5 becomes 200, which again gives left 84.
            Int32 width = (Int32)(_tableLayoutPanel1.Width / 4.0);
            Int32 left = (int)(((Double)_tableLayoutPanel1.Width) / 2) - width - 16;
            PlaceControl(left, width, _unitValueUpDownGain);
            PlaceControl(left, width, _unitValueUpDownDelay);
            // Moving the spinners can make them overlap the labels in the same panels, so they are
            // raised to the top of the z-order to stay visible.
            BringUpDownsToFront();
        }

        
        private void BringUpDownsToFront()
        {
            _unitValueUpDownGain.BringToFront();
            _unitValueUpDownDelay.BringToFront();          
        }

        
        private void PlaceControl(Int32 left, Int32 width, Control control)
        {
            // Only the x position changes; the vertical position set by the layout is kept.
            control.Location = new Point(left, control.Location.Y);
            control.Width = width;
        }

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

        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Windows.Forms.Control.set_Text(System.String)", Justification = "No need to localize strings that will never be seen by the user.")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(s4fgwi.sidt));
            UnitSystemManager delayUnitSystemManager = new UnitSystemManager();
            UnitSystemManager gainUnitSystemManager = new UnitSystemManager();
            _checkBoxInvertPolarity = new System.Windows.Forms.CheckBox();
            _unitValueUpDownDelay = new UnitUpDown();
            _labelDelay = new System.Windows.Forms.Label();
            _unitValueUpDownGain = new UnitUpDown();
            _labelGain = new System.Windows.Forms.Label();
            _tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            gainPanel = new System.Windows.Forms.Panel();
            delayPanel = new System.Windows.Forms.Panel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            _warningPictureBox = new System.Windows.Forms.PictureBox();
            _shortWarningLabel = new System.Windows.Forms.Label();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            _tableLayoutPanel1.SuspendLayout();
            gainPanel.SuspendLayout();
            delayPanel.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_warningPictureBox)).BeginInit();
            SuspendLayout();
            resources.ApplyResources(_checkBoxInvertPolarity, "_checkBoxInvertPolarity");
            _checkBoxInvertPolarity.Name = "_checkBoxInvertPolarity";
            _checkBoxInvertPolarity.UseVisualStyleBackColor = true;
            _checkBoxInvertPolarity.CheckedChanged += new System.EventHandler(innerPolarityCheckboxChangedHandler);
            resources.ApplyResources(_unitValueUpDownDelay, "_unitValueUpDownDelay");
            _unitValueUpDownDelay.ParameterName = "Length";
            _unitValueUpDownDelay.Name = "_unitValueUpDownDelay";
            _unitValueUpDownDelay.UnitSystemManager = delayUnitSystemManager;
            _unitValueUpDownDelay.Value = 1D;
            resources.ApplyResources(_labelDelay, "_labelDelay");
            _labelDelay.Name = "_labelDelay";
            resources.ApplyResources(_unitValueUpDownGain, "_unitValueUpDownGain");
            _unitValueUpDownGain.ParameterName = "Length";
            _unitValueUpDownGain.Name = "_unitValueUpDownGain";
            _unitValueUpDownGain.UnitSystemManager = gainUnitSystemManager;
            _unitValueUpDownGain.Value = 1D;
            resources.ApplyResources(_labelGain, "_labelGain");
            _labelGain.Name = "_labelGain";
            resources.ApplyResources(_tableLayoutPanel1, "_tableLayoutPanel1");
            _tableLayoutPanel1.Controls.Add(gainPanel, 0, 0);
            _tableLayoutPanel1.Controls.Add(delayPanel, 0, 1);
            _tableLayoutPanel1.Controls.Add(_checkBoxInvertPolarity, 1, 0);
            _tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 1);
            _tableLayoutPanel1.Name = "_tableLayoutPanel1";
            resources.ApplyResources(gainPanel, "gainPanel");
            gainPanel.BackColor = System.Drawing.SystemColors.Control;
            gainPanel.Controls.Add(_labelGain);
            gainPanel.Controls.Add(_unitValueUpDownGain);
            gainPanel.Name = "gainPanel";
            resources.ApplyResources(delayPanel, "delayPanel");
            delayPanel.BackColor = System.Drawing.SystemColors.Control;
            delayPanel.Controls.Add(_unitValueUpDownDelay);
            delayPanel.Controls.Add(_labelDelay);
            delayPanel.Name = "delayPanel";
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(_warningPictureBox);
            flowLayoutPanel1.Controls.Add(_shortWarningLabel);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            resources.ApplyResources(_warningPictureBox, "_warningPictureBox");
            _warningPictureBox.Name = "_warningPictureBox";
            _warningPictureBox.TabStop = false;
            toolTip1.SetToolTip(_warningPictureBox, resources.GetString("_warningPictureBox.ToolTip"));
            resources.ApplyResources(_shortWarningLabel, "_shortWarningLabel");
            _shortWarningLabel.Name = "_shortWarningLabel";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_tableLayoutPanel1);
            Name = "GainDelayPolarityEditor";
            Resize += new System.EventHandler(sidtResizeHandler);
            _tableLayoutPanel1.ResumeLayout(false);
            gainPanel.ResumeLayout(false);
            gainPanel.PerformLayout();
            delayPanel.ResumeLayout(false);
            delayPanel.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_warningPictureBox)).EndInit();
            ResumeLayout(false);
        }

        private void OnGainValueChanged()
        {
            DelegateExtensions.SafeInvoke(GainValueChanged);
        }

        private void OnDelayValueChanged()
        {
            DelegateExtensions.SafeInvoke(DelayValueChanged);
        }
    }

    [Export]
    public class GainDelayPolarityEditorFactory : IGainDelayPolarityEditorFactory
    {
        private readonly IIconLoader _imageProvider;

        /// <summary>
        /// The loader is stored without a null check. A null loader makes each sidt fall back to
        /// its own IconLoader.
        /// </summary>
        [ImportingConstructor]
        public GainDelayPolarityEditorFactory(IIconLoader imageProvider)
        {
            _imageProvider = imageProvider;
        }

        
        /// <summary>
        /// Each call builds a new editor that the caller owns and must dispose.
        /// </summary>
        public IGainDelayPolarityEditor CreateGainDelayPolarityEditor()
        {
            return new sidt(_imageProvider);
        }
    }
}
