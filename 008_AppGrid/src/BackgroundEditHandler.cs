/*
 * Gives a canvas controller a background region that responds to left and right mouse clicks. The
 * constructor builds a drag region from the given bounds and anchor and registers the two click
 * triggers. MarkDirty is the only callback with a body: it clears Selected on every band of the
 * canvas. Unlike the drag handlers, Shape has a setter, so callers can replace the region after
 * construction.
 */
using System.Collections.Generic;

namespace App.Grid {
    internal class BackgroundEditHandler : s4dtd.IBandProcessor {
        private readonly ICollection<s4dtd.InputTrigger> triggers;
        private readonly s4gvm.Canvas canvas;
        private readonly CurveShape transform;
        private s4dtd.IRegionShape shape;
        private string label;

        /// <summary>
        /// The canvas is kept so MarkDirty can reach its bands; bounds and anchor only shape the
        /// region, and tag is accepted but not stored.
        /// </summary>
        internal BackgroundEditHandler(s4gvm.Canvas canvas,
            Rect2 bounds,
            s4dtg.Anchor anchor,
            object tag) {

            this.canvas = canvas;
            this.transform = new CurveShape();
            this.Label = "BackgroundEdit";

            // Two triggers are registered, one per mouse button, so either click on the background
            // reaches this processor.
            this.triggers = new List<s4dtd.InputTrigger>();
            var left_button = new s4dtd.InputTrigger(
                "LeftClick",
                s4dtd.MouseButton.Left);

            var right_button = new s4dtd.InputTrigger(
                "RightClick",
                s4dtd.MouseButton.Right);

            this.triggers.Add(left_button);
            this.triggers.Add(right_button);

            // The local is named for the plot depth and is passed as zero in the third DragRegion
            // argument.
            var graphic_plot_depth = 0;
            this.shape = new s4dtd.DragRegion(
                bounds,

                anchor,
                graphic_plot_depth,
                s4dtg.Anchor.Center);
        }

        private string Label { get => label; set => label = value; }

        #region IBandProcessor Members

        public ICollection<s4dtd.InputTrigger> Triggers => this.triggers;

        public void OnUpdate(CurveShape transform) {
        }

        public CurveShape Transform => this.transform;

        public s4dtd.IRegionShape Shape {
            get => this.shape;
            set => this.shape = value;
        }

        public void OnDragStarted(CurveShape transform, CurvePoint point) {
        }

        public void OnPressed(CurveShape transform, CurvePoint point) {
        }

        public void MarkDirty(CurveShape transform, CurvePoint point) {
            // Clears every band's Selected flag, the opposite of the drag handlers' MarkDirty,
            // which sets Selected on their own single band.
            foreach (s4gvg.BandSettings band in this.canvas.Bands) {
                band.Selected = false;
            }
        }

        public void ApplyDragPosition(CurveShape transform, CurvePoint point) {
        }

        public void OnReleased(CurveShape transform, CurvePoint point) {
        }

        public void OnHovered(CurveShape transform, CurvePoint point) {
        }

        public void OnCancelled(CurveShape transform, CurvePoint point) {
        }

        public void OnLeft(CurveShape transform, CurvePoint point) {
        }

        #endregion
    }
}
