/*
 * Lets the user drag a circular handle to set a band's QFactor. The handle is a square region
 * centred on the anchor, with a half-width taken from the first curve point. On each drag move,
 * ApplyDragPosition converts the cursor to local coordinates through the band context.
 * CalculatePosition then measures the horizontal distance from the band's frequency position, on
 * the side chosen by mode. That distance, clamped at zero, is converted through
 * LogAxisScale.FromReciprocal and stored as QFactor. MarkDirty marks the band selected.
 */
using System;
using System.Collections.Generic;

namespace App.Grid {
    internal class CircleDragHandler : s4dtd.IBandProcessor {
        private readonly ICollection<s4dtd.InputTrigger> triggers;
        private readonly s4ge.BandContext context;
        private readonly s4gvg.BandSettings settings;

        private readonly LogAxisScale scale;
        private readonly CurveShape localTransform;

        private readonly s4dtd.IRegionShape shape;

        private readonly string mode;
        private string label;

        /// <summary>
        ///   Initializes a new instance of the <see cref="CircleDragHandler" />
        ///   class.
        /// </summary>
        /// <param name="mode">
        ///   The operation mode.
        ///   <c>Right</c> for scaling the right side, <c>Left</c> for
        ///   the left side.
        /// </param>
        internal CircleDragHandler(s4ge.BandContext context,
            s4gvg.BandSettings settings,
            LogAxisScale scale,
            CurvePoints points,
            s4dtg.Anchor anchor,
            string mode,
            object tag) {
            this.triggers = new List<s4dtd.InputTrigger>();
            this.localTransform = new CurveShape();

            this.context = context;
            this.settings = settings;
            this.scale = scale;
            this.Label = "FilterA";
            // Mode is checked only in CalculatePosition, so a value other than "Right" or "Left"
            // constructs without error but throws InvalidOperationException on the first drag
            // move.
            this.mode = mode;

            var d2s_right_half = new s4dtd.InputTrigger(
                "FilterCircle dragable",
                s4dtd.MouseButton.Drag);

            this.triggers.Add(d2s_right_half);

            // The radius is the X of the first point, so points needs at least one entry.
            var circle_radius = points[0].X;

            // The region spans from (-r, -r) to (r, r); with r = 5 it is a 10 by 10 square centred
            // on the anchor.
            this.shape = new s4dtd.DragRegion(

                new Rect2(
                    new CurvePoint(-circle_radius, -circle_radius),
                    new CurvePoint(circle_radius, circle_radius)),
                anchor,
                0.0,
                s4dtg.Anchor.Center);
        }
        private string Label {
            get => this.label;
            set => this.label = value;
        }

        #region IBandProcessor Members

        public ICollection<s4dtd.InputTrigger> Triggers => this.triggers;

        public void OnUpdate(CurveShape transform) {
            // do nothing.
        }

        public CurveShape Transform => this.localTransform;

        public s4dtd.IRegionShape Shape => this.shape;

        public void OnPressed(CurveShape transform, CurvePoint point) {
        }

        public void OnReleased(CurveShape transform, CurvePoint point) {
        }

        public void OnCancelled(CurveShape transform, CurvePoint point) {
        }

        public void OnDragStarted(CurveShape transform, CurvePoint point) {
        }

        public void OnLeft(CurveShape transform, CurvePoint point) {
        }

        public void MarkDirty(CurveShape transform, CurvePoint point) {
            this.settings.Selected = true;
        }

        public void ApplyDragPosition(CurveShape transform, CurvePoint point) {
            // The screen point is mapped into the band's local coordinates first, so the
            // comparison below happens in the same space as HzToPosition.
            var cursor_pos = this.context.ToLocal(point);
            double filter_a_pos = this.CalculatePosition(cursor_pos.X);
            // Only QFactor changes during a drag; Frequency and Selected are left as they are.
            this.settings.QFactor = filter_a_pos;
        }

        public void OnHovered(CurveShape transform, CurvePoint point) {
        }
        #endregion

        /// <summary>
        ///   Calculates the actual position on the x-axis for the circle.
        /// </summary>
        /// <param name="position">
        ///   The position on the abscissa.
        /// </param>
        private double CalculatePosition(double position) {
            double result, translated_position;
            // The band's current frequency, mapped to an x-axis position, is the fixed wall the
            // distance is measured from.
            double current_wall_left = this.scale.HzToPosition(this.settings.Frequency);

            // With the wall at 100 and the cursor at 130, "Right" gives 30 and "Left" gives -30,
            // which the clamp below turns into 0.
            switch (this.mode) {
            case ("Right"):
                translated_position = position - current_wall_left;
                break;
            case ("Left"):
                translated_position = current_wall_left - position;
                break;
            default:
                throw new InvalidOperationException();
            }

            // A cursor on the wrong side of the wall gives zero, not a negative distance, before
            // the reciprocal conversion.
            translated_position = translated_position > 0.0 ? translated_position : 0.0;
            result = LogAxisScale.FromReciprocal(translated_position);

            return result;
        }
    }
}
