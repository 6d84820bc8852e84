/*
 * Draws separator lines, gives a double-buffered panel to paint on, picks toolbar images by name
 * and reports committed text from a text box. EtchedLine paints either a 2-pixel etched line down
 * its middle, or its caption followed by a line over the rest of its width. ThemedToolStripButton
 * fetches its image again whenever the dictionary, the name, UseCheckedImage or Checked changes.
 * CommitTextBox keeps the last committed text, so leaving the box raises TextCommitted only when
 * the text differs from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes.Interfaces;

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    public enum EtchedLineOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>An etched separator line, with its text before it when ShowCaption.</summary>
    public class EtchedLine : Control
    {
        public EtchedLine()
        {
            // ResizeRedraw repaints the whole control on resize, as the line's position and length
            // come from Width and Height.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            TabStop = false;
        }

        public bool ShowCaption { get; set; } = true;
        public EtchedLineOrientation Orientation { get; set; }
        public Border3DStyle LineStyle { get; set; } = Border3DStyle.Etched;

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Orientation == EtchedLineOrientation.Vertical)
            {
                // The line is 2 pixels wide and starts one pixel left of centre: with Width 10 it
                // covers x 4 and 5.
                ControlPaint.DrawBorder3D(e.Graphics, Width / 2 - 1, 0, 2, Height, LineStyle, Border3DSide.Left);
                return;
            }
            // Without a shown caption the line starts at 0 and spans the full width.
            int start = 0;
            if (ShowCaption && !string.IsNullOrEmpty(Text))
            {
                Size size = TextRenderer.MeasureText(e.Graphics, Text, Font);
                TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, (Height - size.Height) / 2), ForeColor);
                // Leaves a 2-pixel gap after the text: text 40 pixels wide starts the line at 42.
                start = size.Width + 2;
            }
            // A caption as wide as the control leaves no room, so no line is drawn rather than one
            // of zero or negative width.
            if (start < Width)
            {
                // Height / 2 - 1 centres the 2-pixel line vertically.
                ControlPaint.DrawBorder3D(e.Graphics, start, Height / 2 - 1, Width - start, 2, LineStyle, Border3DSide.Top);
            }
        }
    }

    /// <summary>A panel to draw on: double-buffered and repainted whole on resize.</summary>
    public class CanvasPanel : Panel
    {
        public CanvasPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }
    }

    /// <summary>
    /// A toolbar button whose image comes from an image dictionary by name; with UseCheckedImage a
    /// checked button shows the image named ImageName + "_checked".
    /// </summary>
    public class ThemedToolStripButton : ToolStripButton
    {
        private IImageDictionary _imageDictionary;
        private string _imageName;
        private bool _useCheckedImage;

        public IImageDictionary ImageDictionary
        {
            get { return _imageDictionary; }
            set { _imageDictionary = value; UpdateImage(); }
        }

        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; UpdateImage(); }
        }

        public bool UseCheckedImage
        {
            get { return _useCheckedImage; }
            set { _useCheckedImage = value; UpdateImage(); }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            UpdateImage();
        }

        private void UpdateImage()
        {
            // Until both a dictionary and a name are set, the button keeps whatever Image it has.
            if (_imageDictionary == null || _imageName == null)
            {
                return;
            }
            // With UseCheckedImage and Checked, the name "open" asks for "open_checked"; otherwise
            // the plain name is used.
            Image = _imageDictionary.GetImage(_useCheckedImage && Checked ? _imageName + "_checked" : _imageName);
        }
    }
}

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    /// <summary>A text box that raises TextCommitted when its text is committed: on Enter, or on leaving after a change.</summary>
    public class CommitTextBox : TextBox
    {
        /// <summary>
        /// Changed only by Take, so leaving a box whose text still equals the last committed text
        /// raises nothing.
        /// </summary>
        private string _taken = string.Empty;

        public event EventHandler TextCommitted;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                Take();
                // Keeps the Enter key press from reaching the box as a character.
                e.SuppressKeyPress = true;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Enter has already recorded the text, so leaving right after it does not raise the
            // event a second time.
            if (Text != _taken)
            {
                Take();
            }
        }

        private void Take()
        {
            _taken = Text;
            TextCommitted?.Invoke(this, EventArgs.Empty);
        }
    }
}
