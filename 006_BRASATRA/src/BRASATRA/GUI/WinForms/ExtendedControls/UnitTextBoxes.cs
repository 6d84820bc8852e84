using System;
using System.Globalization;
using System.Windows.Forms;
using BRASATRA.Units;

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// A text box holding one number. Typed text is taken on Enter or when the box is left; text
    /// that is empty or not a number is refused: the box shows the last value again and nothing
    /// changes. Setting Value from code shows it without raising the change event.
    /// </summary>
    public abstract class NumberTextBox : TextBox
    {
        private double _value;

        protected NumberTextBox()
        {
            ShowValue();
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = Normalize(value);
                ShowValue();
            }
        }

        /// <summary>Digits after the decimal point.</summary>
        public int DecimalPlaces { get; set; } = 2;

        /// <summary>The value in the unit the box shows.</summary>
        protected virtual double ToDisplay(double value) => value;

        protected virtual double FromDisplay(double displayValue) => displayValue;

        /// <summary>The value as kept (range or period applied).</summary>
        protected virtual double Normalize(double value) => value;

        protected abstract void RaiseValueChanged();

        protected void ShowValue()
        {
            Text = ToDisplay(_value).ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture);
        }

        /// <summary>Takes the typed text; returns false when it was refused.</summary>
        public bool CommitText()
        {
            double typed;
            string text = Text.Trim();
            if (text.Length == 0 ||
                !(double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed) ||
                  double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out typed)) ||
                double.IsNaN(typed) || double.IsInfinity(typed))
            {
                ShowValue();
                return false;
            }
            double newValue = Normalize(FromDisplay(typed));
            bool changed = newValue != _value;
            _value = newValue;
            ShowValue();
            if (changed)
            {
                RaiseValueChanged();
            }
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                CommitText();
                e.SuppressKeyPress = true;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            CommitText();
            base.OnLeave(e);
        }
    }

    /// <summary>A length in metres, shown in the unit system's length unit.</summary>
    public class LengthTextBoxGui : NumberTextBox
    {
        private IUnitSystemManager _unitSystemManager;

        public IUnitSystemManager UnitSystemManager
        {
            get { return _unitSystemManager; }
            set
            {
                if (_unitSystemManager != null) _unitSystemManager.UnitSystemChanged -= ShowValue;
                _unitSystemManager = value;
                if (_unitSystemManager != null) _unitSystemManager.UnitSystemChanged += ShowValue;
                ShowValue();
            }
        }

        /// <summary>The quantity ("Length") the manager converts.</summary>
        public string UnitName { get; set; } = "Length";

        public event Action ValueChanged;

        protected override double ToDisplay(double value) =>
            _unitSystemManager == null ? value : _unitSystemManager.ToDisplay(UnitName, value);

        protected override double FromDisplay(double displayValue) =>
            _unitSystemManager == null ? displayValue : _unitSystemManager.FromDisplay(UnitName, displayValue);

        protected override void RaiseValueChanged() => ValueChanged?.Invoke();

        protected override void Dispose(bool disposing)
        {
            if (disposing && _unitSystemManager != null)
            {
                _unitSystemManager.UnitSystemChanged -= ShowValue;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// An angle in degrees within Minimum..Maximum (-180..180 when UseDefaultRange). A Periodic box
    /// wraps a value outside the range by whole periods (Maximum - Minimum) instead of clipping it.
    /// </summary>
    public class AngleTextBoxGui : NumberTextBox
    {
        public AngleTextBoxGui()
        {
            DecimalPlaces = 1;
        }

        public AngleUnits.AngleClipMode ClipMode { get; set; }
        public bool UseDefaultRange { get; set; } = true;
        public bool Periodic { get; set; }
        public double Minimum { get; set; } = -180;
        public double Maximum { get; set; } = 180;

        public event EventHandler ValueChanged;

        protected override double Normalize(double value)
        {
            double min = UseDefaultRange ? -180 : Minimum;
            double max = UseDefaultRange ? 180 : Maximum;
            if (Periodic || ClipMode == AngleUnits.AngleClipMode.ClipToNormalizedPositivePeriod)
            {
                return AngleUnits.Wrap(value, min, max);
            }
            return Math.Max(min, Math.Min(max, value));
        }

        protected override void RaiseValueChanged() => ValueChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// An up-down for a quantity's value: formatted by a unit set (ConvertInfo, with the decimals and
    /// step of ParameterName) or, without one, shown in the unit system manager's unit of the quantity
    /// (a length in m or ft). Text that is not a number is refused by the up-down and the value kept.
    /// </summary>
    public class UnitUpDown : BRASATRA.GUI.WinForms.Extensions.UnitValueUpDown
    {
        public IUnitSystemManager UnitSystemManager { get; set; }

        private bool Converts => ConvertInfo == null && UnitSystemManager != null && ParameterName != null;

        /// <summary>The value in its kept unit.</summary>
        public new double Value
        {
            get { return Converts ? UnitSystemManager.FromDisplay(ParameterName, base.Value) : base.Value; }
            set { base.Value = Converts ? UnitSystemManager.ToDisplay(ParameterName, value) : value; }
        }
    }
}
