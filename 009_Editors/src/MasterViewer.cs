/*
 * A read-only user control that shows an equalizer master's gain, delay, bypass and polarity state
 * in labels. Each property setter stores its value and rewrites its label only when the value
 * changed: gain and delay pass through formatters and get " dB" or " ms" appended, and the flags
 * show a marker or empty text. The constructor builds the labels before any setter runs, then sets
 * a starting state. GetControl hands the control itself to the container that places it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Editors;

using BRASATRA.GUI.VirtualEQ.WinFormsGui;

namespace Editors
{
    /// <summary>
    /// Class used by <see cref="ReduceExpandContainer"/> for displaying gain and delay times for
    /// the master of an equalizer.
    /// </summary>
    public class MasterViewer: UserControl, IMasterViewer
    {
        /// <summary>
        /// Format setting used for the gain text.
        /// </summary>
        public const int GainFormat = 1;

        /// <summary>
        /// Format setting used for the delay text.
        /// </summary>
        public const int DelayFormat = 3;
        private double _gain = 0;
        private double _delay = 0;
        private bool _bypass = false;
        private bool _invertPolarity = false;
        private Label _labelGain;
        private Label _labelDelay;
        private Label _labelGainText;
        private Label _labelDelayText;
        private Label _labelBypass;
        private Label _labelInvertPolarity;
        private IContainer components = null;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public MasterViewer()
        {
            // Must run first, because every property setter writes into labels that are created
            // here.
            this.InitializeComponent();
            // initialize fields according to properties
            this.Gain = Double.NaN;
            // Delay and the gain line above assign NaN, which differs from the fields' initial 0,
            // so both setters pass their equality check and write the formatted NaN into the
            // labels.
            this.Delay = Double.NaN;
            this.Bypass = false;
            this.InvertPolarity = false;
            // Assigning false to Bypass and InvertPolarity matches their initial field values, so
            // those setters return early; these lines clear the two labels directly instead.
            _labelBypass.Text = "";
            _labelInvertPolarity.Text = "";
        }

        public double Gain
        {
            get
            {
                return _gain;
            }
            set
            {
                // Skips relabelling an unchanged value. NaN never equals itself, so assigning NaN
                // always reformats the label.
                if (value == _gain)
                {
                    return;
                }
                _gain = value;
                // A new formatter is built on each change, with GainFormat passed as Decimals.
                _labelGainText.Text = string.Format("{0} dB", new GainFormatter { Mode = FormatMode.Default, Decimals = GainFormat }.Format(_gain));
            }
        }

        public double Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                if (value == _delay)
                {
                    return;
                }
                _delay = value;
                // Same pattern as Gain, but with DelayFormat as Decimals and an " ms" suffix.
                _labelDelayText.Text = string.Format("{0} ms", new DelayFormatter<DelayUnit, DelayValue> { Mode = FormatMode.Default, Decimals = DelayFormat }.Format(_delay));
            }
        }

        public bool Bypass
        {
            get
            {
                return _bypass;
            }
            set
            {
                if (value == _bypass)
                {
                    return;
                }
                _bypass = value;
                // The "[B]" marker is shown only while bypass is on.
                _labelBypass.Text = _bypass ? "[B]" : "";
            }
        }

        public bool InvertPolarity
        {
            get
            {
                return _invertPolarity;
            }
            set
            {
                if (value == _invertPolarity)
                {
                    return;
                }
                _invertPolarity = value;
                // The label text comes from the Strings resource class and is cleared when
                // polarity is normal.
                _labelInvertPolarity.Text = _invertPolarity ? Strings.TextInvertPolarity : "";
            }
        }

        #region IMasterViewer implementation

        /// <summary>
        /// Returns this instance so ReduceExpandContainer.SetMasterViewer can cast it back to
        /// MasterViewer and add it to its master panel.
        /// </summary>
        public object GetControl()
        {
            return this;
        }

        #endregion IMasterViewer implementation

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on explicit disposal. The base class
            // disposes the child labels.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the six labels and applies their layout and text from this type's resources.
        /// Layout is suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MasterViewer));
            _labelGain = new Label();
            _labelDelay = new Label();
            _labelGainText = new Label();
            _labelDelayText = new Label();
            _labelBypass = new Label();
            _labelInvertPolarity = new Label();
            this.SuspendLayout();
            resources.ApplyResources(_labelGain, "_labelGain");
            _labelGain.Name = "_labelGain";
            resources.ApplyResources(_labelDelay, "_labelDelay");
            _labelDelay.Name = "_labelDelay";
            resources.ApplyResources(_labelGainText, "_labelGainText");
            _labelGainText.Name = "_labelGainText";
            resources.ApplyResources(_labelDelayText, "_labelDelayText");
            _labelDelayText.Name = "_labelDelayText";
            resources.ApplyResources(_labelBypass, "_labelBypass");
            _labelBypass.Name = "_labelBypass";
            resources.ApplyResources(_labelInvertPolarity, "_labelInvertPolarity");
            _labelInvertPolarity.Name = "_labelInvertPolarity";
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(_labelInvertPolarity);
            this.Controls.Add(_labelBypass);
            this.Controls.Add(_labelDelayText);
            this.Controls.Add(_labelGainText);
            this.Controls.Add(_labelDelay);
            this.Controls.Add(_labelGain);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "MasterViewer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
