/*
 * Owns a canvas together with the bounds, anchor and tag it was built with, and exposes a
 * processor list that starts with one BackgroundEditHandler built from them. RebindCanvas switches
 * to another canvas by rebuilding that processor, because the handler captures the canvas it was
 * created for. Order raises DepthChanged only when its value really changes. The children list
 * starts empty and is exposed for callers to fill.
 */
using System;
using System.Collections.Generic;

namespace App.Grid {
    internal class CanvasController : s4dtd.IFilterBand {
        private readonly IList<s4dtd.IFilterBand> children;
        private readonly object tag;
        private readonly List<s4dtd.IBandProcessor> handlers;
        private readonly CurveShape transform;
        private readonly Rect2 bounds;
        private readonly s4dtg.Anchor anchor;
        private s4ge.BandContext coordinates;
        private s4gvm.Canvas canvas;
        private int depth;
        private bool isEnabled;
        /// <summary>
        /// Bounds, anchor and tag are stored here so RebindCanvas can rebuild the background
        /// handler without being given them again.
        /// </summary>
        internal CanvasController(s4gvm.Canvas canvas, 
            Rect2 bounds,
            s4dtg.Anchor anchor,
            object tag) {
            this.canvas = canvas;
            this.bounds = bounds;
            this.anchor = anchor;
            this.tag = tag;
            this.transform = new CurveShape();
            this.IsEnabled = true;
            this.coordinates = new s4ge.BandContext();
            this.handlers = new List<s4dtd.IBandProcessor>();
            this.children = new List<s4dtd.IFilterBand>();
            // After construction the processor list holds exactly one entry, the background
            // handler for this canvas.
            this.handlers.Add(new BackgroundEditHandler(canvas, bounds, anchor, tag));
        }

        public ICollection<s4dtd.IFilterBand> Children => this.children;
        public ICollection<s4dtd.IBandProcessor> Processors => this.handlers;

        public CurveShape Hub => this.transform;
        public int Order {
            get { return this.depth; }
            set {
                // Setting the same depth again, for example 2 when it is already 2, returns early
                // so DepthChanged is not raised.
                if (this.depth == value)
                    return;
                this.depth = value;
                // DepthChanged is raised with this band as its argument, after the new depth is
                // stored.
                s4co.DelegateExtensions.SafeInvoke<s4dtd.IFilterBand>(this.DepthChanged, this);
            }
        }

        public s4ge.BandContext Context {
            get => this.coordinates;
            set => this.coordinates = value;
        }

        public bool IsEnabled {
            get => this.isEnabled;
            set => this.isEnabled = value;
        }

        public event Action<s4dtd.IFilterBand, ICollection<s4dtd.IFilterBand>> ChildrenChanged;
        public event Action<s4dtd.IFilterBand, ICollection<s4dtd.IFilterBand>> HandlersChanged;
        public event Action<s4dtd.IFilterBand> Pressed;
        public event Action<s4dtd.IFilterBand> Released;
        public event Action<s4dtd.IFilterBand> DepthChanged;
        public event Action<s4dtd.IFilterBand> Hovered;
        public event Action<s4dtd.IFilterBand> Cancelled;

        internal void RebindCanvas(s4gvm.Canvas canvas) {
            // Clear removes every processor, including any a caller added through Processors, so
            // only the new background handler remains afterwards.
            this.handlers.Clear();
            this.handlers.Add(new BackgroundEditHandler(canvas, this.bounds, this.anchor, this.tag));
            // The handler is built from the parameter, so updating the field after it makes no
            // difference to what the handler sees.
            this.canvas = canvas;
        }
    }
}
