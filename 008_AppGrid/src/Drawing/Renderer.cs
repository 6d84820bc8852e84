// The GDI+ renderer of the scene graph and the WinForms chart control that shows it (S4.Drawing.TwoD.WinForms,
// s4dtw): chart positions 0..1 fill the control less its margins, y upwards. The control hit-tests its
// interactive items (highest Order first) and hands presses and drags to their processors.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using S4.Drawing.TwoD.GuiInterfaces;
using DrawingColor = BRASATRA.Drawing.Themes.Interfaces.Color;

namespace S4.Drawing
{
    /// <summary>
    /// Holds, without change, everything one paint or hit test needs. ChartView builds a fresh one
    /// for each call, so a resize between calls is picked up.
    /// </summary>
    public class RenderContext
    {
        public RenderContext(int width, int height, double horizontalScale, double verticalScale, Rect2 viewport, double viewScale,
            Margins margins, double fontScale, double lineScale, bool antialiasing, DrawingColor background, TextAlignment alignment)
        {
            Width = width;
            Height = height;
            HorizontalScale = horizontalScale;
            VerticalScale = verticalScale;
            Viewport = viewport;
            ViewScale = viewScale;
            Margins = margins;
            FontScale = fontScale;
            LineScale = lineScale;
            Antialiasing = antialiasing;
            Background = background;
            Alignment = alignment;
        }

        public int Width { get; }
        public int Height { get; }
        public double HorizontalScale { get; }
        public double VerticalScale { get; }
        public Rect2 Viewport { get; }
        public double ViewScale { get; }
        public Margins Margins { get; }
        public double FontScale { get; }
        public double LineScale { get; }
        public bool Antialiasing { get; }
        public DrawingColor Background { get; }
        public TextAlignment Alignment { get; }

        /// <summary>A chart position in pixels.</summary>
        public PointF ToPixel(CurvePoint point)
        {
            // The drawable area is the control less its margins. The chart range 0..1 spans it on
            // both axes.
            double width = Width - Margins.Left - Margins.Right;
            double height = Height - Margins.Top - Margins.Bottom;
            // Y is flipped, so chart y 1 is the top of the drawable area. With Width 200, Height
            // 100, left and right margins 10 and no top or bottom margins, the point (0.5, 0.25)
            // lands at x 10 + 0.5 * 180 = 100 and y 0 + 0.75 * 100 = 75.
            return new PointF((float)(Margins.Left + point.X * width), (float)(Margins.Top + (1 - point.Y) * height));
        }

        /// <summary>A pixel as a chart position.</summary>
        public CurvePoint ToChart(PointF pixel)
        {
            double width = Width - Margins.Left - Margins.Right;
            double height = Height - Margins.Top - Margins.Bottom;
            // This is the inverse of ToPixel, so pixel (100, 75) in the example there maps back to
            // (0.5, 0.25). If the margins fill the whole width or height, the divisor is 0 and the
            // double result is infinite or NaN instead of an exception.
            return new CurvePoint((pixel.X - Margins.Left) / width, 1 - (pixel.Y - Margins.Top) / height);
        }
    }

    public class RendererFactory
    {
        public Renderer CreateRenderer()
        {
            return new Renderer();
        }
    }

    /// <summary>
    /// Draws the enabled nodes by Level: filled polygons, outlines, polylines; then the texts, where of texts
    /// that overlap or leave the control the one of higher priority is drawn.
    /// </summary>
    public class Renderer
    {
        /// <summary>
        /// Holds a node and its absolute chart position, which is the sum of its ancestors' anchor
        /// positions. Screen tells whether its geometry is pixel offsets from that position. Order
        /// is its index in collection order.
        /// </summary>
        private struct Placed
        {
            internal CanvasNode Node;
            internal CurvePoint Position;
            /// <summary>
            /// Set for screen-anchored nodes and for wires. Their points are pixel offsets with y
            /// up, measured from the anchor's pixel.
            /// </summary>
            internal bool Screen;
            internal int Order;
        }

        public void Render(IList<CanvasNode> nodes, Graphics graphics, RenderContext context)
        {
            graphics.SmoothingMode = context.Antialiasing ? SmoothingMode.AntiAlias : SmoothingMode.None;
            using (var brush = new SolidBrush(context.Background.Value))
            {
                graphics.FillRectangle(brush, 0, 0, context.Width, context.Height);
            }
            var placed = new List<Placed>();
            foreach (CanvasNode node in nodes)
            {
                // Roots start at chart origin (0, 0). Each child adds its own anchor position to
                // its parent's.
                Collect(node, new CurvePoint(0, 0), placed);
            }
            // Placed is a struct, so the lambda stamps the collection index on the copy it
            // returns. Ties in Level then keep tree order, with a parent before its children and
            // earlier roots first. For example, a child at Level 0 is drawn before its Level 1
            // parent even though it is collected after it.
            var ordered = placed.Select((p, i) => { p.Order = i; return p; }).OrderBy(p => p.Node.Level).ThenBy(p => p.Order).ToList();
            foreach (Placed item in ordered)
            {
                DrawShapes(item, graphics, context);
            }
            // Texts are drawn after every shape, so they lie above all shapes whatever their
            // Level.
            DrawTexts(ordered, graphics, context);
        }

        private static void Collect(CanvasNode node, CurvePoint origin, List<Placed> placed)
        {
            // A disabled node drops its whole subtree, not only itself.
            if (node == null || !node.IsEnabled)
            {
                return;
            }
            // A parent at (0.2, 0.1) with a child anchor of (0.05, 0) puts the child at (0.25,
            // 0.1).
            CurvePoint position = origin + node.Placement.Anchor.Position;
            placed.Add(new Placed { Node = node, Position = position, Screen = node.Anchor == Anchor.Screen || node.Kind == NodeKind.Wire });
            foreach (CanvasNode child in node.Children)
            {
                Collect(child, position, placed);
            }
        }

        private static PointF[] ToPixels(Placed item, IEnumerable<CurvePoint> points, RenderContext context)
        {
            // For a screen item, the anchor pixel (100, 75) and the offset (5, 3) give the pixel
            // (105, 72). Other points are added to the position in chart units and then converted.
            PointF anchor = context.ToPixel(item.Position);
            return points.Select(p => item.Screen
                ? new PointF(anchor.X + (float)p.X, anchor.Y - (float)p.Y)
                : context.ToPixel(item.Position + p)).ToArray();
        }

        private static IEnumerable<CurvePoint> Corners(CurvePoints polygon)
        {
            for (int i = 0; i < polygon.PointCount; i++)
            {
                yield return polygon[i];
            }
        }

        /// <summary>
        /// Within one node, connector fills come first, then the outlined shapes, then the guide
        /// lines, so the guides end up on top.
        /// </summary>
        private static void DrawShapes(Placed item, Graphics graphics, RenderContext context)
        {
            foreach (Connector polygon in item.Node.Connectors)
            {
                PointF[] pixels = ToPixels(item, Corners(polygon.Points), context);
                using (var brush = new SolidBrush(polygon.FillColor.Value))
                {
                    graphics.FillPolygon(brush, pixels);
                }
            }
            foreach (AxisMarker outline in item.Node.Shapes)
            {
                PointF[] pixels = ToPixels(item, Corners(outline.Points), context);
                // The line width is scaled by LineScale, so a width of 1.5 at scale 2 gives a
                // 3-pixel pen.
                using (var brush = new SolidBrush(outline.FillColor.Value))
                using (var pen = new Pen(outline.LineColor.Value, (float)(outline.LineWidth * context.LineScale)))
                {
                    graphics.FillPolygon(brush, pixels);
                    // A shape with a line width of 0 or less is filled only.
                    if (outline.LineWidth > 0)
                    {
                        graphics.DrawPolygon(pen, pixels);
                    }
                }
            }
            foreach (Guide line in item.Node.Guides)
            {
                // Guides that are null or have fewer than two points are skipped, because
                // DrawLines needs at least two points.
                if (line == null || line.Points.Count < 2)
                {
                    continue;
                }
                using (var pen = new Pen(line.LineColor.Value, (float)(line.LineWidth * context.LineScale)))
                {
                    graphics.DrawLines(pen, ToPixels(item, line.Points, context));
                }
            }
        }

        /// <summary>
        /// Works in three passes. It measures and places every visible label in draw order, then
        /// picks the labels to keep by priority, then draws the kept ones in draw order.
        /// </summary>
        private static void DrawTexts(List<Placed> ordered, Graphics graphics, RenderContext context)
        {
            var texts = new List<Tuple<TextLabel, RectangleF, Font>>();
            foreach (Placed item in ordered)
            {
                // OfType keeps only TextLabel legends and skips nulls.
                foreach (TextLabel label in item.Node.Legends.OfType<TextLabel>())
                {
                    if (!label.Visible)
                    {
                        continue;
                    }
                    var style = (label.Bold ? FontStyle.Bold : FontStyle.Regular) | (label.Italic ? FontStyle.Italic : FontStyle.Regular);
                    // This list owns the font. It is disposed in the last loop whether or not the
                    // label is drawn.
                    var font = new Font(FontFamily.GenericSansSerif, (float)(label.FontSize * context.FontScale), style);
                    SizeF size = graphics.MeasureString(label.Text, font);
                    PointF at = ToPixels(item, new[] { label.Position }, context)[0];
                    // Turns the label's point into the top-left corner of its box. For a 40×12
                    // text at (100, 50), MiddleRight gives (60, 44), BottomCenter gives (80, 38),
                    // and every other alignment treats the point as bottom-left, giving (100, 38).
                    switch (label.Alignment)
                    {
                        case TextAlignment.MiddleRight:
                            at = new PointF(at.X - size.Width, at.Y - size.Height / 2);
                            break;
                        case TextAlignment.BottomCenter:
                            at = new PointF(at.X - size.Width / 2, at.Y - size.Height);
                            break;
                        default:
                            at = new PointF(at.X, at.Y - size.Height);
                            break;
                    }
                    texts.Add(Tuple.Create(label, new RectangleF(at, size), font));
                }
            }
            var bounds = new RectangleF(0, 0, context.Width, context.Height);
            var drawn = new List<RectangleF>();
            // The highest priority is tried first. A label is kept only if it lies wholly inside
            // the control and overlaps no label kept so far. Labels with equal priority keep draw
            // order, so the earlier one wins.
            foreach (var text in texts.OrderByDescending(t => t.Item1.Priority))
            {
                if (!bounds.Contains(text.Item2) || drawn.Any(r => r.IntersectsWith(text.Item2)))
                {
                    continue;
                }
                drawn.Add(text.Item2);
            }
            // Drawing goes in the original order, so the kept labels stack by Level and tree
            // order.
            foreach (var text in texts)
            {
                if (drawn.Contains(text.Item2))
                {
                    using (var brush = new SolidBrush(text.Item1.Color.Value))
                    {
                        graphics.DrawString(text.Item1.Text, text.Item3, brush, text.Item2.Location);
                    }
                }
                // Every font made in the first pass is released here, including those of labels
                // that were not drawn.
                text.Item3.Dispose();
            }
        }
    }
}

namespace S4.Drawing.TwoD.WinForms
{
    /// <summary>Makes the chart control (the view ControlFactory gives for IChartView).</summary>
    public class EqualizerFactory
    {
        /// <summary>
        /// Each call returns a new control.
        /// </summary>
        public IChartView CreateComponentGraph()
        {
            return new ChartView();
        }
    }

    /// <summary>
    /// Paints its node list through Renderer and routes mouse input to the band processors it
    /// hit-tests.
    /// </summary>
    public class ChartView : UserControl, IChartView
    {
        private readonly List<CanvasNode> nodes = new List<CanvasNode>();
        /// <summary>
        /// This list is replaced as a whole by UpdateInteractions or SetInteractionLayer. The list
        /// passed in is held, not copied.
        /// </summary>
        private IList<IFilterBand> items = new List<IFilterBand>();
        /// <summary>
        /// Set only between a left press on a processor with a Drag trigger and the next mouse up.
        /// While set, moves go straight to it and no hit test runs.
        /// </summary>
        private IBandProcessor dragged;
        /// <summary>
        /// The processor last found under the pointer. It gets OnLeft when the pointer moves to
        /// another processor or to none.
        /// </summary>
        private IBandProcessor hovered;

        public ChartView()
        {
            // Double buffering stops flicker. ResizeRedraw repaints the whole control on resize,
            // which matters because every position scales with the size.
            DoubleBuffered = true;
            ResizeRedraw = true;
            Dock = DockStyle.Fill;
            Viewport = new Viewport();
            Margins = new Margins(0, 0, 0, 0);
            BackgroundColor = new BRASATRA.Drawing.Themes.Interfaces.DrawingColor(SystemColors.Control);
        }

        public Viewport Viewport { get; }
        public Margins Margins { get; set; }
        public Margins EffectiveMargins => Margins;
        public DrawingColor BackgroundColor { get; set; }
        public double HorizontalScale => 1;
        public double VerticalScale => 1;
        public double ViewScale => 1;
        public double FontScale => 1;
        public double LineScale => 1;
        public bool Antialiasing => true;

        public void AddNodes(IList<CanvasNode> added)
        {
            // Nodes are appended without any duplicate check.
            nodes.AddRange(added);
            Invalidate();
        }

        public void RemoveNodes(IList<UniqueId> ids)
        {
            // Removes every top-level node whose PlotArea is in ids. Children leave with their
            // parent.
            nodes.RemoveAll(node => ids.Contains(node.PlotArea));
            Invalidate();
        }

        public void UpdateInteractions(IList<IFilterBand> interactions)
        {
            // Replacing the interactions does not repaint.
            items = interactions;
        }

        public void SetInteractionLayer(InteractionLayer layer)
        {
            items = layer.Items;
        }

        public object GetImage()
        {
            // The size is at least 1×1, because a Bitmap cannot be 0 pixels wide. The caller owns
            // the returned image.
            var image = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                Draw(graphics);
            }
            return image;
        }

        private RenderContext CreateContext()
        {
            // The same Math.Max guard keeps the size at 1 or more when the control is collapsed.
            return new RenderContext(Math.Max(1, Width), Math.Max(1, Height), HorizontalScale, VerticalScale,
                new Rect2(Viewport.Min, Viewport.Max), ViewScale, EffectiveMargins, FontScale, LineScale, Antialiasing,
                BackgroundColor, TextAlignment.BottomLeft);
        }

        private void Draw(Graphics graphics)
        {
            new RendererFactory().CreateRenderer().Render(nodes, graphics, CreateContext());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        /// <summary>The topmost processor whose shape holds the pixel and that takes this button.</summary>
        private IBandProcessor HitTest(PointF pixel, MouseButton button)
        {
            // The pixel is converted to chart units once. Bands are tried highest Order first and
            // processors in list order. The first match wins.
            RenderContext context = CreateContext();
            CurvePoint point = context.ToChart(pixel);
            foreach (IFilterBand item in Flatten(items).OrderByDescending(i => i.Order))
            {
                CurvePoint anchor = item.Context.Anchor.Position;
                PointF anchorPixel = context.ToPixel(anchor);
                foreach (IBandProcessor processor in item.Processors)
                {
                    // The offset is measured in the shape's own space. For a screen shape with its
                    // anchor at pixel (100, 75), a press at (105, 70) gives (5, 5) with y up.
                    CurvePoint offset = processor.Shape.Space == S4.Drawing.TwoD.GuiInterfaces.Anchor.Screen
                        ? new CurvePoint(pixel.X - anchorPixel.X, anchorPixel.Y - pixel.Y)
                        : point - anchor;
                    // A Drag trigger also accepts a left press. A hover test passes Drag, so it
                    // finds only processors that have a Drag trigger.
                    bool takes = processor.Triggers.Any(t => t.Button == button || (t.Button == MouseButton.Drag && button == MouseButton.Left));
                    if (takes && processor.Shape.Contains(offset))
                    {
                        return processor;
                    }
                }
            }
            return null;
        }

        private static IEnumerable<IFilterBand> Flatten(IEnumerable<IFilterBand> bands)
        {
            // A disabled band hides its children too.
            foreach (IFilterBand band in bands.Where(b => b.IsEnabled))
            {
                yield return band;
                foreach (IFilterBand child in Flatten(band.Children))
                {
                    yield return child;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Every button other than right, such as middle, counts as left.
            MouseButton button = e.Button == MouseButtons.Right ? MouseButton.Right : MouseButton.Left;
            IBandProcessor processor = HitTest(e.Location, button);
            if (processor == null)
            {
                return;
            }
            CurvePoint point = CreateContext().ToChart(e.Location);
            // The processor is notified of the press first, then marked dirty. A drag starts only
            // for a left press on a processor with a Drag trigger.
            processor.OnPressed(processor.Transform, point);
            processor.MarkDirty(processor.Transform, point);
            if (button == MouseButton.Left && processor.Triggers.Any(t => t.Button == MouseButton.Drag))
            {
                dragged = processor;
                dragged.OnDragStarted(dragged.Transform, point);
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CurvePoint point = CreateContext().ToChart(e.Location);
            // While dragging, hover state is left as it is.
            if (dragged != null)
            {
                dragged.ApplyDragPosition(dragged.Transform, point);
                Invalidate();
                return;
            }
            IBandProcessor processor = HitTest(e.Location, MouseButton.Drag);
            // OnLeft goes to the old processor before hovered switches. OnHovered then fires on
            // every move over the same processor.
            if (processor != hovered)
            {
                hovered?.OnLeft(hovered.Transform, point);
                hovered = processor;
            }
            hovered?.OnHovered(hovered.Transform, point);
            Cursor = hovered != null && hovered.Triggers.Any(t => t.Button == MouseButton.Drag) ? Cursors.SizeAll : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only a dragged processor gets OnReleased. A press that started no drag gets no
            // release call.
            if (dragged != null)
            {
                dragged.OnReleased(dragged.Transform, CreateContext().ToChart(e.Location));
                dragged = null;
                Invalidate();
            }
        }
    }
}
