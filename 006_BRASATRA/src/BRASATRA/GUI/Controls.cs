using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.GUI
{
    /// <summary>Shared drawing objects.</summary>
    public static class Static
    {
        /// <summary>Centres text on the point it is drawn at.</summary>
        public static readonly StringFormat CenterFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
    }

    /// <summary>
    /// Two progress values in one bar: Value1 fills the bar, Value2 a thinner strip over its middle,
    /// both out of Maximum. ShowText writes Value2 in percent.
    /// </summary>
    public class DualProgressBar : Control
    {
        private int _value1;
        private int _value2;
        private int _maximum = 100;

        public DualProgressBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = Math.Max(1, value); Invalidate(); }
        }

        public int Value1
        {
            get { return _value1; }
            set { _value1 = Math.Max(0, Math.Min(_maximum, value)); Invalidate(); }
        }

        public int Value2
        {
            get { return _value2; }
            set { _value2 = Math.Max(0, Math.Min(_maximum, value)); Invalidate(); }
        }

        public bool ShowText { get; set; }
        public Color ProgressBar1BackColor { get; set; } = Color.DarkGreen;
        public Color ProgressBar1ForeColor { get; set; } = Color.LightGreen;
        /// <summary>Draws bar 1's background lighter, to tell its two display modes apart.</summary>
        public bool ProgressBar1ShadeBackColor { get; set; }
        /// <summary>The border in pixels around bar 2's strip.</summary>
        public int ProgressBarBordorSize { get; set; } = 2;

        protected override void OnPaint(PaintEventArgs e)
        {
            var rect = ClientRectangle;
            Color back = ProgressBar1ShadeBackColor ? ControlPaint.Light(ProgressBar1BackColor) : ProgressBar1BackColor;
            using (var backBrush = new SolidBrush(back))
            using (var foreBrush = new SolidBrush(ProgressBar1ForeColor))
            {
                e.Graphics.FillRectangle(backBrush, rect);
                e.Graphics.FillRectangle(foreBrush, 0, 0, rect.Width * _value1 / _maximum, rect.Height);
                int border = Math.Min(ProgressBarBordorSize, rect.Height / 2);
                e.Graphics.FillRectangle(Brushes.SteelBlue, 0, border, rect.Width * _value2 / _maximum, Math.Max(0, rect.Height - 2 * border));
            }
            if (ShowText)
            {
                TextRenderer.DrawText(e.Graphics, (100 * _value2 / _maximum) + " %", Font, rect, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            base.OnPaint(e);
        }
    }

    /// <summary>A heading line: the text followed by an etched line (or a vertical line).</summary>
    public class Divider : Control
    {
        public Divider()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool IsVertical { get; set; }
        /// <summary>Pixels before the text.</summary>
        public int TextIndent { get; set; }
        public Border3DStyle Border3DStyle { get; set; } = Border3DStyle.Etched;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsVertical)
            {
                ControlPaint.DrawBorder3D(e.Graphics, Width / 2 - 1, 0, 2, Height, Border3DStyle, Border3DSide.Left);
                return;
            }
            Size textSize = TextRenderer.MeasureText(e.Graphics, Text, Font);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(TextIndent, (Height - textSize.Height) / 2), ForeColor);
            int lineStart = string.IsNullOrEmpty(Text) ? 0 : TextIndent + textSize.Width + 2;
            if (lineStart < Width)
            {
                ControlPaint.DrawBorder3D(e.Graphics, lineStart, Height / 2 - 1, Width - lineStart, 2, Border3DStyle, Border3DSide.Top);
            }
        }
    }

    public class RulerFrameEventArgs : EventArgs
    {
        /// <summary>Set by a handler that takes care of the click itself.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Rulers along the top and left of a drawing area, in world units: a world point p lies at
    /// RulerWidth + (p - Origin) * PixelsPerUnit * Zoom. A click on the corner square toggles the rulers
    /// unless a CornerClick handler sets Handled.
    /// </summary>
    public class RulerFrame : Control
    {
        public RulerFrame()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler<RulerFrameEventArgs> CornerClick;

        /// <summary>Thickness of each ruler in pixels.</summary>
        public int RulerWidth { get; set; } = 10;
        public bool ShowRulers { get; set; } = true;
        public bool ShowGrid { get; set; }
        public bool ShowCenter { get; set; }
        /// <summary>Draws tick labels.</summary>
        public bool sgqj { get; set; }
        /// <summary>Draws the drawing area's frame.</summary>
        public bool ShowFrame { get; set; }
        public Color RulerColor { get; set; } = Color.Black;
        public Color MarkerColor { get; set; } = Color.Blue;
        /// <summary>World point at the drawing area's top left.</summary>
        public PointF Origin { get; set; }
        public PointF Center { get; set; }
        public PointF UpperLeft { get; set; }
        /// <summary>World units between ticks.</summary>
        public float TickSpacing { get; set; } = 10F;
        public Size PageSize { get; set; } = new Size(100, 100);
        /// <summary>Pixels per world unit.</summary>
        public float PixelsPerUnit { get; set; } = 1F;
        public float Zoom { get; set; } = 1F;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.X >= RulerWidth || e.Y >= RulerWidth)
            {
                return;
            }
            var args = new RulerFrameEventArgs();
            CornerClick?.Invoke(this, args);
            if (!args.Handled)
            {
                ShowRulers = !ShowRulers;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(RulerColor))
            {
                if (ShowFrame || ShowGrid)
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
                if (!ShowRulers)
                {
                    return;
                }
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, RulerWidth);
                e.Graphics.DrawRectangle(pen, 0, 0, RulerWidth, Height - 1);
                float step = TickSpacing * PixelsPerUnit * Zoom;
                if (step < 2)
                {
                    return;
                }
                float first = (float)(Math.Ceiling(Origin.X / TickSpacing) * TickSpacing);
                for (float x = RulerWidth + (first - Origin.X) * PixelsPerUnit * Zoom; x < Width; x += step)
                {
                    e.Graphics.DrawLine(pen, x, RulerWidth / 2, x, RulerWidth);
                }
                first = (float)(Math.Ceiling(Origin.Y / TickSpacing) * TickSpacing);
                for (float y = RulerWidth + (first - Origin.Y) * PixelsPerUnit * Zoom; y < Height; y += step)
                {
                    e.Graphics.DrawLine(pen, RulerWidth / 2, y, RulerWidth, y);
                }
            }
        }
    }
}
