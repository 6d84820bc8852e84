/*
 * A canvas group node that keeps several element lists and rebuilds its guide and legend lists
 * from filter slots or from a fixed list of guides. One constructor takes two slot lists and a
 * processing mode. The other takes a list of guides. Both set the same defaults and then call
 * Rebuild. Rebuild clears Guides and Legends, passes the secondary and then the primary slots
 * through AddSlots, which filters and sorts them by processing mode, appends any stored guides,
 * and raises Refreshed. Assigning a different list to Gravity or SecondaryItems runs Rebuild
 * again.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace App.Grid
{
    internal class GridModel : s4dtg.CanvasNode
    {
        /// <summary>
        /// Assigned only by the guide-list constructor and null after the other one, so Rebuild
        /// copies these guides only for nodes built from a guide list.
        /// </summary>
        private readonly IList<s4dtg.Guide> guides;

        /// <summary>
        /// Returns the backing list itself, so callers can add or remove annotations directly.
        /// </summary>
        public System.Collections.Generic.ICollection<s4dtg.Annotation> Annotations => annotations;

        public s4dtg.Anchor Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        public s4dtg.AnchorKind AnchorMode
        {
            get { return anchorMode; }
            set { anchorMode = value; }
        }

        public s4dtg.Arrangement ArrangementMode
        {
            get { return arrangementMode; }
            set { arrangementMode = value; }
        }

        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        /// <summary>
        /// Exposed through Children, and passed as the collection argument when RaiseChanged fires
        /// ItemsChanged.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.CanvasNode> children;

        private readonly CurveShape curveShape;

        private readonly IList<s4dtg.Handle> sections;
        private readonly System.Collections.Generic.List<s4dtg.ChannelLabel> columns;
        private readonly System.Collections.Generic.List<s4dtg.Connector> rows;
        private readonly System.Collections.Generic.List<s4dtg.AxisMarker> cells;
        private readonly System.Collections.Generic.List<s4dtg.Annotation> annotations;
        private readonly System.Collections.Generic.List<s4dtg.Guide> items;
        /// <summary>
        /// Created once per node and exposed as Placement.
        /// </summary>
        private readonly s4ge.BandContext navigator;
        private readonly IList<s4dtg.ChannelType> tags;
        /// <summary>
        /// Set only by the slot constructor; in the guide-list constructor it keeps its default
        /// enum value. AddSlots reads it to decide which slots are taken and which of their parts
        /// are added.
        /// </summary>
        private readonly ProcessingMode processingMode;
        private s4gvg.DualGainBase dualGain;
        private s4gvg.GainBase gain;
        /// <summary>
        /// Backs Gravity; the setter compares by reference to decide whether to rebuild.
        /// </summary>
        private IList<FilterSlot> primaryItems;
        private IList<FilterSlot> secondaryItems;
        private LogAxisScale axisScale;
        private s4dr.Layout summary;
        /// <summary>
        /// Backs Level.
        /// </summary>
        private int selectedIndex;
        private s4ge.ChannelRouter channelRouter;
        private s4dti.ColorPalette palette;
        private s4dtg.Anchor origin;
        private s4dtg.Anchor anchor;
        private s4dtg.Anchor margin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private s4dtg.AnchorKind anchorMode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private s4dtg.Arrangement arrangementMode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double weight;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private s4dtg.Anchor padding;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isVisible;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private s4dtg.Anchor density;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isEnabled;

        /// <summary>
        /// All lists must exist and processingMode must be set before the final Rebuild, because
        /// Rebuild clears Guides and Legends and AddSlots reads the mode.
        /// </summary>
        internal GridModel(IList<FilterSlot> secondaryItems, IList<FilterSlot> primaryItems, LogAxisScale axisScale, s4dti.ColorPalette palette, ProcessingMode mode)
        {
            this.sections = (new System.Collections.Generic.List<s4dtg.Handle>());
            this.columns = new System.Collections.Generic.List<s4dtg.ChannelLabel>();
            this.rows = new System.Collections.Generic.List<s4dtg.Connector>();
            this.cells = new System.Collections.Generic.List<s4dtg.AxisMarker>();
            this.annotations = new System.Collections.Generic.List<s4dtg.Annotation>();
            this.items = new System.Collections.Generic.List<s4dtg.Guide>();
            this.tags = new System.Collections.Generic.List<s4dtg.ChannelType>();
            this.origin = s4dtg.Anchor.None;
            this.anchor = s4dtg.Anchor.None;
            this.margin = s4dtg.Anchor.None;
            this.curveShape = new CurveShape();
            this.children = new System.Collections.Generic.List<s4dtg.CanvasNode>();
            this.navigator = new s4ge.BandContext();
            this.axisScale = axisScale;
            this.secondaryItems = secondaryItems;
            this.primaryItems = primaryItems;
            this.processingMode = mode;
            this.palette = palette;
            // Defaults shared with the other constructor: enabled, visible, weight 1, and centered
            // density and anchor.
            this.IsEnabled = true;
            this.Density = s4dtg.Anchor.Center;
            this.Anchor = s4dtg.Anchor.Center;
            this.Weight = 1;
            this.IsVisible = true;
            this.AnchorMode = s4dtg.AnchorKind.None;
            this.ArrangementMode = s4dtg.Arrangement.None;
            // Fills Guides and Legends from the slot lists; guides is null here, so no fixed
            // guides are appended.
            this.Rebuild();
        }

        /// <summary>
        /// Slot lists stay null, so the Rebuild at the end only copies the given guides into
        /// Guides, unless Gravity or SecondaryItems is set later.
        /// </summary>
        internal GridModel(IList<s4dtg.Guide> guides)
        {
            this.sections = (new System.Collections.Generic.List<s4dtg.Handle>());
            this.columns = new System.Collections.Generic.List<s4dtg.ChannelLabel>();
            this.rows = new System.Collections.Generic.List<s4dtg.Connector>();
            this.cells = new System.Collections.Generic.List<s4dtg.AxisMarker>();
            this.annotations = new System.Collections.Generic.List<s4dtg.Annotation>();
            this.items = new System.Collections.Generic.List<s4dtg.Guide>();
            this.tags = new System.Collections.Generic.List<s4dtg.ChannelType>();
            this.origin = s4dtg.Anchor.None;
            this.anchor = s4dtg.Anchor.None;
            this.margin = s4dtg.Anchor.None;
            this.curveShape = new CurveShape();
            this.children = new System.Collections.Generic.List<s4dtg.CanvasNode>();
            this.navigator = new s4ge.BandContext();
            this.guides = guides;
            this.IsEnabled = true;
            this.Density = s4dtg.Anchor.Center;
            this.IsVisible = true;
            this.Anchor = s4dtg.Anchor.Center;
            this.Weight = 1;
            this.AnchorMode = s4dtg.AnchorKind.None;
            this.ArrangementMode = s4dtg.Arrangement.None;
            this.Rebuild();
        }

        public event System.Action<s4dtg.CanvasNode, System.Collections.Generic.ICollection<s4dtg.CanvasNode>> ItemsChanged
        {
            add { itemsChanged += value; }
            remove { itemsChanged -= value; }
        }

        public event System.Action<s4dtg.CanvasNode, System.Collections.Generic.ICollection<s4dtg.CanvasNode>> ChildrenChanged
        {
            add { childrenChanged += value; }
            remove { childrenChanged -= value; }
        }

        public event System.Action<s4dtg.CanvasNode> Refreshed
        {
            add { refreshed += value; }
            remove { refreshed -= value; }
        }

        public event System.Action<s4dtg.CanvasNode> Selected
        {
            add { selected += value; }
            remove { selected -= value; }
        }

        public event System.Action<s4dtg.CanvasNode> Removed
        {
            add { removed += value; }
            remove { removed -= value; }
        }

        public event System.Action<s4dtg.CanvasNode> Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        public event System.Action<s4dtg.CanvasNode> Closing
        {
            add { closing += value; }
            remove { closing -= value; }
        }

        public System.Collections.Generic.ICollection<s4dtg.CanvasNode> Children => children;

        public s4ge.BandContext Placement => navigator;

        public s4dr.Layout Summary => summary;

        public CurveShape PlotArea
        {
            get
            {
                return curveShape;
            }
        }

        /// <summary>
        /// Raises Changed only when the value actually differs; for example, setting 2 when it is
        /// already 2 returns without notifying.
        /// </summary>
        public int Level
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                if (this.selectedIndex == value)
                {
                    return;
                }
                selectedIndex = value;
                changed?.Invoke(this);
            }
        }

        public System.Collections.Generic.ICollection<s4dtg.ChannelType> Legends => tags;

        /// <summary>
        /// Backs primaryItems. The setter rebuilds only on a new list reference, so adding slots to
        /// the current list in place does not update Guides or Legends until a rebuild happens.
        /// </summary>
        internal IList<FilterSlot> Gravity
        {
            get
            {
                return primaryItems;
            }
            set
            {
                if (primaryItems == value)
                {
                    return;
                }
                primaryItems = value;
                Rebuild();
            }
        }

        /// <summary>
        /// Same reference check and rebuild as Gravity; these slots are added before the primary
        /// ones.
        /// </summary>
        internal IList<FilterSlot> SecondaryItems
        {
            get
            {
                return secondaryItems;
            }
            set
            {
                if (secondaryItems == value)
                {
                    return;
                }
                secondaryItems = value;
                Rebuild();
            }
        }

        /// <summary>
        /// Rebuild clears and refills this list, so guides added by hand are lost on the next
        /// rebuild.
        /// </summary>
        public System.Collections.Generic.ICollection<s4dtg.Guide> Guides => items;

        public System.Collections.Generic.ICollection<s4dtg.ChannelLabel> Columns => columns;

        public System.Collections.Generic.ICollection<s4dtg.Connector> Connectors => rows;

        public System.Collections.Generic.ICollection<s4dtg.AxisMarker> Shapes => cells;

        /// <summary>
        /// Starts as None from the field setup, then the constructors set it to Center.
        /// </summary>
        public s4dtg.Anchor Anchor
        {
            get
            {
                return anchor;
            }
            set
            {
                anchor = value;
            }
        }

        public s4dtg.Anchor Margin
        {
            get
            {
                return margin;
            }
            set
            {
                margin = value;
            }
        }

        public event System.Action<s4dtg.CanvasNode> Activated
        {
            add
            {
                activated += value;
            }
            remove
            {
                activated -= value;
            }
        }

        /// <summary>
        /// Sections, Columns, Connectors and Shapes start empty and are left alone by Rebuild.
        /// </summary>
        public System.Collections.Generic.ICollection<s4dtg.Handle> Sections => sections;

        public s4dtg.Anchor Density
        {
            get { return density; }
            set { density = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public s4dtg.Anchor Padding
        {
            get { return padding; }
            set { padding = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Always reports Group.
        /// </summary>
        public s4dtg.NodeKind Kind => s4dtg.NodeKind.Group;

        /// <summary>
        /// The public events only add or remove handlers on these private delegates; the node
        /// raises them itself.
        /// </summary>
        private event System.Action<s4dtg.CanvasNode, System.Collections.Generic.ICollection<s4dtg.CanvasNode>> itemsChanged;

        private event System.Action<s4dtg.CanvasNode, System.Collections.Generic.ICollection<s4dtg.CanvasNode>> childrenChanged;

        private event System.Action<s4dtg.CanvasNode> selected;

        private event System.Action<s4dtg.CanvasNode> removed;

        private event System.Action<s4dtg.CanvasNode> changed;

        private event System.Action<s4dtg.CanvasNode> activated;

        private event System.Action<s4dtg.CanvasNode> refreshed;

        private event System.Action<s4dtg.CanvasNode> closing;

        /// <summary>
        /// Fires ItemsChanged with this node and its Children collection.
        /// </summary>
        internal void RaiseChanged()
        {
            itemsChanged?.Invoke(this, children);
        }

        /// <summary>
        /// Clearing first keeps repeated rebuilds from adding duplicates. The order is secondary
        /// slots, primary slots, then fixed guides, and that order decides the order of entries in
        /// Guides and Legends.
        /// </summary>
        private void Rebuild()
        {
            this.Guides.Clear();
            this.Legends.Clear();
            if (secondaryItems != null)
            {
                AddSlots(secondaryItems);
            }
            if (primaryItems != null)
            {
                AddSlots(primaryItems);
            }
            if (guides != null)
            {
                foreach (var guide in guides)
                {
                    this.Guides.Add(guide);
                }
            }
            // Raised after both lists are complete, so handlers see the final contents.
            refreshed?.Invoke(this);
        }

        /// <summary>
        /// Takes a slot when its mode equals the node's mode or when the slot is Bypassed. What is
        /// added from it then depends on the node's mode, not the slot's: a Bypassed node adds Line
        /// and Label, an Idle node adds Line only, and an Active node adds Label only. Null parts
        /// are skipped.
        /// </summary>
        private void AddSlots(IList<FilterSlot> slots)
        {
            foreach (var slot in slots)
            {
                // For example, an Active node given an Idle slot skips it. The same node given a
                // Bypassed slot takes it, but only the slot's Label is added.
                if ((processingMode == slot.Mode) || (slot.Mode == ProcessingMode.Bypassed))
                {
                    switch (this.processingMode)
                    {
                        case ProcessingMode.Bypassed:
                            if (slot.Line != null)
                            {
                                this.Guides.Add(slot.Line);
                            }
                            if (slot.Label != null)
                            {
                                this.Legends.Add(slot.Label);
                            }
                            break;
                        case ProcessingMode.Idle:
                            if (slot.Line != null)
                            {
                                this.Guides.Add(slot.Line);
                            }
                            break;
                        case ProcessingMode.Active:
                            if (slot.Label != null)
                            {
                                this.Legends.Add(slot.Label);
                            }
                            break;
                        // Thrown only when at least one slot passes the filter while the node's
                        // mode is none of the three handled values; an empty slot list never
                        // reaches it.
                        default:
                            throw new System.ArgumentOutOfRangeException();
                    }
                }
            }
        }

        /// <summary>
        /// Always false, so callers may treat the exposed collections as writable.
        /// </summary>
        public bool IsReadOnly => false;
    }
}
