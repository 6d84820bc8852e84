using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Grid
{
    /// <summary>
    /// Canvas node that draws the combined response curve of the host's filters.
    /// </summary>
    class BandEqualizer : CanvasNode
    {
        internal BandEqualizer(HostContext host, LogAxisScale axisScale, ColorPalette palette)
        {
            nodes = new List<CanvasNode>();
            spectrumTraces = new List<Handle>();
            channelLabels = new List<ChannelLabel>();
            gridLines = new List<Connector>();
            axisMarkers = new List<AxisMarker>();
            annotations = new List<Annotation>();
            responseSeries = new List<Guide>() { null };
            bandFilters = new List<ChannelType>();
            parameters = new CurveShape();
            history = new BandContext();
            scale = axisScale;
            IsEnabled = true;
            hostContext = host;
            hostContext.PropertyChanged += OnHostPropertyChanged;
            LowerScale = Anchor.Fixed;
            LineWidth = 2;
            ActiveChannel = 2;
            LineColor = palette.GetColor("Red");
            responsePoints = CreateResponsePoints();
            flatPoints = new List<CurvePoint>() { new CurvePoint(0, 0.5), new CurvePoint(1, 0.5) };
            BuildCurve(responsePoints);
        }

        private void BuildCurve(IList<CurvePoint> points)
        {
            InterpolatedCurve curve = new InterpolatedCurve(points, LineColor, LineWidth, AnchorKind.None, Arrangement.Linear);
            responseSeries[0] = curve;
        }
        /// <summary>
        /// Routines to clean up the object.
        /// </summary>
        public void Detach()
        {
            hostContext.PropertyChanged -= OnHostPropertyChanged;
            for (int i = 0; i < nodes.Count; i++)
            {
                (nodes[i] as CurveNode).DetachFromHost();
            }
        }

        /// <summary>
        /// Handles the event when a property changes on any filter we subscribe to.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnHostPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Canvas canvas = sender as Canvas;

            switch (e.PropertyName)
            {
                case ("GlobalFilterLine"):
                case ("GlobalBypass"):
                case ("GlobalGain"):
                    UpdateResponseCurve(canvas);
                    break;
                case ("GlobalDelay"):
                    break;
                case ("InvertPolarity"):
                    break;
                default:
                    throw new NotImplementedException(
                        string.Format("Property {0} not supported", e.PropertyName));
            }
        }

        /// <summary>
        /// Detaches the child nodes and subscribes to the given canvas instead.
        /// </summary>
        internal void SwitchProfile(Canvas canvas)
        {
            hostContext.PropertyChanged -= OnHostPropertyChanged;
            for (int i = 0; i < nodes.Count; i++)
            {
                (nodes[i] as CurveNode).DetachFromHost();
            }
            hostContext = canvas;
            hostContext.PropertyChanged += OnHostPropertyChanged;
        }

        #region Nonpropertypane Control UIDs
        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        public ICollection<CanvasNode> Children
        {
            get { return nodes; }
        }

        private readonly List<CanvasNode> nodes;
        #endregion
        /// <summary>
        /// Gets the band context.
        /// </summary>
        public BandContext Placement
        {
            get
            {
                return history;
            }
        }
        #region Graphicsat Properties

        /// <summary>
        /// Gets the layout.
        /// </summary>
        public Layout Analyzer
        {
            get { return analyzer; }
        }

        /// <summary>
        /// Gets the curve shape.
        /// </summary>
        public CurveShape PlotArea
        {
            get { return parameters; }
        }

        /// <summary>
        /// Gets or sets the selected index.
        /// </summary>
        public int Level
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    updating?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this node is enabled.
        /// </summary>
        public bool IsVisible
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the reference scale.
        /// </summary>
        public Anchor ReferenceScale
        {
            get { return referenceScale; }
            set { referenceScale = value; }
        }

        /// <summary>
        /// Gets the band filters.
        /// </summary>
        public ICollection<ChannelType> Legends
        {
            get { return bandFilters; }
        }

        /// <summary>
        /// Gets the response curves.
        /// </summary>
        public ICollection<Guide> Guides
        {
            get { return responseSeries; }
        }

        /// <summary>
        /// Gets the channel labels.
        /// </summary>
        public ICollection<ChannelLabel> ChannelLabels
        {
            get { return channelLabels; }
        }

        /// <summary>
        /// Gets the grid lines.
        /// </summary>
        public ICollection<Connector> Connectors
        {
            get { return gridLines; }
        }

        /// <summary>
        /// Gets the axis markers.
        /// </summary>
        public ICollection<AxisMarker> Shapes
        {
            get { return axisMarkers; }
        }

        /// <summary>
        /// Gets the annotations.
        /// </summary>
        public ICollection<Annotation> Annotations
        {
            get { return annotations; }
        }

        /// <summary>
        /// Gets or sets the lower scale.
        /// </summary>
        public Anchor LowerScale
        {
            get { return lowerScale; }
            set { lowerScale = value; }
        }

        /// <summary>
        /// Gets or sets the upper scale.
        /// </summary>
        public Anchor UpperScale
        {
            get { return upperScale; }
            set { upperScale = value; }
        }

        /// <summary>
        /// Gets the spectrum traces.
        /// </summary>
        public ICollection<Handle> SpectrumTraces
        {
            get { return spectrumTraces; }
        }

        /// <summary>
        /// Gets or sets the target scale.
        /// </summary>
        public Anchor TargetScale
        {
            get { return targetScale; }
            set { targetScale = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this node is active.
        /// </summary>
        public bool IsEnabled
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Gets the kind of node this is.
        /// </summary>
        public NodeKind Kind
        {
            get { return NodeKind.Curve; }
        }

        private readonly List<ChannelLabel> channelLabels;
        private readonly List<Connector> gridLines;
        private readonly List<AxisMarker> axisMarkers;
        private readonly List<Annotation> annotations;
        private readonly IList<Handle> spectrumTraces;
        private readonly List<Guide> responseSeries;

        /// <summary>
        /// Gets a value indicating whether this node is locked.
        /// </summary>
        public bool IsLocked
        {
            get { return false; }
        }

        private readonly CurveShape parameters;
        private readonly BandContext history;
        private readonly Layout analyzer;

        private HostContext hostContext;
        private readonly LogAxisScale scale;
        private int selectedIndex;
        Anchor cursorAnchor;
        private double lineWidth;
        private readonly IList<ChannelType> bandFilters;

        /// <summary>
        /// Gets or sets the cursor anchor.
        /// </summary>
        public Anchor Anchor
        {
            get
            {
                return cursorAnchor;
            }
            set
            {
                cursorAnchor = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the curve.
        /// </summary>
        public double LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the curve.
        /// </summary>
        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                lineColor = value;
            }
        }
        private Color lineColor;

        /// <summary>
        /// Gets or sets the channel router.
        /// </summary>
        public ChannelRouter Router
        {
            get
            {
                return router;
            }
            set
            {
                if (router != value)
                {
                    router = value;
                }
            }
        }

        ChannelRouter router;

        /// <summary>
        /// Gets or sets the channel whose response is drawn.
        /// </summary>
        public int ActiveChannel
        {
            get
            {
                return activeChannel;
            }
            set
            {
                activeChannel = value;
            }
        }
        int activeChannel;
        private bool isEnabled;
        private Anchor referenceScale;
        private Anchor targetScale;
        private bool isActive;
        private Anchor lowerScale;
        private Anchor upperScale;

        public event Action<CanvasNode, ICollection<CanvasNode>> ChildrenAdding
        {
            add { childrenAdding += value; }
            remove { childrenAdding -= value; }
        }

        private event Action<CanvasNode, ICollection<CanvasNode>> childrenAdding;

        public event Action<CanvasNode, ICollection<CanvasNode>> ChildrenAdded
        {
            add { childrenAdded += value; }
            remove { childrenAdded -= value; }
        }

        private event Action<CanvasNode, ICollection<CanvasNode>> childrenAdded;
        private Action<CanvasNode> attached;
        private Action<CanvasNode> detached;
        private Action<CanvasNode> updating;
        private Action<CanvasNode> changed;
        private Action<CanvasNode> invalidated;
        private Action<CanvasNode> refreshed;
        private readonly IList<CurvePoint> responsePoints;
        private readonly IList<CurvePoint> flatPoints;

        public event Action<CanvasNode> Attached
        {
            add { attached += value; }
            remove { attached -= value; }
        }

        public event Action<CanvasNode> Detached
        {
            add { detached += value; }
            remove { detached -= value; }
        }

        /// <summary>
        /// Occurs when the selected index changes.
        /// </summary>
        public event Action<CanvasNode> Updating
        {
            add { updating += value; }
            remove { updating -= value; }
        }

        public event Action<CanvasNode> Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        /// <summary>
        /// Occurs when the response curve has been rebuilt.
        /// </summary>
        public event Action<CanvasNode> Invalidated
        {
            add { invalidated += value; }
            remove { invalidated -= value; }
        }

        public event Action<CanvasNode> Refreshed
        {
            add { refreshed += value; }
            remove { refreshed -= value; }
        }

        #endregion
        private static IList<CurvePoint> CreateResponsePoints()
        {
            List<CurvePoint> points = new List<CurvePoint>();
            for (double step = 0; step <= 500; step++)
            {
                points.Add(new CurvePoint(step / 500, 0.5));
            }
            return points;
        }

        internal void Refresh()
        {
            UpdateResponseCurve(hostContext);
        }

        private void ComputeResponse(HostContext host, IList<CurvePoint> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                // Get the horizontal coordinate of the current point in decades.
                double x = points[i].X;

                // Get the horizontal coordinate of the current point in Hertz.
                double td = scale.PositionToHz(x);

                // The current total response in Dbs at the current Hz value.
                double yd = host.TotalResponse(td, ActiveChannel);

                // Convert the response in decibels to the vertical coordinate of the current point.
                double y = scale.DbToPosition(yd);
                if (y != (points[i].Y))
                {
                    points[i] = new CurvePoint(x, y);
                }
            }
        }
        private void UpdateResponseCurve(HostContext host)
        {
            if (host.GlobalBypass)
            {
                if (Guides.ElementAt(0).Points.Count != flatPoints.Count)
                {
                    BuildCurve(flatPoints);
                }
                else
                {
                    return;
                }
            }
            else
            {
                ComputeResponse(host, responsePoints);
                BuildCurve(responsePoints);
            }
            invalidated?.Invoke(this);
        }
    }
}
