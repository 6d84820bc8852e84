/*
 * Lets the user drag a band's rectangle to set both its Frequency and its Gain. The region spans
 * between the fourth and second curve points around the anchor. On each move, ApplyDragPosition
 * converts the cursor to local coordinates and clamps Y to [0.05, 0.95]. It then rounds X through
 * RoundDb and Y through RoundPosition, with the same second argument for both, and writes the
 * results into the band settings. When LockVertical is set, Gain is written as 0.0 whatever the
 * cursor height.
 */
using System;
using System.Collections.Generic;

namespace App.Grid {
    /// <summary>
    /// Implements the drag operation of the rectangle.
    /// </summary>
    internal class RectangleDragHandler : s4dtd.IBandProcessor {
        private readonly ICollection<s4dtd.InputTrigger> triggers;
        private readonly s4dtd.IRegionShape shape;
        private readonly s4ge.BandContext context;
        private readonly s4gvg.BandSettings settings;

        private readonly LogAxisScale scale;
        private readonly CurveShape transform;
        private bool lockVertical;

        internal RectangleDragHandler(s4ge.BandContext context,
            s4gvg.BandSettings settings,
            LogAxisScale scale,
            CurvePoints points,
            s4dtg.Anchor anchor,
            Object tag) {
            this.triggers = new List<s4dtd.InputTrigger>();
            this.transform = new CurveShape();

            this.context = context;
            this.settings = settings;
            this.scale = scale;
            this.lockVertical = false;

            var drag_trigger = new s4dtd.InputTrigger(
                "FilterRectangle dragable",
                s4dtd.MouseButton.Drag);

            this.triggers.Add(drag_trigger);

            // The corners come from points[3] and points[1], so points needs at least four
            // entries.
            this.shape = new s4dtd.DragRegion(
                new Rect2(new CurvePoint(points[3].X, points[3].Y),
                    new CurvePoint(points[1].X, points[1].Y)),
                anchor,
                0.0,
                s4dtg.Anchor.Center);
        }

        /// <summary>
        /// This property is write-only; once set to true, every later drag move writes Gain as 0.0.
        /// </summary>
        internal bool LockVertical { set => this.lockVertical = value; }

        #region IBandProcessor Members

        public ICollection<s4dtd.InputTrigger> Triggers => this.triggers;

        public void OnUpdate(CurveShape transform) {
            // do nothing.
        }

        public CurveShape Transform => this.transform;

        public s4dtd.IRegionShape Shape => this.shape;

        public void MarkDirty(CurveShape transform, CurvePoint point) {
            this.settings.Selected = true;
        }

        public void OnPressed(CurveShape transform, CurvePoint point) {
        }

        public void OnDragStarted(CurveShape transform, CurvePoint point) {
        }

        public void OnHovered(CurveShape transform, CurvePoint point) {
        }

        public void OnCancelled(CurveShape transform, CurvePoint point) {
        }

        public void OnLeft(CurveShape transform, CurvePoint point) {
        }

        public void OnReleased(CurveShape transform, CurvePoint point) {
        }

        public void ApplyDragPosition(CurveShape transform, CurvePoint point) {
            var current_pos = this.context.ToLocal(point);

            double v_cf = current_pos.X;
            double v_g_of_factor = current_pos.Y;

            // The vertical value is clamped before rounding; for example, 1.2 becomes 0.95 and
            // -0.1 becomes 0.05.
            if (v_g_of_factor < 0.05) v_g_of_factor = 0.05;
            if (v_g_of_factor > 0.95) v_g_of_factor = 0.95;

            // The same value, 3, goes to both rounding calls below.
            const int v_mod = 3;
            double new_lf_boundary = this.scale.RoundDb(v_cf, v_mod);
            // With the lock on, Gain is forced to 0.0 rather than kept at its previous value.
            double new_rg_boundary = this.lockVertical ? 0.0 : this.scale.RoundPosition(v_g_of_factor, v_mod);

            this.settings.Frequency = new_lf_boundary;
            this.settings.Gain = new_rg_boundary;
            // Selected is set on every move as well as in MarkDirty, so a drag marks the band even
            // without a MarkDirty call.
            this.settings.Selected = true;
        }
        #endregion
    }
}
