using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATRA.GUI
{
    /// <summary>The state of a section toggle button: section closed (Normal) or open (Advanced).</summary>
    public enum SectionToggleMode
    {
        Normal,
        Advanced
    }

    /// <summary>What a section toggle button draws: plus / minus, or an arrow down / up.</summary>
    public enum SectionToggleLook
    {
        PlusMinus,
        Arrow
    }

    /// <summary>
    /// A small button that opens and closes a section of a dialog (sicx); the owner flips Mode on
    /// Click. It draws + (arrow down) while Normal and - (arrow up) while Advanced.
    /// </summary>
    public class SectionToggleButton : Control
    {
        private SectionToggleMode _mode;
        private SectionToggleLook _look;

        public SectionToggleButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            Size = new Size(16, 16);
        }

        public SectionToggleMode Mode
        {
            get { return _mode; }
            set { _mode = value; Invalidate(); }
        }

        public SectionToggleLook Look
        {
            get { return _look; }
            set { _look = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(Width, Height) - 6;
            if (size < 3)
            {
                return;
            }
            int x = (Width - size) / 2;
            int y = (Height - size) / 2;
            using (var pen = new Pen(Enabled ? SystemColors.ControlText : SystemColors.GrayText))
            {
                if (_look == SectionToggleLook.Arrow)
                {
                    Point[] arrow = _mode == SectionToggleMode.Normal
                        ? new[] { new Point(x, y + size / 4), new Point(x + size, y + size / 4), new Point(x + size / 2, y + size * 3 / 4) }
                        : new[] { new Point(x, y + size * 3 / 4), new Point(x + size, y + size * 3 / 4), new Point(x + size / 2, y + size / 4) };
                    e.Graphics.DrawPolygon(pen, arrow);
                    return;
                }
                e.Graphics.DrawRectangle(pen, x, y, size, size);
                e.Graphics.DrawLine(pen, x + 2, y + size / 2, x + size - 2, y + size / 2);
                if (_mode == SectionToggleMode.Normal)
                {
                    e.Graphics.DrawLine(pen, x + size / 2, y + 2, x + size / 2, y + size - 2);
                }
            }
        }
    }

    /// <summary>
    /// Draws a colour scale (the legend of a result map): the colours from Maximum at the top to
    /// Minimum at the bottom, with the value at each colour band's edge in a font of TextHeight pixels.
    /// </summary>
    public class ColorLegend
    {
        public ColorLegend(double minimum, double maximum, string unit, params Color[] colors)
        {
            if (colors == null || colors.Length == 0)
            {
                throw new ArgumentException("A colour scale needs at least one colour.", nameof(colors));
            }
            Minimum = minimum;
            Maximum = maximum;
            Unit = unit;
            Colors = colors;
        }

        public double Minimum { get; }
        public double Maximum { get; }
        public string Unit { get; }

        /// <summary>Top colour first.</summary>
        public Color[] Colors { get; }

        /// <summary>Text height in pixels.</summary>
        public int TextHeight { get; set; } = 10;

        public void Draw(Graphics graphics, int width, int height)
        {
            int bands = Colors.Length;
            int barWidth = Math.Max(4, width / 3);
            float bandHeight = (float)height / bands;
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(1, TextHeight), GraphicsUnit.Pixel))
            {
                for (int i = 0; i < bands; i++)
                {
                    using (var brush = new SolidBrush(Colors[i]))
                    {
                        graphics.FillRectangle(brush, 0, i * bandHeight, barWidth, bandHeight + 1);
                    }
                    double value = Maximum - (Maximum - Minimum) * i / bands;
                    graphics.DrawString(value.ToString("0.#", CultureInfo.CurrentCulture), font, SystemBrushes.ControlText, barWidth + 1, i * bandHeight);
                }
                graphics.DrawString(Unit ?? string.Empty, font, SystemBrushes.ControlText, barWidth + 1, height - font.Height);
            }
        }
    }
}

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// A label showing a value of a quantity in the unit system manager's unit: Format gets the
    /// value in the display unit as {0} and the unit text as {1}; without a Format the value is
    /// shown with DecimalPlaces decimals and its unit.
    /// </summary>
    public class UnitLabel : System.Windows.Forms.Label
    {
        private BRASATRA.Units.IUnitSystemManager _unitSystemManager;
        private string _format;
        private string _unitName = "Length";
        private double _value;
        private int _decimalPlaces = 2;

        public BRASATRA.Units.IUnitSystemManager UnitSystemManager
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

        public string UnitName { get { return _unitName; } set { _unitName = value; ShowValue(); } }
        public string Format { get { return _format; } set { _format = value; ShowValue(); } }
        public double Value { get { return _value; } set { _value = value; ShowValue(); } }
        public int DecimalPlaces { get { return _decimalPlaces; } set { _decimalPlaces = value; ShowValue(); } }

        private void ShowValue()
        {
            double shown = _unitSystemManager == null ? _value : _unitSystemManager.ToDisplay(_unitName, _value);
            string unit = _unitSystemManager == null ? string.Empty : _unitSystemManager.GetUnit(_unitName);
            Text = _format == null
                ? (shown.ToString("F" + _decimalPlaces, CultureInfo.CurrentCulture) + " " + unit).Trim()
                : string.Format(CultureInfo.CurrentCulture, _format, shown, unit);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _unitSystemManager != null)
            {
                _unitSystemManager.UnitSystemChanged -= ShowValue;
            }
            base.Dispose(disposing);
        }
    }
}
