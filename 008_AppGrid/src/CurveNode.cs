using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Grid
{
  /// <summary>
  /// Maps the band settings to a curve node and keeps the curve in sync
  /// with the properties of the band.
  /// </summary>
  internal class CurveNode : CanvasNode
  {
    private const int MAX_FILTERS = 0;

    /// <summary>
    /// The child nodes.
    /// </summary>
    private readonly List<CanvasNode> _nodes;

    /// <summary>
    /// The band to be mapped
    /// </summary>
    private readonly IHostBand filter;

    /// <summary>
    /// The scale used for converting band properties into drawing space.
    /// </summary>
    private readonly LogAxisScale _xyMapper;

    private readonly CurveShape _shape;

    private readonly IList<Handle> _annotations;

    private readonly List<ChannelLabel> _markers;

    private readonly List<Connector> _lines;

    private readonly List<AxisMarker> _series;

    private readonly List<Annotation> _overlays;

    private readonly List<Guide> _labels;

    private readonly BandContext _layout;

    private readonly IList<ChannelType> _groups;

    /// <summary>
    /// The palette that provides the curve colors.
    /// </summary>
    private readonly ColorPalette _palette;

    private bool _isEnabled;
    private Layout _viewport;
    private int _position;

    /// <summary>
    /// List of all points relevant to typical EQ displays:
    /// </summary>
    private List<double> _points;

    private ChannelRouter _router;
    private Anchor _lower;
    private Anchor _upper;
    private Anchor _center;

    private event Action<CanvasNode, ICollection<CanvasNode>> _childAdded;
    private event Action<CanvasNode, ICollection<CanvasNode>> _childRemoved;
    private event Action<CanvasNode> _attached;
    private event Action<CanvasNode> _detached;
    private event Action<CanvasNode> _positionChanged;
    private event Action<CanvasNode> _changed;
    private event Action<CanvasNode> _refreshed;
    private event Action<CanvasNode> _enabledChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="CurveNode" /> class.
    /// </summary>
    /// <param name="filter">The <see cref="IHostBand" />.</param>
    /// <param name="xyMapper">The <see cref="LogAxisScale" />.</param>
    /// <param name="palette">The <see cref="ColorPalette" />.</param>
    internal CurveNode(IHostBand filter, LogAxisScale xyMapper, ColorPalette palette)
    {
      _nodes = new List<CanvasNode>();
      _annotations = new List<Handle>();
      _markers = new List<ChannelLabel>();
      _lines = new List<Connector>();
      _series = new List<AxisMarker>();
      _overlays = new List<Annotation>();
      _labels = new List<Guide>();
      _groups = new List<ChannelType>();
      _lower = Anchor.None;
      _upper = Anchor.None;
      _center = Anchor.None;
      _shape = new CurveShape();
      _layout = new BandContext();
      this._xyMapper = xyMapper;
      this._palette = palette;
      IsEnabled = true;
      this.filter = filter;

      // Attach the events
      this.filter.PropertyChanged += FilterOnPropertyChanged;

      Upper = Anchor.Top;
      Scale = 1d;
      ZOrder = 2;

      this.InitFreqPoints();

      Color themeColor = palette.GetThemeColor(filter.ThemeColor);

      StyledCurve curve = new StyledCurve(CreateFlatPoints(), themeColor, themeColor);

      Shapes.Add(curve);

      UpdateCurve(this.filter);
    }

    public ICollection<Annotation> Overlays
    {
      get { return _overlays; }
    }

    public Anchor Lower
    {
      get { return _lower; }
      set { _lower = value; }
    }

    /// <summary>
    /// The Scale passed to the transfer function of the band.
    /// </summary>
    public double Scale { get; set; }

    public Color HighlightColor { get; set; }

    public ChannelRouter Router
    {
      get { return _router; }
      set
      {
        if (!ReferenceEquals(_router, value))
        {
          _router = value;
        }
      }
    }

    public int ZOrder { get; set; }

    /// <summary>
    /// The mapped band.
    /// </summary>
    public BandSettings Band
    {
      get { return filter; }
    }

    #region Events

    public event Action<CanvasNode, ICollection<CanvasNode>> ChildAdded
    {
      add { _childAdded += value; }
      remove { _childAdded -= value; }
    }

    public event Action<CanvasNode, ICollection<CanvasNode>> ChildRemoved
    {
      add { _childRemoved += value; }
      remove { _childRemoved -= value; }
    }

    public event Action<CanvasNode> Refreshed
    {
      add { _refreshed += value; }
      remove { _refreshed -= value; }
    }

    public event Action<CanvasNode> Attached
    {
      add { _attached += value; }
      remove { _attached -= value; }
    }

    public event Action<CanvasNode> Detached
    {
      add { _detached += value; }
      remove { _detached -= value; }
    }

    public event Action<CanvasNode> PositionChanged
    {
      add { _positionChanged += value; }
      remove { _positionChanged -= value; }
    }

    public event Action<CanvasNode> EnabledChanged
    {
      add { _enabledChanged += value; }
      remove { _enabledChanged -= value; }
    }

    public event Action<CanvasNode> Changed
    {
      add { _changed += value; }
      remove { _changed -= value; }
    }

    #endregion

    public ICollection<CanvasNode> Children
    {
      get { return _nodes; }
    }

    public BandContext Placement
    {
      get { return _layout; }
    }

    public Layout Viewport
    {
      get { return _viewport; }
    }

    public CurveShape PlotArea
    {
      get { return _shape; }
    }

    public int Level
    {
      get { return _position; }
      set
      {
        if (_position == value) return;
        _position = value;

        _positionChanged?.Invoke(this);
      }
    }

    public bool IsBypassed { get; set; }

    public Anchor Anchor { get; set; }

    public ICollection<ChannelType> Legends
    {
      get { return _groups; }
    }

    public ICollection<Guide> Guides
    {
      get { return _labels; }
    }

    public ICollection<ChannelLabel> Markers
    {
      get { return _markers; }
    }

    public ICollection<Connector> Connectors
    {
      get { return _lines; }
    }

    public ICollection<AxisMarker> Shapes
    {
      get { return _series; }
    }

    public Anchor Upper
    {
      get { return _upper; }
      set { _upper = value; }
    }

    public Anchor Center
    {
      get { return _center; }
      set { _center = value; }
    }

    public ICollection<Handle> Annotations
    {
      get { return _annotations; }
    }

    public Anchor Cursor { get; set; }

    public bool IsEnabled
    {
      get { return _isEnabled; }
      set
      {
        if (_isEnabled == value) return;
        _isEnabled = value;

        _enabledChanged?.Invoke(this);
      }
    }

    public NodeKind Kind
    {
      get { return NodeKind.Curve; }
    }

    public bool IsTransient
    {
      get { return false; }
    }

    /// <summary>
    /// Detaches this node from the property changes of the band.
    /// </summary>
    internal void DetachFromHost()
    {
      this.filter.PropertyChanged -= FilterOnPropertyChanged;
    }

    #region inits

    /// <summary>
    /// Initializes the points in drawing space.
    /// </summary>
    private void InitFreqPoints()
    {
      this._points = new List<double>();

      for (double scale = 1e-3, i = 0; i < 1; i += scale)
      {
        this._points.Add(i);
      }
    }

    #endregion

    /// <summary>
    /// Evaluates the transfer function at all points.
    /// </summary>
    /// <param name="response">The transfer function to evaluate.</param>
    /// <returns>The points of the curve.</returns>
    private CurvePoints Evaluate(IFilterResponse response)
    {
      List<CurvePoint> coordinates = new List<CurvePoint>();

      // first point
      coordinates.Add(new CurvePoint(0, .5));

      // "inbetween" points. No optimization implemented, yet.
      for (int i = 1; i < this._points.Count - 1; i++)
      {
        // x-values are from 0 to 1:
        double x = this._points[i];

        double frequency = this._xyMapper.PositionToHz(x);
        double indB = response.TransferFunction(frequency, this.Scale);
        double y = this._xyMapper.DbToPosition(indB);

        // clamp
        y = y < 0 ? 0 : y > 1 ? 1 : y;
        coordinates.Add(new CurvePoint(x, y));
      }

      // last point
      coordinates.Add(new CurvePoint(1d, .5));

      return new CurvePoints(coordinates);
    }

    /// <summary>
    /// Creates a flat line at all points.
    /// </summary>
    /// <returns>The points of the flat curve.</returns>
    private CurvePoints CreateFlatPoints()
    {
      List<CurvePoint> coordinates = this._points.Select(x => new CurvePoint(x, .5)).ToList();
      return new CurvePoints(coordinates);
    }

    /// <summary>
    /// Updates the curve according to the state of the band.
    /// </summary>
    /// <param name="band">The band settings.</param>
    private void UpdateCurve(BandSettings band)
    {
      if (band.Active)
      {
        IsEnabled = true;
        (Shapes.ElementAt(0) as StyledCurve).Points = Evaluate(this.filter);
      }
      else
      {
        IsEnabled = false;
        (Shapes.ElementAt(0) as StyledCurve).Points = CreateFlatPoints();
      }

      _refreshed?.Invoke(this);
    }

    #region propertieschange

    /// <summary>
    /// Handles the PropertyChanged event of the band.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
    private void FilterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      BandSettings controller = sender as BandSettings;

      switch (e.PropertyName)
      {
        case "Frequency":
        case "Gain":
        case "QFactor":
        case "Bypass":
        case "SelectedSlopeIndex":
        case "Solo":
        case "Active":
        {
          UpdateCurve(controller);
          break;
        }

        case "ThemeColor":
          {
            Color themeColor = this._palette.GetThemeColor(controller.ThemeColor);
            StyledCurve curve = Shapes.ElementAt(0) as StyledCurve;
            curve.LineColor = themeColor;
            curve.FillColor = themeColor;
            _refreshed?.Invoke(this);
            break;
          }
        case "ThemeColorDark":
        case "ShortLabel":
        case "Label":
        case "Type":
        case "HasGain":
        case "HasSlope":
        case "SlopeList":
        case "HasQFactor":
        case "Selected":
          break;
        default:
          throw new NotImplementedException(string.Format("Property {0} not supported", e.PropertyName));
      }
    }

    #endregion
  }
}
