// The 2D scene graph the chart's nodes and handlers plug into (S4.Drawing.TwoD.GuiInterfaces = s4dtg,
// S4.Drawing = s4dtd, BRASATRA.Geometry = s4ge), written from its callers in this part. A node holds
// shapes in four kinds (filled outlines, filled polygons, polylines, texts) and child nodes; its
// Placement puts them on the chart. Nodes whose Anchor is Screen, and wire nodes, give their shapes in
// pixels around their placement; all others in chart positions (0..1 on both axes).
using System;
using System.Collections.Generic;
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.Geometry;

namespace S4.Drawing.TwoD.GuiInterfaces
{
    public enum Anchor { None, Center, Position, Screen, Data, Top, Fixed }

    public enum NodeKind { Shape, Curve, Wire, Series, Group, Element }

    public enum AnchorKind { None, Center }

    public enum Arrangement { None, Linear }

    /// <summary>A node of the scene: the renderer draws its shapes, then its children, by Level.</summary>
    public interface CanvasNode
    {
        ICollection<CanvasNode> Children { get; }
        BandContext Placement { get; }
        UniqueId PlotArea { get; }
        int Level { get; }
        bool IsEnabled { get; }
        Anchor Anchor { get; }
        NodeKind Kind { get; }
        ICollection<AxisMarker> Shapes { get; }
        ICollection<Connector> Connectors { get; }
        ICollection<Guide> Guides { get; }
        ICollection<ChannelType> Legends { get; }
    }

    /// <summary>A closed outline, filled and stroked.</summary>
    public abstract class AxisMarker
    {
        public CurvePoints Points { get; set; }
        public Color LineColor { get; set; }
        public Color FillColor { get; set; }
        public double LineWidth { get; set; }
        public abstract AxisMarker Clone();
    }

    /// <summary>A filled polygon without outline.</summary>
    public abstract class Connector
    {
        public CurvePoints Points { get; protected set; }
        public Color FillColor { get; protected set; }
    }

    /// <summary>An open polyline.</summary>
    public abstract class Guide
    {
        public IList<CurvePoint> Points { get; protected set; }
        public Color LineColor { get; protected set; }
        public double LineWidth { get; protected set; }
    }

    /// <summary>A text.</summary>
    public abstract class ChannelType
    {
    }

    /// <summary>Shape kinds the chart does not fill.</summary>
    public abstract class Handle
    {
    }

    public abstract class ChannelLabel
    {
    }

    public abstract class Annotation
    {
    }

    public class Margins
    {
        public Margins(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }

    /// <summary>The visible part of the world: set from the chart's aspect.</summary>
    public class Viewport
    {
        public CurvePoint Min { get; private set; }
        public CurvePoint Max { get; private set; }

        public void SetBounds(CurvePoint min, CurvePoint max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>The chart control: it draws the nodes added to it and hands mouse input to its interaction layer.</summary>
    public interface IChartView
    {
        Viewport Viewport { get; }
        Margins Margins { get; set; }
        Margins EffectiveMargins { get; }
        Color BackgroundColor { get; set; }
        double HorizontalScale { get; }
        double VerticalScale { get; }
        double ViewScale { get; }
        double FontScale { get; }
        double LineScale { get; }
        bool Antialiasing { get; }
        void AddNodes(IList<CanvasNode> nodes);
        void RemoveNodes(IList<UniqueId> ids);
        void UpdateInteractions(IList<S4.Drawing.IFilterBand> items);
        void SetInteractionLayer(InteractionLayer layer);
        object GetImage();
    }

    /// <summary>The interactive items of a chart, hit-tested in the order of their Order (highest first).</summary>
    public class InteractionLayer
    {
        private readonly List<S4.Drawing.IFilterBand> items = new List<S4.Drawing.IFilterBand>();

        public IList<S4.Drawing.IFilterBand> Items => items;

        public void AddItems(IList<S4.Drawing.IFilterBand> added)
        {
            items.AddRange(added);
        }

        public void RemoveItems(IList<UniqueId> ids)
        {
            items.RemoveAll(item => ids.Contains(item.Hub));
        }
    }
}

namespace S4.Drawing
{
    using S4.Drawing.TwoD.GuiInterfaces;

    /// <summary>Other layouts of a node: the chart sets none.</summary>
    public class Layout
    {
    }

    public enum TextAlignment { BottomLeft, MiddleRight, BottomCenter }

    public enum TextStyle { Regular }

    public class StyledCurve : AxisMarker
    {
        public StyledCurve(CurvePoints points, Color lineColor, Color fillColor)
            : this(points, lineColor, fillColor, 1.0, AnchorKind.None, Arrangement.None)
        {
        }

        public StyledCurve(CurvePoints points, Color lineColor, Color fillColor, double lineWidth, AnchorKind anchorKind, Arrangement arrangement)
        {
            Points = points;
            LineColor = lineColor;
            FillColor = fillColor;
            LineWidth = lineWidth;
            AnchorKind = anchorKind;
            Arrangement = arrangement;
        }

        public AnchorKind AnchorKind { get; }
        public Arrangement Arrangement { get; }

        public override AxisMarker Clone()
        {
            return new StyledCurve(Points, LineColor, FillColor, LineWidth, AnchorKind, Arrangement);
        }
    }

    public class FilledPolygon : Connector
    {
        public FilledPolygon(Color fillColor, CurvePoints points)
        {
            FillColor = fillColor;
            Points = points;
        }
    }

    public class InterpolatedCurve : Guide
    {
        public InterpolatedCurve(IList<CurvePoint> points, Color lineColor)
            : this(points, lineColor, 1, AnchorKind.None, Arrangement.None)
        {
        }

        public InterpolatedCurve(IList<CurvePoint> points, Color lineColor, double lineWidth, AnchorKind anchorKind, Arrangement arrangement)
        {
            Points = points;
            LineColor = lineColor;
            LineWidth = lineWidth;
            AnchorKind = anchorKind;
            Arrangement = arrangement;
        }

        public AnchorKind AnchorKind { get; }
        public Arrangement Arrangement { get; }
    }

    /// <summary>
    /// A text at a point; the alignment names the point of the text's box that sits there. Where texts
    /// overlap, or a text leaves the chart, the one of higher Priority is drawn.
    /// </summary>
    public class TextLabel : ChannelType
    {
        public TextLabel(string text, CurvePoint position, Color color, int fontSize, TextAlignment alignment, bool visible,
            TextStyle style, bool bold, bool italic, int priority)
        {
            Text = text;
            Position = position;
            Color = color;
            FontSize = fontSize;
            Alignment = alignment;
            Visible = visible;
            Style = style;
            Bold = bold;
            Italic = italic;
            Priority = priority;
        }

        public string Text { get; }
        public CurvePoint Position { get; }
        public Color Color { get; }
        public int FontSize { get; }
        public TextAlignment Alignment { get; }
        public bool Visible { get; }
        public TextStyle Style { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int Priority { get; set; }
    }

    /// <summary>An interactive item: its processors take the mouse input that hits their shapes around Context.</summary>
    public interface IFilterBand
    {
        ICollection<IFilterBand> Children { get; }
        BandContext Context { get; }
        ICollection<IBandProcessor> Processors { get; }
        UniqueId Hub { get; }
        int Order { get; }
        bool IsEnabled { get; }
    }

    /// <summary>
    /// Mouse input on an item: OnDragStarted when the mouse enters it, MarkDirty on a press, ApplyDragPosition
    /// while it is dragged (points in chart positions).
    /// </summary>
    public interface IBandProcessor
    {
        ICollection<InputTrigger> Triggers { get; }
        UniqueId Transform { get; }
        IRegionShape Shape { get; }
        void OnUpdate(UniqueId transform);
        void OnPressed(UniqueId transform, CurvePoint point);
        void OnReleased(UniqueId transform, CurvePoint point);
        void OnCancelled(UniqueId transform, CurvePoint point);
        void OnHovered(UniqueId transform, CurvePoint point);
        void OnLeft(UniqueId transform, CurvePoint point);
        void OnDragStarted(UniqueId transform, CurvePoint point);
        void MarkDirty(UniqueId transform, CurvePoint point);
        void ApplyDragPosition(UniqueId transform, CurvePoint point);
    }

    public enum MouseButton { Left, Right, Drag }

    public class InputTrigger
    {
        public InputTrigger(string name, MouseButton button)
        {
            Name = name;
            Button = button;
        }

        public string Name { get; }
        public MouseButton Button { get; }
    }

    public interface IRegionShape
    {
        /// <summary>The space of the region: Screen for pixels around the item, else chart positions.</summary>
        Anchor Space { get; }
        bool Contains(CurvePoint offset);
    }

    /// <summary>A rectangle around the item's context point.</summary>
    public class DragRegion : IRegionShape
    {
        public DragRegion(Rect2 bounds, Anchor space, double depth, Anchor alignment)
        {
            Bounds = bounds;
            Space = space;
            Depth = depth;
            Alignment = alignment;
        }

        public Rect2 Bounds { get; }
        public Anchor Space { get; }
        public double Depth { get; }
        public Anchor Alignment { get; }

        public bool Contains(CurvePoint offset)
        {
            return offset.X >= Bounds.LowerLeft.X && offset.X <= Bounds.UpperRight.X
                && offset.Y >= Bounds.LowerLeft.Y && offset.Y <= Bounds.UpperRight.Y;
        }
    }
}

namespace BRASATRA.Geometry
{
    /// <summary>A point of the chart that a node or item sits at; handles move it.</summary>
    public class Anchor
    {
        public Anchor(CurvePoint position)
        {
            Position = position;
        }

        public CurvePoint Position { get; set; }
    }

    /// <summary>Maps input points into the chart's positions; the chart's input already is in them.</summary>
    public class DefaultHostAdapter
    {
        public virtual CurvePoint ToLocal(CurvePoint point)
        {
            return point;
        }
    }

    /// <summary>Where a node or item sits: its anchor point, and the adapter its input goes through.</summary>
    public class BandContext
    {
        public BandContext() : this(new DefaultHostAdapter(), new Anchor(new CurvePoint(0, 0)))
        {
        }

        public BandContext(DefaultHostAdapter hostAdapter, Anchor anchor)
        {
            HostAdapter = hostAdapter;
            Anchor = anchor;
        }

        public DefaultHostAdapter HostAdapter { get; }
        public Anchor Anchor { get; }

        public CurvePoint ToLocal(CurvePoint point)
        {
            return HostAdapter.ToLocal(point);
        }
    }

    /// <summary>Routing of a node's channels: the chart sets none.</summary>
    public class ChannelRouter
    {
    }
}

namespace BRASATRA.Drawing.Themes.Interfaces
{
    public class Color
    {
        protected Color(System.Drawing.Color value)
        {
            Value = value;
        }

        public System.Drawing.Color Value { get; }
    }

    public class DrawingColor : Color
    {
        public DrawingColor(System.Drawing.Color value) : base(value)
        {
        }
    }

    /// <summary>
    /// The colours of the chart and the editors by key: the chart's own keys, and the names of colours
    /// (the bands' theme colours). Theme colours of band curves are drawn see-through.
    /// </summary>
    public class ColorPalette
    {
        private readonly Dictionary<string, System.Drawing.Color> colors = new Dictionary<string, System.Drawing.Color>
        {
            { "VirtualEQ_ChartBackroundColor", System.Drawing.Color.White },
            { "VirtualEQ_ChartGridColor", System.Drawing.Color.Gainsboro },
            { "VirtualEQ_ChartAxisTextColor", System.Drawing.Color.DimGray },
            { "VirtualEQ_ChartBorderColor", System.Drawing.Color.Gray },
        };

        public void SetColor(string key, System.Drawing.Color color)
        {
            colors[key] = color;
        }

        public Color GetColor(string key)
        {
            System.Drawing.Color color;
            if (!colors.TryGetValue(key, out color))
            {
                color = System.Drawing.Color.FromName(key);
                if (!color.IsKnownColor)
                {
                    throw new KeyNotFoundException(string.Format("Color {0} not found", key));
                }
            }
            return new DrawingColor(color);
        }

        public Color GetThemeColor(string key)
        {
            return new DrawingColor(System.Drawing.Color.FromArgb(96, GetColor(key).Value));
        }
    }
}
