/*
 * Element holds a canvas node's state as fixed collections, anchor values and two properties that
 * raise events. Each collection is created once and handed out by reference, so callers add to and
 * remove from the lists the node holds. Placement and Level are the only setters here that raise
 * events: Placement raises one on every assignment, and Level only on a real change.
 */
using System;
using System.Collections.Generic;

namespace App.Grid {
    internal class Element : CanvasNode {

        #region Fields
        /// <summary>
        /// Created in the constructor and never replaced; PlotArea returns this same instance, so
        /// edits made through it change the node directly.
        /// </summary>
        private readonly CurveShape options;
        /// <summary>
        /// Replaced only through Placement, which raises SettingsChanged.
        /// </summary>
        private BandContext settings;
        private int level;

        /// <summary>
        /// The readonly lists below are returned as the same objects by their properties, so those
        /// properties never return null.
        /// </summary>
        private readonly List<CanvasNode> children = new List<CanvasNode>();
        private readonly IList<Handle> groups = new List<Handle>();
        private readonly List<ChannelLabel> edges = new List<ChannelLabel>();
        private readonly List<Connector> ports = new List<Connector>();
        private readonly List<AxisMarker> markers = new List<AxisMarker>();
        private readonly List<Annotation> annotations = new List<Annotation>();
        private readonly List<Guide> labels = new List<Guide>();
        private readonly IList<ChannelType> anchors = new List<ChannelType>();

        /// <summary>
        /// Scale, Origin and Offset start as Anchor.None, and their setters store a value without
        /// raising any event.
        /// </summary>
        private Anchor scale = Anchor.None;
        private Anchor origin = Anchor.None;
        private Anchor offset = Anchor.None;
        #endregion

        internal Element() {
            options = new CurveShape();
            settings = new BandContext();
            IsEnabled = true;
            Offset = Anchor.None;
        }

        #region Events
        public event Action<CanvasNode, ICollection<CanvasNode>> ConnectionAdded;
        public event Action<CanvasNode, ICollection<CanvasNode>> ConnectionRemoved;
        public event Action<CanvasNode> Detached;
        public event Action<CanvasNode> SettingsChanged;
        public event Action<CanvasNode> ItemAdded;
        public event Action<CanvasNode> ValueChanged;
        public event Action<CanvasNode> Cleared;
        public event Action<CanvasNode> Updated;
        #endregion

        #region Properties
        public IList<Annotation> Annotations {
            get { return annotations; }
        }

        public Anchor Scale {
            get { return scale; }
            set { scale = value; }
        }

        public BandContext Placement {
            get { return settings; }
            // Raises SettingsChanged even when the same context is assigned again; the field is
            // updated first, so handlers read the new value.
            set {
                settings = value;
                SettingsChanged?.Invoke(this);
            }
        }

        public ICollection<CanvasNode> Children {
            get { return children; }
        }

        public Layout Style { get; set; }

        public CurveShape PlotArea {
            get { return options; }
        }

        public int Level {
            get { return level; }
            set {
                // The early return on an equal value keeps ValueChanged quiet: setting 3 when
                // Level is already 3 raises nothing, while going from 3 to 4 raises it once.
                if (level == value)
                    return;
                level = value;
                ValueChanged?.Invoke(this);
            }
        }

        public ICollection<ChannelType> Legends {
            get { return anchors; }
        }

        public ICollection<Guide> Guides {
            get { return labels; }
        }

        public ICollection<ChannelLabel> Edges {
            get { return edges; }
        }

        public ICollection<Connector> Connectors {
            get { return ports; }
        }

        public ICollection<AxisMarker> Shapes {
            get { return markers; }
        }

        public Anchor Origin {
            get { return origin; }
            set { origin = value; }
        }

        public Anchor Offset {
            get { return offset; }
            set { offset = value; }
        }

        public ICollection<Handle> Groups {
            get { return groups; }
        }

        public Anchor Anchor { get; set; }

        public bool Visible { get; set; }

        public Anchor Bounds { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Every Element reports NodeKind.Element.
        /// </summary>
        public NodeKind Kind {
            get { return NodeKind.Element; }
        }

        public bool IsReadOnly {
            get { return false; }
        }
        #endregion
    }
}
