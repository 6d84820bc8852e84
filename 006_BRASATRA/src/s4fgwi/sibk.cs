/*
 * Shows a color legend that can be hidden or shown at the side of another control, made of a
 * narrow opener strip with arrow glyphs and a panel that draws an s3g.ColorLegend. The control's
 * own width follows two flags: LegendVisible and LegendOpened each store their value, call
 * UpdateWidth and then repaint both panels. Clicking the opener toggles LegendOpened and raises
 * OpenedChanged, while clicking the legend panel raises LegendClicked. SetColorLegend must be
 * called before the legend panel draws anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using s3g = BRASATRA.GUI;
using DisplayLogger = BRASATRA.Focus.GUI.WinForms.DisplayLogger;

namespace s4fgwi
{
    /// <summary>
    /// WinForms User Control that provides a hiding/showing legend to any WinForms Control
    /// </summary>
    public partial class sibk : UserControl, s4fgi.IColorLegendView
    {
        public event Action OpenedChanged;

        public event Action LegendClicked;

        private const int ARROW_HEIGHT = 10;

        private s3g.ColorLegend colorLegend;

        private bool legendVisible;
        private bool legendOpened = false;
        private bool arrowsShifted;
        private bool mouseOver = false;

        private DisplayLogger scaleInfo;

        /// <summary>
        /// Only stores the legend and does not repaint; it is drawn on the next paint of the legend
        /// panel.
        /// </summary>
        public void SetColorLegend(s3g.ColorLegend legend)
        {
            colorLegend = legend;
        }

        public object GetView()
        {
            return this;
        }
        
        /// <summary>
        /// Determines wether the legend is visible or not
        /// </summary>
        bool s4fgi.IColorLegendView.LegendVisible
        {
            get { return this.legendVisible; }
            // The width is updated before repainting, so the paint already sees the new size.
            set
            {
                this.legendVisible = value;
                UpdateWidth();
                InvalidateAll();
            }
        }

        /// <summary>
        /// Determines wether the opener arrows are drawn further down
        /// </summary>
        public bool ArrowsShifted { get { return this.arrowsShifted; } set { this.arrowsShifted = value; InvalidateAll(); } }

        /// <summary>
        /// Determines wether the legend is opened or not
        /// </summary>
        public bool LegendOpened
        {
            get { return this.legendOpened; }
            set
            {
                legendOpened = value;
                UpdateWidth();
                InvalidateAll();
            }
        }
        
        /// <summary>
        /// Constructs this ExpandableColorLegend 
        /// </summary>
        public sibk()
        {
            // Subscribing before InitializeComponent means the handler is in place well before the
            // control loads.
            Load += ExpandableColorLegend_Load;
            InitializeComponent();
            this.scaleInfo = new DisplayLogger();
        }

        private void ExpandableColorLegend_Load(object sender, EventArgs e)
        {
            // Rescales the designer width (42) by ReturnedScale divided by Override, so a ratio of
            // 1.5 gives 63. UpdateWidth reads this width only when a setter calls it, not here.
            this.panelColorLegendRight.Width = (int)(this.panelColorLegendRight.Width * scaleInfo.ReturnedScale / scaleInfo.Override);
        }

        private void panelColorLegendOpener_Paint(object sender, PaintEventArgs e)
        {
            // Arrows start 5 px from the top, or at 15 when ArrowsShifted adds ARROW_HEIGHT.
            int startY = 5;
            if (arrowsShifted)
                startY += ARROW_HEIGHT;
            // Each glyph is 3 columns wide; with the designer width of 7 this gives 2, so columns
            // 2 to 4 are centered.
            int middle = (panelColorLegendOpener.Width - 3) / 2;

            // Hovering switches the pen from GrayText to ControlText, which is why the mouse
            // handlers repaint.
            using (var pen = mouseOver ? new Pen(SystemColors.ControlText, 1f) : new Pen(SystemColors.GrayText, 1f))
            {
                for (int i = 0; i < 3; i++)
                {
                    // Three glyphs stacked 7 px apart: offsets 0, 7 and 14, each glyph 6 px tall.
                    int next = (i * 7);
                    // Opened: the longest line is on the left and the shortest on the right, so
                    // the glyph points right; closed reverses this and it points left.
                    if (legendOpened)
                    {
                        e.Graphics.DrawLine(pen, middle + 0, startY + next, middle + 0, startY + 5 + next);
                        e.Graphics.DrawLine(pen, middle + 1, startY + 1 + next, middle + 1, startY + 4 + next);
                        e.Graphics.DrawLine(pen, middle + 2, startY + 2 + next, middle + 2, startY + 3 + next);
                    }
                    else
                    {
                        e.Graphics.DrawLine(pen, middle + 2, startY + next, middle + 2, startY + 5 + next);
                        e.Graphics.DrawLine(pen, middle + 1, startY + 1 + next, middle + 1, startY + 4 + next);
                        e.Graphics.DrawLine(pen, middle + 0, startY + 2 + next, middle + 0, startY + 3 + next);
                    }
                }
            }
        }

        private void panelColorLegendRight_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn while hidden or before SetColorLegend has supplied a legend.
            if (!legendVisible)
                return;

            if (this.colorLegend == null)
                return;

            // The text height is tied to the panel height, e.g. 475 / 20 = 23 px.
            this.colorLegend.TextHeight = this.panelColorLegendRight.Height / 20;

            this.colorLegend.Draw(e.Graphics, this.panelColorLegendRight.Width, this.panelColorLegendRight.Height);
        }

        private void panelColorLegendOpener_Click(object sender, EventArgs e)
        {
            // Goes through the property so width and repaint are updated before listeners are
            // told.
            LegendOpened = !LegendOpened;
            OnOpenedChanged();
        }

        private void OnOpenedChanged()
        {
            var handler = OpenedChanged;
            if (handler != null)
                handler(); 
        }

        /// <summary>
        /// The outer control and both child panels are repainted, because the arrows, hover color
        /// and legend each live on a different surface.
        /// </summary>
        private void InvalidateAll()
        {
            Invalidate();
            panelColorLegendOpener.Invalidate();
            panelColorLegendRight.Invalidate();
        }

        private void panelColorLegendOpener_MouseEnter(object sender, EventArgs e)
        {
            mouseOver = true;
            InvalidateAll();
        }

        private void panelColorLegendOpener_MouseLeave(object sender, EventArgs e)
        {
            mouseOver = false;
            InvalidateAll();
        }

        /// <summary>
        /// Hidden gives width 0; opened gives opener plus legend width (7 + 42 = 49 at designer
        /// sizes); otherwise only the 7 px opener strip.
        /// </summary>
        private void UpdateWidth()
        {
            if (!legendVisible)
            {
                //hide complete ExpandableColorLegend WinForms User Control
                this.Width = 0;
                return;
            }
            if (legendOpened)
            {
                // show arrows and coloring
                this.Width = panelColorLegendOpener.Width + panelColorLegendRight.Width;
                return;
            }
            // Only arrows; hide coloring
            this.Width = panelColorLegendOpener.Width;
        }

        private void panelColorLegendRight_Click(object sender, EventArgs e)
        {
            var handler = LegendClicked;
            if (handler != null)
                handler();
        }
    }
}
