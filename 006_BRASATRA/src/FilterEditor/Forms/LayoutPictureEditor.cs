/*
 * Lets the user lay a bitmap under a drawing and calibrate it. The image is fitted into
 * panelImage, and two draggable markers A and B sit on it in image-pixel coordinates with Y
 * pointing up, while a zoom panel shows the unscaled pixels under the cursor. panelImage_Paint
 * computes the fit scale and centring offsets, which DrawMarkers, ImageToScreen, ScreenToImage and
 * HitTest then reuse, so mouse mapping always follows the last paint. UpdateFields keeps the
 * numeric fields in step with the state, and its updating flag stops the change handlers from
 * writing back. Callers read the result through the properties after Confirmed or Cancelled fires.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.GUI.WinForms.Extensions;
using BRASATRA.Units;
using CoordinatePoint = Core.Vector2;
using PanelScale = BRASATRA.Focus.GUI.WinForms.DisplayLogger;
using DefaultPanelScale = BRASATRA.Focus.GUI.WinForms.DisplayLogger;

namespace FilterEditor.Forms {
	internal class LayoutPictureEditor : Form, ILayoutPictureEditor {
		/// <summary>
		/// Splitter position as laid out by InitializeComponent, captured before
		/// SetSplitterDistance rescales it on Shown.
		/// </summary>
		private readonly int initialSplitterDistance;
		const int MarkerSize = 7;
		readonly PanelScale panelScale;

		public LayoutPictureEditor() {
			InitializeComponent();
			buttonCancel.Text = GuiStrings.vvng;
			buttonOK.Text = GuiStrings.vvoa;
			initialSplitterDistance = splitContainer1.SplitterDistance;
			panelScale = new DefaultPanelScale();
			// Puts the text of NumberConverter.LengthUnit in place of the "[m]" placeholder in each
			// length label.
			labelLineLength.Text = labelLineLength.Text.Replace("[m]", "[" + NumberConverter.LengthUnit + "]");
			labelXOffset.Text = labelXOffset.Text.Replace("[m]", "[" + NumberConverter.LengthUnit + "]");
			labelYOffset.Text = labelYOffset.Text.Replace("[m]", "[" + NumberConverter.LengthUnit + "]");
		}

		bool hasImage;
		double opacity = 1;
		Bitmap image;
		/// <summary>
		/// Line length given to every newly opened image; set only through ApplyLayout.
		/// </summary>
		double referenceLength;
		/// <summary>
		/// Length spanned by the image height: LengthPerPixel divides it by image.Height, so 50
		/// over a 1000-pixel-high image gives 0.05 per pixel.
		/// </summary>
		double lineLength;
		/// <summary>
		/// True while UpdateFields writes the numeric fields, so the guarded handlers ignore those
		/// changes.
		/// </summary>
		bool updating;
		CoordinatePoint origin;
		CoordinatePoint pointA;
		CoordinatePoint pointB;
		/// <summary>
		/// -1 when nothing is dragged, 0 for pointA, 1 for pointB, as returned by HitTest.
		/// </summary>
		int dragIndex = -1;
		/// <summary>
		/// Grab position minus the marker position, in image pixels, so a drag does not make the
		/// marker jump under the cursor.
		/// </summary>
		PointF dragOffset = PointF.Empty;
		/// <summary>
		/// Image pixels per screen pixel; with offsetX and offsetY (the drawn image's top-left in
		/// the panel) it is written by panelImage_Paint and read by the coordinate mappers.
		/// </summary>
		float scale = 1;
		int offsetX;
		int offsetY;
		/// <summary>
		/// Cursor position in image pixels with Y up; the centre of the zoom view.
		/// </summary>
		PointF mouseImageLocation = PointF.Empty;
		public event Action Confirmed;

		public event Action Cancelled;
		public bool HasImage { get { return hasImage; } }
		public CoordinatePoint Origin { get { return origin; } }
		public CoordinatePoint PointA { get { return pointA; } }
		public CoordinatePoint PointB { get { return pointB; } }
		public double LineLength { get { return lineLength; } }
		public double OverlayOpacity { get { return opacity; } }
		public Bitmap Image { get { return image; } }
		/// <summary>
		/// Replaces the whole state and pushes it into the numeric fields; a null image leaves the
		/// fields disabled.
		/// </summary>
		public void ApplyLayout(Bitmap newImage, double newOpacity, double newLineLength, double newReferenceLength, CoordinatePoint newOrigin, CoordinatePoint newPointA, CoordinatePoint newPointB) {
			image = newImage;
			hasImage = image != null;
			lineLength = newLineLength;
			opacity = newOpacity;
			referenceLength = newReferenceLength;
			origin = newOrigin;
			pointA = newPointA;
			pointB = newPointB;
			UpdateFields();
		}

		public void ShowEditor() {
			ShowDialog();
		}

		public void CloseEditor() {
			Close();
		}

		void SetSplitterDistance() {
			// Scales the captured distance by the ratio mxli / mxlj of panelScale.
			splitContainer1.SplitterDistance = (int)(initialSplitterDistance * panelScale.ReturnedScale / panelScale.Override);
		}

		void panelImage_Paint(object sender, PaintEventArgs e) {
			if (!hasImage) { return; }
			// Keeps a 10-pixel margin on each side of the panel.
			Size available = new Size(panelImage.ClientSize.Width - 20, panelImage.ClientSize.Height - 20);
			Size drawSize;
			if (image.Width <= available.Width && image.Height <= available.Height) {
				drawSize = new Size(image.Width, image.Height);
				scale = 1;
			}
			else {
				// Picks the larger shrink ratio so both sides fit: a 2000×1000 image in 780×580
				// gives max(2.56, 1.72) ≈ 2.56 and a drawn size of 780×390.
				scale = Math.Max((float)image.Width / available.Width, (float)image.Height / available.Height);
				drawSize = new Size((int)Math.Round(image.Width / scale), (int)Math.Round(image.Height / scale));
			}
			// Centres the drawn image; with the example above in an 800×600 panel, the offsets are
			// 10 and 105.
			offsetX = (panelImage.ClientSize.Width - drawSize.Width) / 2;
			offsetY = (panelImage.ClientSize.Height - drawSize.Height) / 2;
			// Matrix33 multiplies each pixel's alpha, so opacity 0.8 draws the picture at 80
			// percent.
			ColorMatrix colorMatrix = new ColorMatrix() { Matrix33 = (float)opacity };
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			// The three points are the top-left, top-right and bottom-left corners of the
			// destination.
			e.Graphics.DrawImage(image, new[]{
				new PointF(offsetX,offsetY),
				new PointF(offsetX+drawSize.Width,offsetY),
				new PointF(offsetX, offsetY+drawSize.Height),
			}, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel, attributes);
			DrawMarkers(e);
		}

		void DrawMarkers(PaintEventArgs e) {
			if (!hasImage) { return; }
			// Same transform as ImageToScreen: origin at the drawn image's bottom-left, Y flipped
			// upward, shrunk by scale, so jycy and jycz are drawn as image pixels.
			e.Graphics.ResetTransform();
			e.Graphics.TranslateTransform(offsetX, offsetY);
			e.Graphics.TranslateTransform(0, image.Height / scale);
			e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
			e.Graphics.ScaleTransform(1 / scale, 1 / scale);
			// Elements[0] is 1/scale, so pixelSize equals scale and widths multiplied by it stay
			// one screen pixel; markerHalf therefore draws as 7 screen pixels.
			float pixelSize = 1 / e.Graphics.Transform.Elements[0];
			float markerHalf = MarkerSize * pixelSize;
			using (SolidBrush brush = new SolidBrush(Color.Red)) {
				using (var pen = new Pen(Color.Black, pixelSize)) {
					pen.Width = 3 * pixelSize;
					// A 3-pixel black line under a 1-pixel white line keeps the A–B line visible
					// on dark and light images.
					e.Graphics.DrawLine(pen, new PointF((float)pointA.X, (float)pointA.Y), new PointF((float)pointB.X, (float)pointB.Y));
					pen.Width = pixelSize;
					pen.Color = Color.White;
					e.Graphics.DrawLine(pen, new PointF((float)pointA.X, (float)pointA.Y), new PointF((float)pointB.X, (float)pointB.Y));
					pen.Color = Color.Black;
					e.Graphics.FillRectangle(brush, (float)pointA.X - markerHalf, (float)pointA.Y - markerHalf, 2 * markerHalf, 2 * markerHalf);
					e.Graphics.DrawRectangle(pen, (float)pointA.X - markerHalf, (float)pointA.Y - markerHalf, 2 * markerHalf, 2 * markerHalf);
					// The container undoes the shrink and the flip around the point so the label
					// is drawn upright at normal size; EndContainer restores the marker transform
					// for B.
					var containerA = e.Graphics.BeginContainer();
					e.Graphics.TranslateTransform((float)pointA.X, (float)pointA.Y);
					e.Graphics.ScaleTransform(pixelSize, pixelSize);
					e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
					e.Graphics.DrawString("A", Font, Brushes.White, 0, 0, BRASATRA.GUI.Static.CenterFormat);
					e.Graphics.EndContainer(containerA);
					e.Graphics.FillRectangle(brush, (float)pointB.X - markerHalf, (float)pointB.Y - markerHalf, 2 * markerHalf, 2 * markerHalf);
					e.Graphics.DrawRectangle(pen, (float)pointB.X - markerHalf, (float)pointB.Y - markerHalf, 2 * markerHalf, 2 * markerHalf);
					var containerB = e.Graphics.BeginContainer();
					e.Graphics.TranslateTransform((float)pointB.X, (float)pointB.Y);
					e.Graphics.ScaleTransform(pixelSize, pixelSize);
					e.Graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
					e.Graphics.DrawString("B", Font, Brushes.White, 0, 0, BRASATRA.GUI.Static.CenterFormat);
					e.Graphics.EndContainer(containerB);
				}
			}
		}

		void panelImage_Resize(object sender, EventArgs e) {
			panelImage.Refresh();
		}

		private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e) {
			if (updating) { return; }
			// The control holds whole percent, so 80 becomes 0.8.
			opacity = Math.Round((double)numericUpDownOpacity.Value) / 100;
			panelImage.Invalidate();
		}

		PointF ImageToScreen(CoordinatePoint point) {
			var matrix = new Matrix();
			// Must stay identical to the transform in DrawMarkers, or clicks and drawn markers
			// drift apart.
			matrix.Translate(offsetX, offsetY + image.Height / scale);
			matrix.Multiply(new Matrix(1, 0, 0, -1, 0, 0));
			matrix.Scale(1 / scale, 1 / scale);
			var points = new PointF[] { new PointF((float)point.X, (float)point.Y) };
			matrix.TransformPoints(points);
			return points[0];
		}

		PointF ScreenToImage(Point point) {
			var matrix = new Matrix();
			matrix.Translate(offsetX, offsetY + image.Height / scale);
			matrix.Multiply(new Matrix(1, 0, 0, -1, 0, 0));
			matrix.Scale(1 / scale, 1 / scale);
			var points = new PointF[] { new PointF(point.X, point.Y) };
			// Inverting maps a panel point back to image pixels with Y up.
			matrix.Invert();
			matrix.TransformPoints(points);
			return points[0];
		}

		int HitTest(MouseEventArgs e) {
			var points = new[] { ImageToScreen(pointA), ImageToScreen(pointB) };
			for (int index = 0; index < 2; index++) {
				// A square of 7 screen pixels around each marker; A is tested first, so it wins
				// where both overlap.
				if (e.X - 7 <= points[index].X && e.X + 7 >= points[index].X && e.Y - 7 <= points[index].Y && e.Y + 7 >= points[index].Y) {
					return index;
				}
			}
			return -1;
		}

		private void panelImage_MouseMove(object sender, MouseEventArgs e) {
			if (image == null) { return; }
			// Updated on every move so the zoom view follows the cursor even when nothing is
			// dragged.
			mouseImageLocation = ScreenToImage(e.Location);
			panelZoom.Invalidate();
			if (dragIndex < 0) {
				var hit = HitTest(e);
				panelImage.Cursor = hit >= 0 ? Cursors.Hand : Cursors.Cross;
				return;
			}
			var location = ScreenToImage(e.Location);
			// Subtracting the grab offset and rounding keeps the marker on whole image pixels.
			Point newPoint = new Point((int)Math.Round(location.X - dragOffset.X), (int)Math.Round(location.Y - dragOffset.Y));
			if (dragIndex == 0) {
				pointA = new CoordinatePoint(newPoint.X, newPoint.Y);
			}
			else if (dragIndex == 1) {
				pointB = new CoordinatePoint(newPoint.X, newPoint.Y);
			}
			panelImage.Refresh();
			panelZoom.Refresh();
			// Refreshes the shown line length from the new point positions.
			UpdateFields();
		}

		private void panelImage_MouseDown(object sender, MouseEventArgs e) {
			if (!hasImage) { return; }
			dragIndex = HitTest(e);
			if (dragIndex < 0) { return; }
			// Stores where inside the marker it was grabbed: grabbing at (103,48) a marker at
			// (100,50) gives (3,-2).
			dragOffset = ScreenToImage(e.Location);
			switch (dragIndex) {
				case 0:
				dragOffset.X -= (float)pointA.X;
				dragOffset.Y -= (float)pointA.Y;
				break;
				case 1:
				dragOffset.X -= (float)pointB.X;
				dragOffset.Y -= (float)pointB.Y;
				break;
			}
		}

		private void panelImage_MouseUp(object sender, MouseEventArgs e) {
			dragIndex = -1;
		}

		private void panelZoom_Paint(object sender, PaintEventArgs e) {
			if (!hasImage) { return; }
			int centerX = (int)Math.Round(mouseImageLocation.X);
			int centerY = (int)Math.Round(mouseImageLocation.Y);
			int left = centerX - panelZoom.Width / 2;
			// Bitmap rows run downward, so the Y-up cursor position is flipped: height 1000,
			// centerY 300 and a 100-pixel panel give top 650.
			int top = image.Height - centerY - panelZoom.Height / 2;
			int width = panelZoom.Width;
			int height = panelZoom.Height;
			Rectangle source = new Rectangle(left, top, width, height);
			// Source and destination are the same size, so the zoom shows pixels unscaled.
			e.Graphics.DrawImage(image, panelZoom.ClientRectangle, source, GraphicsUnit.Pixel);
			Point[] points = new[]{
				new Point((int)pointA.X, (int)pointA.Y),
				new Point((int)pointB.X, (int)pointB.Y)
			};
			// Flips the rectangle back to Y-up to compare it with the markers: top 650 becomes
			// 250, covering 250 to 350 around centerY 300.
			source.Location = new Point(source.X, image.Height - source.Y - source.Height);
			foreach (Point point in points) {
				// Markers up to 10 pixels outside the view are still drawn, so their box can show
				// partly at the edge.
				if (!(point.X < source.Left - 10 || point.X > source.Right + 10 || point.Y < source.Top - 10 || point.Y > source.Bottom + 10)) {
					// Y is flipped again to panel rows, giving a 20-pixel box around the marker's
					// pixel.
					Rectangle marker = new Rectangle(point.X - source.Left - 10 - 1, source.Height - (point.Y - source.Top) - 10 - 1, 20, 20);
					using (Pen whitePen = new Pen(Color.White, 3)) {
						e.Graphics.DrawRectangle(whitePen, marker);
					}
					e.Graphics.DrawRectangle(Pens.Black, marker);
					e.Graphics.DrawLine(Pens.Black, marker.Left, marker.Top, marker.Right, marker.Bottom);
					e.Graphics.DrawLine(Pens.Black, marker.Left, marker.Bottom, marker.Right, marker.Top);
				}
			}
		}

		private void LayoutPictureEditor_Shown(object sender, EventArgs e) {
			SetSplitterDistance();
			// With no image yet, the file dialog opens at once.
			if (!hasImage) {
				OpenImage();
			}
		}

		private void numericUpDownLineLength_ValueChanged(object sender, EventArgs e) {
			if (updating) { return; }
			double length = NumberConverter.FromDisplayLength((float)numericUpDownLineLength.Value);
			if ((pointA - pointB).Magnitude() == 0) { return; }
			// Solves for lineLength so that UpdateFields, which multiplies gwue of B − A by
			// lineLength / image.Height, gives back the entered length.
			lineLength = image.Height * length / (pointA - pointB).Magnitude();
			panelImage.Invalidate();
		}

		private void numericUpDownXOffset_ValueChanged(object sender, EventArgs e) {
			if (updating) { return; }
			origin = origin.WithX(NumberConverter.FromDisplayLength((float)numericUpDownXOffset.Value));
		}

		private void numericUpDownYOffset_ValueChanged(object sender, EventArgs e) {
			if (updating) { return; }
			origin = origin.WithY(NumberConverter.FromDisplayLength((float)numericUpDownYOffset.Value));
		}

		private void panelImage_MouseEnter(object sender, EventArgs e) {
			panelZoom.Visible = true;
		}

		private void panelImage_MouseLeave(object sender, EventArgs e) {
			panelZoom.Visible = false;
		}

		private void LayoutPictureEditor_Load(object sender, EventArgs e) {
		}

		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e) {
			panelZoom.Refresh();
			panelImage.Refresh();
		}

		private void buttonRemove_Click(object sender, EventArgs e) {
			// Removing reports through Confirmed with HasImage false, so the caller takes the
			// removal as the chosen result.
			ClearImage();
			RaiseConfirmed();
		}

		void ClearImage() {
			hasImage = false;
		}

		void UpdateFields() {
			updating = true;
			if (hasImage) {
				// NumericUpDown.Value throws if the value lies outside the control's range: ±10000
				// for the offsets, 0 to 1000 for the line length and, by default, 0 to 100 for
				// opacity.
				numericUpDownXOffset.Value = (decimal)NumberConverter.ToDisplayLength(origin.X);
				numericUpDownYOffset.Value = (decimal)NumberConverter.ToDisplayLength(origin.Y);
				numericUpDownOpacity.Value = (decimal)(int)(opacity * 100);
				numericUpDownLineLength.Value = (decimal)NumberConverter.ToDisplayLength((pointB - pointA).Magnitude() * LengthPerPixel());
			}
			// Fields are enabled only with an image, since the line-length handler uses
			// image.Height.
			numericUpDownLineLength.Enabled = hasImage;
			numericUpDownOpacity.Enabled = hasImage;
			numericUpDownXOffset.Enabled = hasImage;
			numericUpDownYOffset.Enabled = hasImage;
			panelZoomContainer.Visible = hasImage;
			updating = false;
		}

		double LengthPerPixel() {
			// Needs an image; UpdateFields calls it only when hasImage is set.
			return lineLength / image.Height;
		}

		void RaiseConfirmed() {
			// Copying the delegate before testing it means a handler removed in between is not
			// invoked through a null reference.
			var handler = Confirmed;
			if (handler != null) {
				handler();
			}
		}

		void RaiseCancelled() {
			var handler = Cancelled;
			if (handler != null) {
				handler();
			}
		}

		private void buttonChangeImage_Click(object sender, EventArgs e) {
			OpenImage();
		}

		void OpenImage() {
			FileOpenOptions options = new FileOpenOptions() { Filetypes = new List<FileTypeFilter>() { new FileTypeFilter(new[] { "png", "jpg", "gif", "bmp", "tif" }, GuiStrings.vvnn) }, FileName = "", Multiselect = false, Title = GuiStrings.vvou };
			if (!options.ShowDialog()) { return; }
			// Decoding from an in-memory copy means the Bitmap does not keep the file open.
			MemoryStream ms = new MemoryStream(File.ReadAllBytes(options.FileName));
			try {
				image = new Bitmap(ms);
			} catch (ArgumentException) {
				ms.Dispose();
				return;
			}
			hasImage = true;
			// A starts at (0,0) and B at (Width − 1, 0), the bottom edge from corner to corner in
			// the Y-up frame; the origin is kept.
			pointA = new CoordinatePoint();
			pointB = new CoordinatePoint(image.Width - 1, 0);
			// Each newly loaded image resets to referenceLength and to opacity 0.8.
			lineLength = referenceLength;
			opacity = 0.8;
			UpdateFields();
			Refresh();
		}

		private void buttonOK_Click(object sender, EventArgs e) {
			RaiseConfirmed();
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			// Cancelling also drops the image flag, so HasImage reads false afterwards.
			ClearImage();
			RaiseCancelled();
		}

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls, loads text and layout from the form's resources and wires the
		/// handlers above; buttonOK, buttonCancel and buttonRemove carry a DialogResult, so
		/// clicking them also closes the modal dialog after their Click handler runs.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutPictureEditor));
			this.buttonChangeImage = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelImage = new CanvasPanel();
			this.panelZoom = new CanvasPanel();
			this.panelZoomContainer = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.numericUpDownYOffset = new System.Windows.Forms.NumericUpDown();
			this.labelYOffset = new System.Windows.Forms.Label();
			this.numericUpDownXOffset = new System.Windows.Forms.NumericUpDown();
			this.labelXOffset = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.numericUpDownLineLength = new System.Windows.Forms.NumericUpDown();
			this.labelLineLength = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.panelOKButton = new System.Windows.Forms.Panel();
			this.panelZoomContainer.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownYOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownXOffset)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineLength)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panelOKButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonChangeImage
			// 
			resources.ApplyResources(this.buttonChangeImage, "buttonChangeImage");
			this.buttonChangeImage.Name = "buttonChangeImage";
			this.buttonChangeImage.UseVisualStyleBackColor = true;
			this.buttonChangeImage.Click += new System.EventHandler(this.buttonChangeImage_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// panelImage
			// 
			this.panelImage.BackColor = System.Drawing.SystemColors.Window;
			this.panelImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelImage.Cursor = System.Windows.Forms.Cursors.Cross;
			resources.ApplyResources(this.panelImage, "panelImage");
			this.panelImage.Name = "panelImage";
			this.panelImage.Paint += new System.Windows.Forms.PaintEventHandler(this.panelImage_Paint);
			this.panelImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelImage_MouseDown);
			this.panelImage.MouseEnter += new System.EventHandler(this.panelImage_MouseEnter);
			this.panelImage.MouseLeave += new System.EventHandler(this.panelImage_MouseLeave);
			this.panelImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelImage_MouseMove);
			this.panelImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelImage_MouseUp);
			this.panelImage.Resize += new System.EventHandler(this.panelImage_Resize);
			// 
			// panelZoom
			// 
			this.panelZoom.BackColor = System.Drawing.Color.Transparent;
			this.panelZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.panelZoom, "panelZoom");
			this.panelZoom.Name = "panelZoom";
			this.panelZoom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelZoom_Paint);
			// 
			// panelZoomContainer
			// 
			resources.ApplyResources(this.panelZoomContainer, "panelZoomContainer");
			this.panelZoomContainer.Controls.Add(this.panelZoom);
			this.panelZoomContainer.Name = "panelZoomContainer";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.numericUpDownYOffset);
			this.groupBox1.Controls.Add(this.labelYOffset);
			this.groupBox1.Controls.Add(this.numericUpDownXOffset);
			this.groupBox1.Controls.Add(this.labelXOffset);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// numericUpDownYOffset
			// 
			resources.ApplyResources(this.numericUpDownYOffset, "numericUpDownYOffset");
			this.numericUpDownYOffset.DecimalPlaces = 2;
			this.numericUpDownYOffset.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.numericUpDownYOffset.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.numericUpDownYOffset.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
			this.numericUpDownYOffset.Name = "numericUpDownYOffset";
			this.numericUpDownYOffset.ValueChanged += new System.EventHandler(this.numericUpDownYOffset_ValueChanged);
			// 
			// labelYOffset
			// 
			resources.ApplyResources(this.labelYOffset, "labelYOffset");
			this.labelYOffset.Name = "labelYOffset";
			// 
			// numericUpDownXOffset
			// 
			resources.ApplyResources(this.numericUpDownXOffset, "numericUpDownXOffset");
			this.numericUpDownXOffset.DecimalPlaces = 2;
			this.numericUpDownXOffset.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.numericUpDownXOffset.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.numericUpDownXOffset.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
			this.numericUpDownXOffset.Name = "numericUpDownXOffset";
			this.numericUpDownXOffset.ValueChanged += new System.EventHandler(this.numericUpDownXOffset_ValueChanged);
			// 
			// labelXOffset
			// 
			resources.ApplyResources(this.labelXOffset, "labelXOffset");
			this.labelXOffset.Name = "labelXOffset";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.numericUpDownLineLength);
			this.groupBox2.Controls.Add(this.labelLineLength);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// numericUpDownLineLength
			// 
			resources.ApplyResources(this.numericUpDownLineLength, "numericUpDownLineLength");
			this.numericUpDownLineLength.DecimalPlaces = 2;
			this.numericUpDownLineLength.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.numericUpDownLineLength.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericUpDownLineLength.Name = "numericUpDownLineLength";
			this.numericUpDownLineLength.ValueChanged += new System.EventHandler(this.numericUpDownLineLength_ValueChanged);
			// 
			// labelLineLength
			// 
			resources.ApplyResources(this.labelLineLength, "labelLineLength");
			this.labelLineLength.Name = "labelLineLength";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.numericUpDownOpacity);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// numericUpDownOpacity
			// 
			resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
			this.numericUpDownOpacity.Increment = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownOpacity.Name = "numericUpDownOpacity";
			this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.panelImage);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.buttonRemove);
			this.splitContainer1.Panel2.Controls.Add(this.panelZoomContainer);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
			this.splitContainer1.Panel2.Controls.Add(this.buttonChangeImage);
			this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
			// 
			// buttonRemove
			// 
			resources.ApplyResources(this.buttonRemove, "buttonRemove");
			this.buttonRemove.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// panelOKButton
			// 
			this.panelOKButton.Controls.Add(this.buttonOK);
			this.panelOKButton.Controls.Add(this.buttonCancel);
			resources.ApplyResources(this.panelOKButton, "panelOKButton");
			this.panelOKButton.Name = "panelOKButton";
			// 
			// LayoutPictureEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panelOKButton);
			this.Controls.Add(this.splitContainer1);
			this.MinimizeBox = false;
			this.Name = "LayoutPictureEditor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.LayoutPictureEditor_Load);
			this.Shown += new System.EventHandler(this.LayoutPictureEditor_Shown);
			this.panelZoomContainer.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownYOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownXOffset)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineLength)).EndInit();
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.panelOKButton.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button buttonChangeImage;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button buttonCancel;
		private CanvasPanel panelImage;
		private CanvasPanel panelZoom;
		private System.Windows.Forms.Panel panelZoomContainer;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.NumericUpDown numericUpDownYOffset;
		private System.Windows.Forms.Label labelYOffset;
		private System.Windows.Forms.NumericUpDown numericUpDownXOffset;
		private System.Windows.Forms.Label labelXOffset;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.NumericUpDown numericUpDownLineLength;
		private System.Windows.Forms.Label labelLineLength;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.NumericUpDown numericUpDownOpacity;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Panel panelOKButton;
	}
}
