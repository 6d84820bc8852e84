/*
 * Holds a wire-kind canvas node's child nodes, legends, guides, tags, connectors, markers, ports
 * and annotations in lists that it hands out directly as collections, so callers change the live
 * lists. Eight events are kept in private delegate fields behind explicit add/remove accessors,
 * which lets the class raise them itself. Two are raised here: assigning a different object to
 * Placement raises Hidden, and changing Level raises Closed, each passing the node. The
 * constructor fills in defaults and records the given channel type as the first legend.
 */
using System;
using System.Collections.Generic;

namespace App.Grid
{
    internal class WireNode : s4dtg.CanvasNode
    {

        /// <summary>
        /// Returned as-is by Children, so additions or removals made through Children change this
        /// list directly and raise no ChildrenChanged or ChildrenUpdated event here.
        /// </summary>
        private readonly List<s4dtg.CanvasNode> nodes = new List<s4dtg.CanvasNode>();
        private readonly CurveShape store;
        private s4gvg.DualGainBase dualGain;
        private s4gvg.GainBase gain;
        private readonly IList<s4dtg.Handle> ports = new List<s4dtg.Handle>();
        private readonly List<s4dtg.ChannelLabel> tags = new List<s4dtg.ChannelLabel>();
        private readonly List<s4dtg.Connector> labels = new List<s4dtg.Connector>();
        private readonly List<s4dtg.AxisMarker> marks = new List<s4dtg.AxisMarker>();
        private readonly List<s4dtg.Annotation> annotations = new List<s4dtg.Annotation>();
        private readonly List<s4dtg.Guide> handles = new List<s4dtg.Guide>();
        private readonly IList<s4dtg.ChannelType> inputs = new List<s4dtg.ChannelType>();
        private IList<FilterSlot> primarySlots;
        private IList<FilterSlot> secondarySlots;
        private LogAxisScale scale;
        private s4dr.Layout layout;
        private int depth;
        private s4dtg.Anchor anchor;
        private s4dtg.Anchor minimumLevel;
        private s4dtg.Anchor maximumLevel;
        public ICollection<s4dtg.Annotation> Annotations { get { return annotations; } }

        public s4dtg.Anchor Anchor { get { return anchor; } set { anchor = value; } }

        private s4ge.BandContext graph;
        private s4ge.ChannelRouter router;
        private s4dti.ColorPalette palette;

        public s4dtg.AnchorKind AnchorKind { get; set; }

        public s4dtg.Arrangement Arrangement { get; set; }

        public double Offset { get; set; }

        /// <summary>
        /// The public events below only forward subscriptions to these fields. Outside code can
        /// subscribe or unsubscribe, while code in this class can read and invoke the delegates.
        /// </summary>
        private event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>> childrenChanged;
        private event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>> childrenUpdated;
        private event Action<s4dtg.CanvasNode> added;
        private event Action<s4dtg.CanvasNode> opened;
        private event Action<s4dtg.CanvasNode> closed;
        private event Action<s4dtg.CanvasNode> selectionChanged;
        private event Action<s4dtg.CanvasNode> hidden;
        private event Action<s4dtg.CanvasNode> tagChanged;

        public event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>> ChildrenChanged
        {
            add
            {
                this.childrenChanged += value;
            }
            remove
            {
                this.childrenChanged -= value;
            }
        }

        public event Action<s4dtg.CanvasNode, ICollection<s4dtg.CanvasNode>> ChildrenUpdated
        {
            add
            {
                this.childrenUpdated += value;
            }
            remove
            {
                this.childrenUpdated -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> Hidden
        {
            add
            {
                this.hidden += value;
            }
            remove
            {
                this.hidden -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> Added
        {
            add
            {
                this.added += value;
            }
            remove
            {
                this.added -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> Opened
        {
            add
            {
                this.opened += value;
            }
            remove
            {
                this.opened -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> Closed
        {
            add
            {
                this.closed += value;
            }
            remove
            {
                this.closed -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> TagChanged
        {
            add
            {
                this.tagChanged += value;
            }
            remove
            {
                this.tagChanged -= value;
            }
        }

        public event Action<s4dtg.CanvasNode> SelectionChanged
        {
            add
            {
                this.selectionChanged += value;
            }
            remove
            {
                this.selectionChanged -= value;
            }
        }

        public ICollection<s4dtg.CanvasNode> Children { get { return nodes; } }

        /// <summary>
        /// Placement is set through its property rather than the field. On a new instance no
        /// handler can be attached yet, so the Hidden raise in that setter reaches no one.
        /// MaximumLevel and Limit start at Center, while MinimumLevel and Phase keep their default
        /// values.
        /// </summary>
        internal WireNode(s4dtg.ChannelType channelType, s4ge.BandContext graph)
        {
            store = new CurveShape();
            this.Placement = graph;
            this.IsVisible = true;
            this.MaximumLevel = s4dtg.Anchor.Center;
            this.Limit = s4dtg.Anchor.Center;
            this.IsEnabled = true;
            this.Legends.Add(channelType);
        }
        /// <summary>
        /// Comparison is by reference: assigning the same object does nothing, but an equal yet
        /// distinct object still counts as a change. The delegate is copied to a local before the
        /// null check, so a handler removed between the check and the call cannot cause a null
        /// invocation.
        /// </summary>
        public s4ge.BandContext Placement { get { return graph; } set { if (ReferenceEquals(graph, value)) return; graph = value; var el = hidden; if (el != null) el(this); } }

        public s4dr.Layout Layout { get { return layout; } }

        public CurveShape PlotArea { get { return store; } }

        /// <summary>
        /// A value is stored and announced only when it differs. Setting Level from 2 to 3 raises
        /// Closed once, and setting 3 again raises nothing.
        /// </summary>
        public int Level { get { return depth; } set { if (depth == value) return; depth = value; var el = closed; if (el != null) el(this); } }

        /// <summary>
        /// This is the same list the constructor adds its channel type to, so callers may add
        /// further legends or remove that first one.
        /// </summary>
        public ICollection<s4dtg.ChannelType> Legends { get { return inputs; } }

        public ICollection<s4dtg.Guide> Guides { get { return handles; } }

        public ICollection<s4dtg.ChannelLabel> Tags { get { return tags; } }

        public ICollection<s4dtg.Connector> Connectors { get { return labels; } }

        public ICollection<s4dtg.AxisMarker> Shapes { get { return marks; } }

        public s4dtg.Anchor MinimumLevel { get { return minimumLevel; } set { minimumLevel = value; } }

        public s4dtg.Anchor MaximumLevel { get { return maximumLevel; } set { maximumLevel = value; } }

        public ICollection<s4dtg.Handle> Ports { get { return ports; } }

        /// <summary>
        /// There is no setter, so every instance reports false here.
        /// </summary>
        public bool IsLocked { get { return false; } }

        public s4dtg.Anchor Phase { get; set; }

        public bool IsEnabled { get; set; }

        public s4dtg.Anchor Limit { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// This is a constant, so every WireNode reports NodeKind.Wire whatever its contents.
        /// </summary>
        public s4dtg.NodeKind Kind
        {
            get
            {
                return s4dtg.NodeKind.Wire;
            }
        }
    }
}
