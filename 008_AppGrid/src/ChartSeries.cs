/*
 * Draws one filter band as a chart node whose position and outline follow a BandSettings object.
 * The constructor subscribes to the settings' PropertyChanged, and OnSettingsPropertyChanged sends
 * each known property name to a handler. Frequency and gain changes go through MoveTo, which
 * rebuilds the placement and raises PlacementChanged. Selection changes rebuild the layer list and
 * raise LayersChanged. Theme color changes recolor the outline layer. Detach must be called to
 * drop the subscription to the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Grid
{
  internal class ChartSeries : CanvasNode
  {
    /// <summary>
    /// Source of frequency, gain, selection and theme color; the constructor subscribes to it and
    /// Detach unsubscribes.
    /// </summary>
    private readonly BandSettings settings;
    private readonly LogAxisScale scale;
    private readonly CurveShape plotArea;
    private readonly ColorPalette palette;
    private BandContext placement;
    private int level;
    private bool isSelected;
    private string themeColor;
    private readonly List<CanvasNode> children = new List<CanvasNode>();
    private readonly IList<Handle> markers = new List<Handle>();
    private readonly List<ChannelLabel> labels = new List<ChannelLabel>();
    private readonly List<Connector> ticks = new List<Connector>();
    /// <summary>
    /// Holds just the outline when unselected, or a black highlight at index 0 and the outline at
    /// index 1 when selected; UpdateSelectionOutline depends on this layout.
    /// </summary>
    private readonly List<AxisMarker> layers = new List<AxisMarker>();
    private readonly List<Annotation> annotations = new List<Annotation>();
    private readonly List<Guide> guides = new List<Guide>();
    private readonly IList<ChannelType> legends = new List<ChannelType>();
    private s4dtg.Anchor anchor = s4dtg.Anchor.Data;
    private s4dtg.Anchor fillSpace = s4dtg.Anchor.Data;
    private s4dtg.Anchor strokeSpace = s4dtg.Anchor.Data;

    private event Action<CanvasNode, ICollection<CanvasNode>> childrenChanged;

    private event Action<CanvasNode, ICollection<CanvasNode>> childrenRemoved;

    private event Action<CanvasNode> refreshed;

    private event Action<CanvasNode> levelChanged;

    private event Action<CanvasNode> updated;

    private event Action<CanvasNode> layersChanged;

    private event Action<CanvasNode> placementChanged;

    private event Action<CanvasNode> invalidated;

    public BandContext Placement
    {
      get => this.placement;
      set
      {
        // No equality check: every assignment notifies PlacementChanged subscribers through
        // OnPlacementChanged, even when the value is unchanged.
        this.placement = value;
        EventHandler eventHandler = new EventHandler(this.OnPlacementChanged);
        if (eventHandler == null)
          return;
        eventHandler((object) this, new EventArgs());
      }
    }

    public ICollection<CanvasNode> Children => this.children;

    public ICollection<Annotation> Annotations => this.annotations;

    public s4dtg.Anchor Anchor
    {
      get => this.anchor;
      set => this.anchor = value;
    }

    public Layout Tooltip { get; set; }

    public CurveShape PlotArea => this.plotArea;

    public int Level
    {
      get => this.level;
      set
      {
        // Unlike Placement, LevelChanged fires only when the value really differs.
        if (this.level == value)
          return;
        this.level = value;
        Action<CanvasNode> levelChanged = this.levelChanged;
        if (levelChanged == null)
          return;
        levelChanged((CanvasNode) this);
      }
    }

    public ICollection<ChannelType> Legends => this.legends;

    public ICollection<Guide> Guides => this.guides;

    public ICollection<ChannelLabel> Labels => this.labels;

    public ICollection<Connector> Connectors => this.ticks;

    public ICollection<AxisMarker> Shapes => this.layers;

    public s4dtg.Anchor FillSpace
    {
      get => this.fillSpace;
      set => this.fillSpace = value;
    }

    public s4dtg.Anchor StrokeSpace
    {
      get => this.strokeSpace;
      set => this.strokeSpace = value;
    }

    public ICollection<Handle> Markers => this.markers;

    public s4dtg.Anchor Coordinates { get; set; }

    public bool IsVisible { get; set; }

    public s4dtg.Anchor Units { get; set; }

    public bool IsEnabled { get; set; }

    public NodeKind Kind => NodeKind.Series;

    public bool IsReadOnly => false;

    public event Action<CanvasNode, ICollection<CanvasNode>> ChildrenChanged
    {
      add => this.childrenChanged += value;
      remove => this.childrenChanged -= value;
    }

    public event Action<CanvasNode, ICollection<CanvasNode>> ChildrenRemoved
    {
      add => this.childrenRemoved += value;
      remove => this.childrenRemoved -= value;
    }

    public event Action<CanvasNode> LayersChanged
    {
      add => this.layersChanged += value;
      remove => this.layersChanged -= value;
    }

    public event Action<CanvasNode> PlacementChanged
    {
      add => this.placementChanged += value;
      remove => this.placementChanged -= value;
    }

    public event Action<CanvasNode> Refreshed
    {
      add => this.refreshed += value;
      remove => this.refreshed -= value;
    }

    public event Action<CanvasNode> LevelChanged
    {
      add => this.levelChanged += value;
      remove => this.levelChanged -= value;
    }

    public event Action<CanvasNode> Invalidated
    {
      add => this.invalidated += value;
      remove => this.invalidated -= value;
    }

    public event Action<CanvasNode> Updated
    {
      add => this.updated += value;
      remove => this.updated -= value;
    }

    internal ChartSeries(BandSettings settings, LogAxisScale scale, ColorPalette palette, StyledCurve outline)
    {
      // The initial selection state is copied before the outline is added, so
      // UpdateSelectionOutline can add the highlight at once for a band that starts selected.
      this.settings = settings;
      this.isSelected = this.settings.Selected;
      this.plotArea = new CurveShape();
      this.IsEnabled = true;
      this.placement = new BandContext();
      this.scale = scale;
      // UpdateSelectionOutline reads the outline from index 0, so it must be the first layer here.
      this.layers.Add(outline);
      this.palette = palette;
      this.UpdateSelectionOutline();
      // Subscribing last means settings changes are handled only once the node is fully built.
      settings.PropertyChanged += new PropertyChangedEventHandler(this.OnSettingsPropertyChanged);
    }

    internal void Detach()
    {
      // Removal works with a new delegate instance because delegates compare equal by target and
      // method.
      this.settings.PropertyChanged -= new PropertyChangedEventHandler(this.OnSettingsPropertyChanged);
    }

    private double GetGainPosition(BandSettings bandSettings)
    {
      return this.scale.DbToPosition(bandSettings.Gain);
    }

    private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Names missing from this table are ignored; for example a "QFactor" change causes no update
      // here.
      Dictionary<string, System.Action> dictionary = new Dictionary<string, System.Action>()
      {
        {
          "Frequency",
          new System.Action(this.OnFrequencyChanged)
        },
        {
          "Gain",
          new System.Action(this.OnGainChanged)
        },
        {
          "Selected",
          new System.Action(this.OnSelectedChanged)
        },
        {
          "ThemeColor",
          new System.Action(this.OnThemeColorChanged)
        }
      };
      if (!dictionary.ContainsKey(e.PropertyName))
        return;
      dictionary[e.PropertyName]();
    }

    private void OnSelectedChanged()
    {
      this.isSelected = this.settings.Selected;
      this.UpdateSelectionOutline();
    }

    private void OnFrequencyChanged()
    {
      // Only X is recomputed from the frequency; Y is kept from the current anchor, so the node
      // moves horizontally.
      double x = this.scale.HzToPosition(this.settings.Frequency);
      double y = this.Placement.Anchor.Position.Y;
      this.MoveTo(x, y);
    }

    private void OnGainChanged()
    {
      // The reverse of OnFrequencyChanged: X is kept and only Y follows the gain.
      double x = this.Placement.Anchor.Position.X;
      double y = this.GetGainPosition(this.settings);
      this.MoveTo(x, y);
    }

    private void MoveTo(double x, double y)
    {
      // Writes the field rather than the property, then raises the same notification explicitly;
      // the existing HostAdapter is carried over.
      this.placement = new BandContext(this.Placement.HostAdapter, new s4ge.Anchor(new CurvePoint(x, y)));
      this.OnPlacementChanged((object) this, new EventArgs());
    }

    private void OnThemeColorChanged()
    {
      // The last layer is the outline in both the selected and unselected layouts, so the black
      // highlight keeps its color.
      this.themeColor = this.settings.ThemeColor;
      (this.layers.Last<AxisMarker>() as StyledCurve).LineColor = this.palette.GetColor(this.themeColor);
      (this.layers.Last<AxisMarker>() as StyledCurve).FillColor = this.palette.GetColor(this.themeColor);
    }

    private void OnPlacementChanged(object sender, EventArgs e)
    {
      Action<CanvasNode> placementChanged = this.placementChanged;
      if (placementChanged == null)
        return;
      placementChanged((CanvasNode) this);
    }

    /// <summary>
    /// Swaps between the one-layer and two-layer layouts described at the layers field.
    /// </summary>
    private void UpdateSelectionOutline()
    {
      if (this.isSelected)
      {
        Color black = this.palette.GetColor("Black");
        // Cloned before Clear so the outline survives the reset of the list.
        AxisMarker outline = this.layers.ElementAt<AxisMarker>(0).Clone();
        this.layers.Clear();
        // Added before the outline so the highlight comes first in the list, with the outline
        // after it.
        AxisMarker highlight = new StyledCurve(ChartSeries.InflateRectangle(outline.Points), black, black);
        this.layers.Add(highlight);
        this.layers.Add(outline);
      }
      else
      {
        // With fewer than two layers there is no highlight to remove; LayersChanged is not raised
        // in that case.
        if (this.layers.Count < 2)
          return;
        AxisMarker outline = this.layers.ElementAt<AxisMarker>(1).Clone();
        this.layers.Clear();
        this.layers.Add(outline);
      }
      Action<CanvasNode> layersChanged = this.layersChanged;
      if (layersChanged == null)
        return;
      layersChanged((CanvasNode) this);
    }

    /// <summary>
    /// Expects four corners ordered top-left, top-right, bottom-right, bottom-left with Y growing
    /// upward, and pushes each outward by 2. For example (-5,5),(5,5),(5,-5),(-5,-5) becomes
    /// (-7,7),(7,7),(7,-7),(-7,-7).
    /// </summary>
    internal static CurvePoints InflateRectangle(CurvePoints rectangle)
    {
      double margin = 2.0;
      List<CurvePoint> corners = new List<CurvePoint>();
      CurvePoint corner = rectangle[0];
      corners.Add(new CurvePoint(corner.X - margin, corner.Y + margin));
      corner = rectangle[1];
      corners.Add(new CurvePoint(corner.X + margin, corner.Y + margin));
      corner = rectangle[2];
      corners.Add(new CurvePoint(corner.X + margin, corner.Y - margin));
      corner = rectangle[3];
      corners.Add(new CurvePoint(corner.X - margin, corner.Y - margin));
      return new CurvePoints((IList<CurvePoint>) corners);
    }
  }
}
