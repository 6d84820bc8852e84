/*
 * Keeps a canvas node for one band handle in step with its band settings. When the settings raise
 * PropertyChanged, frequency and Q changes move the node horizontally to the band's upper or lower
 * edge on the log axis, and gain changes move it vertically. Selection and theme changes restyle
 * its shapes. Position lives in a BandContext whose replacement raises PathChanged, and the shape
 * list holds either the supplied curve alone or a black ring followed by that curve. The
 * constructor subscribes to the settings, so Detach must be called once the node is discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace App.Grid
{
  internal class BandNode : s4dtg.CanvasNode
  {
    private readonly List<s4dtg.CanvasNode> children = new List<s4dtg.CanvasNode>();
    private readonly s4gvg.BandSettings settings;
    private readonly LogAxisScale scale;
    private readonly CurveShape plot;
    private readonly IList<s4dtg.Handle> handles = new List<s4dtg.Handle>();
    /// <summary>
    /// Fixed once from circleType; decides whether frequency and Q changes place the node at the
    /// centre plus or minus the half width.
    /// </summary>
    private readonly bool isRightSide;
    private readonly List<s4dtg.ChannelLabel> markers = new List<s4dtg.ChannelLabel>();
    private readonly List<s4dtg.Connector> connectors = new List<s4dtg.Connector>();
    /// <summary>
    /// Holds either the supplied curve alone, or a ring at index 0 and the curve at index 1 while
    /// selected; ApplyThemeColor relies on the curve being last in both layouts.
    /// </summary>
    private readonly List<s4dtg.AxisMarker> shapes = new List<s4dtg.AxisMarker>();
    private readonly List<s4dtg.Annotation> annotations = new List<s4dtg.Annotation>();
    private readonly List<s4dtg.Guide> guides = new List<s4dtg.Guide>();
    private readonly IList<s4dtg.ChannelType> tooltips = new List<s4dtg.ChannelType>();
    private readonly s4dti.ColorPalette palette;
    private s4ge.BandContext path;
    private s4dr.Layout layout;
    private s4dtg.Anchor anchor = default(s4dtg.Anchor);
    private s4dtg.Anchor startAnchor = default(s4dtg.Anchor);
    private s4dtg.Anchor endAnchor = default(s4dtg.Anchor);
    private int order;
    private bool isSelected;
    private string themeColor;

    internal BandNode(
      s4gvg.BandSettings settings,
      LogAxisScale scale,
      s4dti.ColorPalette palette,
      string circleType,
      s4dtd.StyledCurve curve)
    {
      plot = new CurveShape();
      this.settings = settings;
      isSelected = this.settings.Selected;
      IsEnabled = true;
      path = new s4ge.BandContext();
      this.scale = scale;
      shapes.Add(curve);
      this.palette = palette;
      // Only the exact strings Right and Left are accepted; any other value, including a different
      // casing, throws before the node subscribes to the settings.
      switch (circleType)
      {
      case "Right":
        isRightSide = true;
        break;
      case "Left":
        isRightSide = false;
        break;
      default:
        throw new ArgumentException(
           string.Format(
              "circleType {0} is not valid",
              circleType));
      }

      // Applies the initial Selected value, so a node created selected already has its ring in the
      // shape list.
      UpdateSelectionRing();
      settings.PropertyChanged += OnSettingsChanged;
    }

    public ICollection<s4dtg.Annotation> Annotations => annotations;

    public event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>>
       ChildrenChanged
    {
      add => childrenChanged += value;
      remove => childrenChanged -= value;
    }

    public event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>>
       ParentsChanged
    {
      add => parentsChanged += value;
      remove => parentsChanged -= value;
    }

    public event Action<s4dtg.CanvasNode> ShapesChanged
    {
      add => shapesChanged += value;
      remove => shapesChanged -= value;
    }

    public event Action<s4dtg.CanvasNode> PathChanged
    {
      add => pathChanged += value;
      remove => pathChanged -= value;
    }

    public event Action<s4dtg.CanvasNode> Activated
    {
      add => activated += value;
      remove => activated -= value;
    }

    public event Action<s4dtg.CanvasNode> IndexChanged
    {
      add => indexChanged += value;
      remove => indexChanged -= value;
    }

    public event Action<s4dtg.CanvasNode> Removed
    {
      add => removed += value;
      remove => removed -= value;
    }

    public ICollection<s4dtg.CanvasNode> Children => children;

    public s4dtg.Anchor Anchor
    {
      get => anchor;
      set => anchor = value;
    }

    public s4dr.Layout Layout => layout;
    public CurveShape PlotArea => plot;

    public int Level
    {
      get => order;
      set
      {
        // Assigning the current level does nothing, so IndexChanged fires only when the value
        // really changes.
        if (order == value)
        {
        }
        else
        {
          order = value;
          indexChanged?.Invoke(this);
        }
      }
    }

    public s4ge.BandContext Placement
    {
      get => path;
      set
      {
        // Takes the caller's context as given, unlike MoveTo, which builds a new one from the
        // current HostAdapter.
        path = value;
        RaisePathChanged(this, new EventArgs());
      }
    }

    public ICollection<s4dtg.ChannelType> Legends => tooltips;

    public ICollection<s4dtg.Guide> Guides => guides;

    public ICollection<s4dtg.ChannelLabel> Markers => markers;

    public ICollection<s4dtg.Connector> Connectors => connectors;

    public ICollection<s4dtg.AxisMarker> Shapes => shapes;

    public s4dtg.Anchor StartAnchor
    {
      get => startAnchor;
      set => startAnchor = value;
    }

    public s4dtg.Anchor EndAnchor
    {
      get => endAnchor;
      set => endAnchor = value;
    }

    public ICollection<s4dtg.Handle> Handles => handles;

    public s4dtg.Anchor Handle { get; set; }

    public bool IsVisible { get; set; }

    public s4dtg.Anchor Tail { get; set; }

    public bool IsEnabled { get; set; }

    public s4dtg.NodeKind Kind => s4dtg.NodeKind.Shape;
    public bool IsLocked => false;

    private event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>>
       childrenChanged;

    private event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>>
       parentsChanged;

    private event Action<s4dtg.CanvasNode> pathChanged;

    private event Action<s4dtg.CanvasNode> activated;

    private event Action<s4dtg.CanvasNode> indexChanged;

    private event Action<s4dtg.CanvasNode> updated;

    private event Action<s4dtg.CanvasNode> shapesChanged;

    private event Action<s4dtg.CanvasNode> removed;

    public event Action<s4dtg.CanvasNode> Updated
    {
      add => updated += value;
      remove => updated -= value;
    }

    /// <summary>
    /// Removes the handler added in the constructor; without this the settings object keeps a
    /// reference to the node and keeps moving it on every change.
    /// </summary>
    internal void Detach() => settings.PropertyChanged -= OnSettingsChanged;

    private void OnSettingsChanged(
      object sender,
      PropertyChangedEventArgs e)
    {
      // All three positions are computed on every change, even for Selected or ThemeColor, and the
      // lambdas below capture them. Example: if HzToPosition gives 100 and ToReciprocal gives 8,
      // upper is 108 and lower is 92.
      var center =
         scale.HzToPosition(settings.Frequency);
      var halfWidth = LogAxisScale.ToReciprocal(settings.QFactor);
      var gain =
         scale.DbToPosition(settings.Gain);
      var upper = center + halfWidth;
      var lower = center - halfWidth;
      var handlers =
         new Dictionary<string, Action>
         {
            {
               "Frequency",
               new Action(() => UpdateFrequency(upper, lower))
            },
            {
               "Gain",
               new Action(() => UpdateGain(gain))
            },
            {
               "QFactor",
               new Action(() => UpdateFrequency(upper, lower))
            },
            {"Selected", ApplySelection},
            {"ThemeColor", ApplyThemeColor}
         };
      // Property names with no entry, including a null or empty name, are ignored.
      if (!handlers.ContainsKey(e.PropertyName))
      {
      }
      else
      {
        handlers[e.PropertyName]();
      }
    }

    private void ApplyThemeColor()
    {
      // Line and fill of the curve get the same palette colour, and the name is kept in
      // themeColor.
      themeColor = settings.ThemeColor;
      (shapes.Last() as
         s4dtd.StyledCurve).LineColor =
         palette.GetColor(themeColor);
      (shapes.Last() as
         s4dtd.StyledCurve).FillColor =
         palette.GetColor(themeColor);
    }

    private void ApplySelection()
    {
      isSelected = settings.Selected;
      UpdateSelectionRing();
    }

    private void UpdateFrequency(
      double upper,
      double lower)
    {
      // Right-side nodes go to the upper edge and left-side nodes to the lower one; the current Y
      // is kept so a frequency or Q change leaves the gain position alone.
      var x = isRightSide ? upper : lower;
      var y =
         Placement.Anchor.Position.Y;
      MoveTo(x, y);
    }

    /// <summary>
    /// Keeps the current X, so only the vertical position follows the gain.
    /// </summary>
    private void UpdateGain(double gain) =>
       MoveTo(
          Placement.Anchor.Position.X,
          gain);

    private void MoveTo(
      double x,
      double y)
    {
      // Reads HostAdapter from the current context before replacing it, and writes the field
      // directly, so PathChanged is raised only once, by the call below.
      path =
         new s4ge.BandContext(
            Placement.HostAdapter,
            new s4ge.Anchor(
               new CurvePoint(x, y)));
      RaisePathChanged(this, new EventArgs());
    }

    private void RaisePathChanged(
      object sender,
      EventArgs e) =>
       pathChanged?.Invoke(this);

    /// <summary>
    /// Returns 20 points, one every 18 degrees from 0 to 342, on a circle centred at the origin
    /// whose radius is the first input point's X plus 2. Example: a first point with X 5 gives
    /// radius 7, and the point at 90 degrees is about (0, 7). The start point is not repeated at
    /// the end.
    /// </summary>
    internal static CurvePoints BuildCircle(
      CurvePoints points)
    {
      const double margin = 2;
      IList<CurvePoint> circle =
         new List<CurvePoint>();
      var radius =
         points[0].X + margin;
      const int step = 18;
      for (var angle = 0;
           angle < 360;
           angle += step)
      {
        var x =
           Math.Cos(
               ((s4un.IAngleConverter)new s4un.AngleConverter()).DegreesToRadians(angle))
           *
           radius;
        var y =
           Math.Sin(
               ((s4un.IAngleConverter)new s4un.AngleConverter()).DegreesToRadians(angle))
           *
           radius;
        circle.Add(
           new CurvePoint(x, y));
      }

      return new CurvePoints(circle);
    }

    private void UpdateSelectionRing()
    {
      // Takes element 0 as the curve, then rebuilds the list so the new ring sits at index 0 and a
      // clone of the curve at index 1.
      if (isSelected)
      {
        var black =
           palette.GetColor("Black");
        var original =
           shapes.ElementAt(0)
               .Clone();
        shapes.Clear();
        s4dtg.AxisMarker ring =
           new s4dtd.StyledCurve(
              BuildCircle(original.Points),
              black,
              black);
        shapes.Add(ring);
        shapes.Add(original);
      }
      else
      {
        // With fewer than two shapes there is no ring to drop, so the list is left as is and
        // ShapesChanged is not raised.
        if (shapes.Count < 2)
        {
          return;
        }

        // Keeps only a clone of the curve at index 1, which drops the ring.
        var original =
           shapes.ElementAt(1)
               .Clone();
        shapes.Clear();
        shapes.Add(original);
      }

      // Both branches that rebuild the list notify listeners here.
      shapesChanged?.Invoke(this);
    }
  }
}
