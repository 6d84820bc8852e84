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
        private readonly s4co.CurveShape transform;
        private bool lockVertical;

        internal RectangleDragHandler(s4ge.BandContext context,
            s4gvg.BandSettings settings,
            LogAxisScale scale,
            s4ge.CurvePoints points,
            s4dtg.Anchor anchor,
            Object tag) {
            this.triggers = new List<s4dtd.InputTrigger>();
            this.transform = new s4co.CurveShape();

            this.context = context;
            this.settings = settings;
            this.scale = scale;
            this.lockVertical = false;

            var drag_trigger = new s4dtd.InputTrigger(
                "FilterRectangle dragable",
                s4dtd.MouseButton.Drag);

            this.triggers.Add(drag_trigger);

            this.shape = new s4dtd.DragRegion(
                new s4ge.Rect2(new s4co.CurvePoint(points.get_oiaf(3).bkwy, points.get_oiaf(3).bkwz),
                    new s4co.CurvePoint(points.get_oiaf(1).bkwy, points.get_oiaf(1).bkwz)),
                anchor,
                0.0,
                s4dtg.Anchor.Center);
        }

        internal bool LockVertical { set => this.lockVertical = value; }

        #region IBandProcessor Members

        public ICollection<s4dtd.InputTrigger> Triggers => this.triggers;

        public void OnUpdate(s4co.CurveShape transform) {
            // do nothing.
        }

        public s4co.CurveShape Transform => this.transform;

        public s4dtd.IRegionShape Shape => this.shape;

        public void MarkDirty(s4co.CurveShape transform, s4co.CurvePoint point) {
            this.settings.isxw = true;
        }

        public void OnPressed(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void OnEntered(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void OnHovered(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void OnCancelled(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void OnLeft(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void OnReleased(s4co.CurveShape transform, s4co.CurvePoint point) {
        }

        public void ApplyDragPosition(s4co.CurveShape transform, s4co.CurvePoint point) {
            var current_pos = this.context.xdwq(point);

            double v_cf = current_pos.bkwy;
            double v_g_of_factor = current_pos.bkwz;

            if (v_g_of_factor < 0.05) v_g_of_factor = 0.05;
            if (v_g_of_factor > 0.95) v_g_of_factor = 0.95;

            const int v_mod = 3;
            double new_lf_boundary = this.scale.RoundDb(v_cf, v_mod);
            double new_rg_boundary = this.lockVertical ? 0.0 : this.scale.RoundPosition(v_g_of_factor, v_mod);

            this.settings.isxl = new_lf_boundary;
            this.settings.isxn = new_rg_boundary;
            this.settings.isxw = true;
        }
        #endregion
    }
}
