/*
 * Lets the user place a bitmap under a drawing: it is fitted into a panel, markers A and B are
 * dragged over it, and the real distance typed for them sets rfra, the drawing length spanned by
 * the full image height. lope loads the current settings, lopf shows the dialog modally, and the
 * properties are read back after the confirmed or cancelled event fires. Image points use y
 * pointing up from the bitmap's bottom-left corner. PanelImage_Paint computes the fit scale and
 * margins that ImageToPanel, PanelToImage and the hit test reuse, so mouse mapping follows the
 * last paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace fgw
{

    internal partial class tuem : Form, fgi.ngft
    {

        // --- Constructors and disposer ---
        public tuem()
        {

            // Opacity starts at 1, no marker is being dragged (-1), and the display scale is 1
            // until the first paint computes it.
            rfrb = 1;
            rfre = -1;
            rfrf = PointF.Empty;
            rfri = 1;
            rfrl = PointF.Empty;

            InitializeComponent();
            rfrs.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.jikr;
            rfrq.Text = BRASATRA.Focus.GUI.WinForms.GuiStrings.jill;
            // The designer splitter distance is kept unscaled, so AdjustSplitterDistance always
            // scales from this value rather than compounding.
            rfqv = rfsg.SplitterDistance;
            rfqw = new tufp();

            // The "[m]" placeholder in the three labels becomes the unit text from qhnn.utwn.
            rfsd.Text = rfsd.Text.Replace("[m]", "[" + qhnn.utwn + "]");
            rfsa.Text = rfsa.Text.Replace("[m]", "[" + qhnn.utwn + "]");
            rfry.Text = rfry.Text.Replace("[m]", "[" + qhnn.utwn + "]");

        }

        protected override void Dispose(bool disposing)
        {
            // rfro is disposed only on an explicit Dispose, not from the finalizer path.
            if (disposing && rfro != null) { rfro.Dispose(); }
            base.Dispose(disposing);
        }

        // --- Properties ---
        public bool kbfg { get { return rfqx; } }
        /// <summary>
        /// Offset, marker A and marker B are read back by the owner after the dialog closes; A and
        /// B are in image pixels with y pointing up.
        /// </summary>
        public mxgi kbfk { get { return rfrd; } }
        public mxgi kbfe { get { return rfrg; } }
        public mxgi kbff { get { return rfrh; } }
        /// <summary>
        /// Drawing length of the whole image height; GetLengthPerPixel divides it by the bitmap
        /// height.
        /// </summary>
        public double kbfj { get { return rfra; } }
        public double kbfi { get { return rfrb; } }
        public Bitmap kbfh { get { return rfqz; } }

        // --- Methods ---
        public void lope(Bitmap image, double opacity,
            double length, double defaultLength, mxgi offset, mxgi pointA, mxgi pointB)
        {
            rfqz = image;
            // The has-image flag follows the bitmap, so passing null leaves every spin box
            // disabled.
            rfqx = rfqz != null;
            rfrb = opacity;
            rfra = length;
            rfqy = defaultLength;
            rfrd = offset;
            rfrg = pointA;
            rfrh = pointB;
            // UpdateControls raises rfrc while it writes, so the ValueChanged handlers do not
            // recompute rfra or rfrd from the rounded box values.
            UpdateControls();
        }

        /// <summary>
        /// ShowDialog blocks until one of the buttons closes the form.
        /// </summary>
        public void lopf() { ShowDialog(); }

        public void lopg() { Close(); }

        private void AdjustSplitterDistance()
        {
            // Scales the stored distance by the rfqw.ochk / rfqw.ochl ratio.
            rfsg.SplitterDistance =
                (int)(rfqv * rfqw.ochk / rfqw.ochl);
        }

        #region Event handlers

        private void PanelImage_Paint(object sender, PaintEventArgs e)
        {
            if (!rfqx) { return; }
            Size imageSizeScaled;
            // A 20-pixel margin is kept around the picture.
            Size bounds =
                new Size(rfrt.ClientSize.Width - 20,
                rfrt.ClientSize.Height - 20);
            rfri = 1;
            // Large images are shrunk by the larger side ratio and small ones are never enlarged.
            // Example: a 2000x1000 bitmap in 980x480 bounds gives ratios 2.04 and 2.08, so rfri is
            // 2.08 and the picture is drawn at 960x480.
            if (rfqz.Width > bounds.Width || rfqz.Height > bounds.Height)
            {
                rfri = Math.Max((float)rfqz.Width / (float)bounds.Width,
                    (float)rfqz.Height / (float)bounds.Height);
                imageSizeScaled =
                    new Size((int)Math.Round(rfqz.Width / rfri),
                    (int)Math.Round(rfqz.Height / rfri));
            }
            else
            {
                imageSizeScaled = new Size(rfqz.Width, rfqz.Height);
            }
            // Centering margins; with a 1000-wide panel and a 960-wide picture rfrj is 20. The
            // mouse mapping reuses these values.
            rfrj = (rfrt.ClientSize.Width - imageSizeScaled.Width) / 2;
            rfrk = (rfrt.ClientSize.Height - imageSizeScaled.Height) / 2;
            ColorMatrix m = new ColorMatrix();
            // Matrix33 scales the alpha channel, so opacity 0.8 draws every pixel at 80% of its
            // own alpha.
            m.Matrix33 = (float)rfrb;
            ImageAttributes ia = new ImageAttributes();
            ia.SetColorMatrix(m, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            // The three points are the upper-left, upper-right and lower-left corners of the
            // destination.
            e.Graphics.DrawImage(rfqz,
                new PointF[] {
                new PointF(rfrj, rfrk),
                new PointF(rfrj + imageSizeScaled.Width, rfrk),
                new PointF(rfrj, rfrk + imageSizeScaled.Height)
              },
                new Rectangle(0, 0, rfqz.Width, rfqz.Height),
                GraphicsUnit.Pixel, ia);
            DrawReferenceLine(e);
        }

        private void DrawReferenceLine(PaintEventArgs e)
        {
            if (!rfqx) { return; }
            // Builds the image-to-panel mapping: move to the picture's top-left, go down by its
            // drawn height, flip y, then shrink by rfri. ImageToPanel builds the same matrix.
            e.Graphics.ResetTransform();
            e.Graphics.TranslateTransform(rfrj, rfrk);
            e.Graphics.TranslateTransform(0, rfqz.Height / rfri);
            e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
            e.Graphics.ScaleTransform(1 / rfri, 1 / rfri);
            // Element 0 is 1/rfri, so x is one panel pixel in image units and d is 7 panel pixels,
            // the half-size HitTestPoint also uses.
            float x = 1 / e.Graphics.Transform.Elements[0];
            float d = 7 * x;
            Brush b = new SolidBrush(Color.Red);
            Pen p = new Pen(Color.Black, x);
            p.Width = 3 * x;
            // A 3-pixel black line with a 1-pixel white line drawn over it reads on both light and
            // dark images.
            e.Graphics.DrawLine(p,
                new PointF((float)rfrg.ppnl, (float)rfrg.ppnm),
                new PointF((float)rfrh.ppnl, (float)rfrh.ppnm));
            p.Width = x;
            p.Color = Color.White;
            e.Graphics.DrawLine(p,
                new PointF((float)rfrg.ppnl, (float)rfrg.ppnm),
                new PointF((float)rfrh.ppnl, (float)rfrh.ppnm));
            p.Color = Color.Black;

            e.Graphics.FillRectangle(b, (float)rfrg.ppnl - d, (float)rfrg.ppnm - d, 2 * d, 2 * d);
            e.Graphics.DrawRectangle(p, (float)rfrg.ppnl - d, (float)rfrg.ppnm - d, 2 * d, 2 * d);
            // The container undoes the image scale and the y flip around the marker, so the label
            // is drawn at normal size and upright.
            GraphicsContainer gc = e.Graphics.BeginContainer();
            e.Graphics.TranslateTransform((float)rfrg.ppnl, (float)rfrg.ppnm);
            e.Graphics.ScaleTransform(x, x);
            e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
            e.Graphics.DrawString("A", this.Font,
                Brushes.White, 0, 0, S3.GUI.Static.kalk);
            e.Graphics.EndContainer(gc);

            e.Graphics.FillRectangle(b, (float)rfrh.ppnl - d, (float)rfrh.ppnm - d, 2 * d, 2 * d);
            e.Graphics.DrawRectangle(p, (float)rfrh.ppnl - d, (float)rfrh.ppnm - d, 2 * d, 2 * d);
            GraphicsContainer gc1 = e.Graphics.BeginContainer();
            e.Graphics.TranslateTransform((float)rfrh.ppnl, (float)rfrh.ppnm);
            e.Graphics.ScaleTransform(x, x);
            e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
            e.Graphics.DrawString("B", this.Font,
                Brushes.White, 0, 0, S3.GUI.Static.kalk);
            e.Graphics.EndContainer(gc1);
            p.Dispose();
            b.Dispose();
        }

        private void PanelImage_Resize(object sender, System.EventArgs e)
        {
            rfrt.Refresh();
        }

        private void NumericUpDownOpacity_ValueChanged(object sender, System.EventArgs e)
        {
            if (rfrc) { return; }
            // The box holds a percentage, so 80 becomes 0.8.
            rfrb = Math.Round((double)(double)rfsf.Value) / 100;
            this.rfrt.Invalidate();
        }

        private PointF ImageToPanel(mxgi point)
        {
            Matrix m = new Matrix();
            // Translate, Multiply and Scale prepend, so a point is scaled first, then flipped,
            // then moved. Example: rfri 2, margins 20 and 10, height 1000: image (100, 0) becomes
            // (50, 0), then (70, 510), the picture's bottom edge.
            m.Translate(rfrj, rfrk + rfqz.Height / rfri);
            m.Multiply(new Matrix(1, 0, 0, -1, 0, 0));
            m.Scale(1 / rfri, 1 / rfri);
            PointF[] points = new PointF[1] { new PointF((float)point.ppnl, (float)point.ppnm) };
            m.TransformPoints(points);
            return points[0];
        }

        private PointF PanelToImage(Point point)
        {
            Matrix m = new Matrix();
            m.Translate(rfrj, rfrk + rfqz.Height / rfri);
            m.Multiply(new Matrix(1, 0, 0, -1, 0, 0));
            m.Scale(1 / rfri, 1 / rfri);
            PointF[] points = new PointF[1] { new PointF(point.X, point.Y) };
            // The inverse of the same mapping turns a panel pixel back into image coordinates with
            // y up.
            m.Invert();
            m.TransformPoints(points);
            return points[0];
        }

        private int HitTestPoint(MouseEventArgs e)
        {
            PointF[] v = new PointF[2];
            v[0] = ImageToPanel(rfrg);
            v[1] = ImageToPanel(rfrh);
            // A is tested before B, so where the two 7-pixel boxes overlap A is picked; 0 means A,
            // 1 means B, -1 means neither.
            for (int j = 0; j < 2; j++)
            {
                if (e.X - 7 <= v[j].X && e.X + 7 >= v[j].X &&
                    e.Y - 7 <= v[j].Y && e.Y + 7 >= v[j].Y)
                {
                    return j;
                }
            }
            return -1;
        }

        private void PanelImage_MouseMove(object sender, MouseEventArgs e)
        {
            // rfrl is the magnifier centre in image coordinates.
            if (rfqz == null) { return; }
            rfrl = PanelToImage(e.Location);
            rfru.Invalidate();
            if (rfre >= 0)
            {
                PointF cursorPos = PanelToImage(e.Location);
                // The grab offset from MouseDown is subtracted so the marker keeps its distance
                // from the cursor, then rounded to whole pixels.
                Point newCoords = new Point(
                    (int)Math.Round(cursorPos.X - rfrf.X),
                    (int)Math.Round(cursorPos.Y - rfrf.Y));
                if (rfre == 0)
                {
                    rfrg = new mxgi(newCoords.X, newCoords.Y);
                }
                else if (rfre == 1)
                {
                    rfrh = new mxgi(newCoords.X, newCoords.Y);
                }
                // Refresh repaints at once; UpdateControls then shows the new A-B distance in the
                // length box without changing rfra.
                rfrt.Refresh();
                rfru.Refresh();
                UpdateControls();
            }
            else
            {
                int poi = HitTestPoint(e);
                // When nothing is being dragged, the cursor shows whether a marker is under it.
                rfrt.Cursor = poi < 0 ? Cursors.Cross : Cursors.Hand;
            }
        }

        private void PanelImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (!rfqx) { return; }
            rfre = HitTestPoint(e);
            if (rfre < 0)
            {
                return;
            }
            // Stores cursor minus marker. Example: cursor (103, 48) over A at (100, 50) gives (3,
            // -2); moving the cursor to (113, 58) puts A at (110, 60).
            rfrf = PanelToImage(e.Location);
            if (rfre == 0)
            {
                rfrf.X -= (float)rfrg.ppnl;
                rfrf.Y -= (float)rfrg.ppnm;
            }
            else if (rfre == 1)
            {
                rfrf.X -= (float)rfrh.ppnl;
                rfrf.Y -= (float)rfrh.ppnm;
            }
        }

        private void PanelImage_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends any drag; a release outside a marker also lands here.
            rfre = -1;
        }

        private void PanelZoom_Paint(object sender, PaintEventArgs e)
        {
            if (!rfqx) { return; }
            Point position =
                new Point((int)Math.Round(rfrl.X), (int)Math.Round(rfrl.Y));
            // Bitmap rows run downward while rfrl has y up, so the source top is Height - y - h/2.
            // Example: height 1000, a 100x100 magnifier and cursor (300, 200) give the region
            // (250, 750, 100, 100).
            Rectangle region =
                new Rectangle(position.X - rfru.Width / 2,
                rfqz.Height - position.Y - rfru.Height / 2,
                rfru.Width, rfru.Height);
            // Source and destination are the same size, so the magnifier shows image pixels one to
            // one.
            e.Graphics.DrawImage(rfqz, rfru.ClientRectangle,
                region, GraphicsUnit.Pixel);
            Point[] locs = new Point[] {
                new Point((int)rfrg.ppnl, (int)rfrg.ppnm),
                new Point((int)rfrh.ppnl, (int)rfrh.ppnm)
                };
            // Turns the region back into y-up coordinates to compare with the markers; in the
            // example Y becomes 1000 - 750 - 100 = 150, so the region covers y 150 to 250.
            region.Location = new Point(region.X, rfqz.Height - region.Y - region.Height);
            foreach (Point loc in locs)
            {
                // Markers up to 10 pixels outside the region are still drawn, so a partly visible
                // box is shown.
                if (loc.X < region.Left - 10 || loc.X > region.Right + 10 ||
                    loc.Y < region.Top - 10 || loc.Y > region.Bottom + 10)
                { continue; }
                // Flips y into magnifier space and centres a 20-pixel box; A at (300, 210) in the
                // example lands at (39, 29).
                Rectangle markerPos =
                    new Rectangle(loc.X - region.Left - 10 - 1,
                    region.Height - (loc.Y - region.Top) - 10 - 1, 20, 20);
                using (Pen p = new Pen(Color.White, 3))
                {
                    e.Graphics.DrawRectangle(p, markerPos);
                }
                e.Graphics.DrawRectangle(Pens.Black, markerPos);
                e.Graphics.DrawLine(Pens.Black,
                    markerPos.Left, markerPos.Top, markerPos.Right, markerPos.Bottom);
                e.Graphics.DrawLine(Pens.Black, markerPos.Left, markerPos.Bottom,
                    markerPos.Right, markerPos.Top);
            }
        }

        private void Form_Shown(object sender, System.EventArgs e)
        {
            AdjustSplitterDistance();
            // With no picture yet, the file picker opens as soon as the dialog appears.
            if (!rfqx) { LoadImage(); }
        }

        private void NumericUpDownLineLength_ValueChanged(object sender, System.EventArgs e)
        {
            if (rfrc) { return; }
            double scaleFact = qhnn.jgxu((float)(float)rfsc.Value);
            if ((rfrg - rfrh).remv() == 0) { return; }
            // Solves for the full-height length from the typed A-B distance: per-pixel length is
            // value / distance. Example: height 1000, markers 500 pixels apart, converted value 2
            // gives rfra 4, so 0.004 per pixel.
            rfra = rfqz.Height * scaleFact / (rfrg - rfrh).remv();
            this.rfrt.Invalidate();
        }

        private void NumericUpDownXOffset_ValueChanged(object sender, System.EventArgs e)
        {
            if (rfrc) { return; }
            // The X box maps to ppnl, as UpdateControls fills it from there; the Y box below maps
            // to ppnm through remw.
            rfrd = rfrd.remv(
                (double)qhnn.jgxu((float)(float)rfrz.Value));
        }

        private void NumericUpDownYOffset_ValueChanged(object sender, System.EventArgs e)
        {
            if (rfrc) { return; }
            rfrd = rfrd.remw(
                (double)qhnn.jgxu((float)(float)rfrx.Value));
        }

        private void PanelImage_MouseLeave(object sender, System.EventArgs e)
        {
            // The magnifier is shown only while the cursor is over the image panel.
            rfru.Visible = false;
        }

        private void PanelImage_MouseEnter(object sender, System.EventArgs e)
        {
            rfru.Visible = true;
        }

        private void Form_Load(object sender, System.EventArgs e)
        {
        }

        private void SplitContainer_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // Panel sizes change, so the fit scale and margins are recomputed on repaint.
            rfru.Refresh();
            rfrt.Refresh();
        }

        private void ButtonRemove_Click(object sender, System.EventArgs e)
        {
            // The flag is cleared before the event, so the owner reads kbfg as false on confirm;
            // the button's Cancel result then closes the form.
            RemoveImage();
            RaiseConfirmed();
        }

        private void RemoveImage()
        {
            // Only the flag is cleared; rfqz keeps the bitmap.
            rfqx = false;
        }

        private void UpdateControls()
        {
            rfrc = true;
            if (rfqx)
            {
                rfrz.Value = (decimal)qhnn.jgxw(rfrd.ppnl);
                rfrx.Value = (decimal)qhnn.jgxw(rfrd.ppnm);
                // Opacity is shown as a whole percentage, truncated.
                rfsf.Value = (decimal)(int)(rfrb * 100);
                // The length box shows the A-B distance in pixels times the per-pixel length,
                // converted by qhnn.jgxw.
                rfsc.Value =
                    (decimal)qhnn.jgxw((rfrh - rfrg).remv() * GetLengthPerPixel());
            }
            rfsc.Enabled = rfqx;
            rfsf.Enabled = rfqx;
            rfrz.Enabled = rfqx;
            rfrx.Enabled = rfqx;
            // The magnifier container is shown only while a picture is loaded.
            rfrv.Visible = rfqx;
            rfrc = false;
        }

        private double GetLengthPerPixel()
        {
            // rfra spans the full bitmap height, so the height divides it.
            return rfra / rfqz.Height;
        }

        private void RaiseConfirmed()
        {
            // The local copy keeps a handler removed on another thread from turning the field null
            // between the check and the call.
            var del = rfrm;
            if (del != null) { del(); }
        }

        private void RaiseCancelled()
        {
            var del = rfrn;
            if (del != null) { del(); }
        }

        /// <summary>
        /// The confirmed event stores its handlers in rfrm.
        /// </summary>
        event Action fgi.ngft.lopf
        {
            add
            {
                Action previous;
                Action current = rfrm; // copy of
                                       // current delegate
                do
                {
                    previous = current;
                    // CompareExchange writes the combined delegate only if rfrm still holds the
                    // value read; otherwise the loop retries with the newer value, so concurrent
                    // adds are not lost.
                    current = System.Threading.Interlocked.CompareExchange(
                        ref rfrm,
                        (Action)System.Delegate.Combine(previous, value),
                        previous);
                } while (previous != current);
            }
            remove
            {
                Action previous;
                Action current = rfrm; // copy of
                                       // current delegate
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(
                        ref rfrm,
                        (Action)System.Delegate.Remove(previous, value),
                        previous);
                } while (previous != current);
            }
        }

        /// <summary>
        /// The cancelled event stores its handlers in rfrn and uses the same retry loop.
        /// </summary>
        event Action fgi.ngft.lopg
        {
            add
            {
                Action previous;
                Action current = rfrn;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(
                        ref rfrn,
                        (Action)System.Delegate.Combine(previous, value),
                        previous);
                } while (previous != current);
            }
            remove
            {
                Action previous;
                Action current = rfrn;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(
                        ref rfrn,
                        (Action)System.Delegate.Remove(previous, value),
                        previous);
                } while (previous != current);
            }
        }

        private void ButtonChangeImage_Click(object sender, System.EventArgs e)
        {
            LoadImage();
        }

        private void LoadImage()
        {
            jbwm dialog = new pkki();
            dialog.menc(new jbwf[] { new jbwf(new string[] { "png", "jpg", "gif", "bmp", "tif" },
                BRASATRA.Focus.GUI.WinForms.GuiStrings.jiky) }
                );
            dialog.mend(BRASATRA.Focus.GUI.WinForms.GuiStrings.jimf);
            dialog.meng(false);
            // If the picker is cancelled, the current picture and settings stay as they were.
            if (!dialog.menh())
            {
                return;
            }
            // Loading from a memory copy avoids GDI+ locking the file; the stream stays open
            // because the Bitmap may read from it later.
            System.IO.MemoryStream stream = new System.IO.MemoryStream(
                System.IO.File.ReadAllBytes(
                System.Linq.Enumerable.First(dialog.tkcz)));
            try
            {
                rfqz = new Bitmap(stream);
            }
            catch (ArgumentException)
            {
                stream.Dispose();
                return;
            }
            rfqx = true;
            // A starts at the bottom-left corner and B at the bottom-right, so the line spans the
            // full width; length and opacity return to their defaults.
            rfrg = new mxgi();
            rfrh = new mxgi(rfqz.Width - 1, 0);
            rfra = rfqy;
            rfrb = 0.8;
            UpdateControls();
            Refresh();
        }

        private void ButtonOK_Click(object sender, System.EventArgs e)
        {
            // The button's OK result closes the dialog after the handlers run.
            RaiseConfirmed();
        }

        private void ButtonCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel also serves as the form's CancelButton, so Escape clears the flag and raises
            // the cancelled event as well.
            RemoveImage();
            RaiseCancelled();
        }

        #endregion // Event handlers

        /// <summary>
        /// Builds the controls, wires the handlers above, and fills text and layout from the form's
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(tuem));
            rfrp = new System.Windows.Forms.Button();
            rfrq = new System.Windows.Forms.Button();
            rfrr = new System.Windows.Forms.OpenFileDialog();
            rfrs = new System.Windows.Forms.Button();
            rfrt = new ejxx();
            rfru = new ejxx();
            rfrv = new System.Windows.Forms.Panel();
            rfrw = new System.Windows.Forms.GroupBox();
            rfrx = new System.Windows.Forms.NumericUpDown();
            rfry = new System.Windows.Forms.Label();
            rfrz = new System.Windows.Forms.NumericUpDown();
            rfsa = new System.Windows.Forms.Label();
            rfsb = new System.Windows.Forms.GroupBox();
            rfsc = new System.Windows.Forms.NumericUpDown();
            rfsd = new System.Windows.Forms.Label();
            rfse = new System.Windows.Forms.GroupBox();
            rfsf = new System.Windows.Forms.NumericUpDown();
            rfsg = new System.Windows.Forms.SplitContainer();
            rfsh = new System.Windows.Forms.Button();
            rfsi = new System.Windows.Forms.Panel();
            rfrv.SuspendLayout();
            rfrw.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rfrx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(rfrz)).BeginInit();
            rfsb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rfsc)).BeginInit();
            rfse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rfsf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(rfsg)).BeginInit();
            rfsg.Panel1.SuspendLayout();
            rfsg.Panel2.SuspendLayout();
            rfsg.SuspendLayout();
            rfsi.SuspendLayout();
            SuspendLayout();
            // 
            // buttonChangeImage
            // 
            resources.ApplyResources(rfrp, "buttonChangeImage");
            rfrp.Name = "buttonChangeImage";
            rfrp.UseVisualStyleBackColor = true;
            rfrp.Click += new System.EventHandler(ButtonChangeImage_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(rfrq, "buttonOK");
            rfrq.DialogResult = System.Windows.Forms.DialogResult.OK;
            rfrq.Name = "buttonOK";
            rfrq.UseVisualStyleBackColor = true;
            rfrq.Click += new System.EventHandler(ButtonOK_Click);
            // 
            // openFileDialog1
            // 
            rfrr.FileName = "openFileDialog1";
            resources.ApplyResources(rfrr, "openFileDialog1");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(rfrs, "buttonCancel");
            rfrs.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            rfrs.Name = "buttonCancel";
            rfrs.UseVisualStyleBackColor = true;
            rfrs.Click += new System.EventHandler(ButtonCancel_Click);
            // 
            // panelImage
            // 
            rfrt.BackColor = System.Drawing.SystemColors.Window;
            rfrt.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            rfrt.Cursor = System.Windows.Forms.Cursors.Cross;
            resources.ApplyResources(rfrt, "panelImage");
            rfrt.Name = "panelImage";
            rfrt.Paint += new System.Windows.Forms.PaintEventHandler(PanelImage_Paint);
            rfrt.MouseDown += new System.Windows.Forms.MouseEventHandler(PanelImage_MouseDown);
            rfrt.MouseEnter += new System.EventHandler(PanelImage_MouseEnter);
            rfrt.MouseLeave += new System.EventHandler(PanelImage_MouseLeave);
            rfrt.MouseMove += new System.Windows.Forms.MouseEventHandler(PanelImage_MouseMove);
            rfrt.MouseUp += new System.Windows.Forms.MouseEventHandler(PanelImage_MouseUp);
            rfrt.Resize += new System.EventHandler(PanelImage_Resize);
            // 
            // panelZoom
            // 
            rfru.BackColor = System.Drawing.Color.Transparent;
            rfru.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(rfru, "panelZoom");
            rfru.Name = "panelZoom";
            rfru.Paint += new System.Windows.Forms.PaintEventHandler(PanelZoom_Paint);
            // 
            // panelZoomContainer
            // 
            resources.ApplyResources(rfrv, "panelZoomContainer");
            rfrv.Controls.Add(rfru);
            rfrv.Name = "panelZoomContainer";
            // 
            // groupBox1
            // 
            resources.ApplyResources(rfrw, "groupBox1");
            rfrw.Controls.Add(rfrx);
            rfrw.Controls.Add(rfry);
            rfrw.Controls.Add(rfrz);
            rfrw.Controls.Add(rfsa);
            rfrw.Name = "groupBox1";
            rfrw.TabStop = false;
            // 
            // numericUpDownYOffset
            // 
            resources.ApplyResources(rfrx, "numericUpDownYOffset");
            rfrx.DecimalPlaces = 2;
            rfrx.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            rfrx.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            rfrx.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            rfrx.Name = "numericUpDownYOffset";
            rfrx.ValueChanged += new System.EventHandler(NumericUpDownYOffset_ValueChanged);
            // 
            // labelYOffset
            // 
            resources.ApplyResources(rfry, "labelYOffset");
            rfry.Name = "labelYOffset";
            // 
            // numericUpDownXOffset
            // 
            resources.ApplyResources(rfrz, "numericUpDownXOffset");
            rfrz.DecimalPlaces = 2;
            rfrz.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            rfrz.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            rfrz.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            rfrz.Name = "numericUpDownXOffset";
            rfrz.ValueChanged += new System.EventHandler(NumericUpDownXOffset_ValueChanged);
            // 
            // labelXOffset
            // 
            resources.ApplyResources(rfsa, "labelXOffset");
            rfsa.Name = "labelXOffset";
            // 
            // groupBox2
            // 
            resources.ApplyResources(rfsb, "groupBox2");
            rfsb.Controls.Add(rfsc);
            rfsb.Controls.Add(rfsd);
            rfsb.Name = "groupBox2";
            rfsb.TabStop = false;
            // 
            // numericUpDownLineLength
            // 
            resources.ApplyResources(rfsc, "numericUpDownLineLength");
            rfsc.DecimalPlaces = 2;
            rfsc.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            rfsc.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            rfsc.Name = "numericUpDownLineLength";
            rfsc.ValueChanged += new System.EventHandler(NumericUpDownLineLength_ValueChanged);
            // 
            // labelLineLength
            // 
            resources.ApplyResources(rfsd, "labelLineLength");
            rfsd.Name = "labelLineLength";
            // 
            // groupBox3
            // 
            resources.ApplyResources(rfse, "groupBox3");
            rfse.Controls.Add(rfsf);
            rfse.Name = "groupBox3";
            rfse.TabStop = false;
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(rfsf, "numericUpDownOpacity");
            rfsf.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            rfsf.Name = "numericUpDownOpacity";
            rfsf.ValueChanged += new System.EventHandler(NumericUpDownOpacity_ValueChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(rfsg, "splitContainer1");
            rfsg.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            rfsg.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            rfsg.Panel1.Controls.Add(rfrt);
            // 
            // splitContainer1.Panel2
            // 
            rfsg.Panel2.Controls.Add(rfsh);
            rfsg.Panel2.Controls.Add(rfrv);
            rfsg.Panel2.Controls.Add(rfrw);
            rfsg.Panel2.Controls.Add(rfsb);
            rfsg.Panel2.Controls.Add(rfse);
            rfsg.Panel2.Controls.Add(rfrp);
            rfsg.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(SplitContainer_SplitterMoved);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(rfsh, "buttonRemove");
            rfsh.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            rfsh.Name = "buttonRemove";
            rfsh.UseVisualStyleBackColor = true;
            rfsh.Click += new System.EventHandler(ButtonRemove_Click);
            // 
            // panelOKButton
            // 
            rfsi.Controls.Add(rfrq);
            rfsi.Controls.Add(rfrs);
            resources.ApplyResources(rfsi, "panelOKButton");
            rfsi.Name = "panelOKButton";
            // 
            // LayoutPictureEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = rfrs;
            Controls.Add(rfsi);
            Controls.Add(rfsg);
            MinimizeBox = false;
            Name = "LayoutPictureEditor";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new System.EventHandler(Form_Load);
            Shown += new System.EventHandler(Form_Shown);
            rfrv.ResumeLayout(false);
            rfrw.ResumeLayout(false);
            rfrw.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rfrx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(rfrz)).EndInit();
            rfsb.ResumeLayout(false);
            rfsb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rfsc)).EndInit();
            rfse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(rfsf)).EndInit();
            rfsg.Panel1.ResumeLayout(false);
            rfsg.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(rfsg)).EndInit();
            rfsg.ResumeLayout(false);
            rfsi.ResumeLayout(false);
            ResumeLayout(false);
        }

    }

}
