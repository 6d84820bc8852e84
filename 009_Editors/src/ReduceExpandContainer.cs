/*
 * Lays an equalizer's master control and its filter controls side by side in panels, in either a
 * compact layout of viewers or an expanded layout of editors. Each Show method first replaces the
 * master panel's content, then the filter panel's content, and then sets its own height from the
 * first filter control. Only the expanded path resizes the filter panel, moves the expand/reduce
 * panel and recomputes the total width; the compact path leaves those from the previous layout.
 * Items arrive as plain objects and are cast with as, so callers must pass MasterViewer,
 * MasterEditor, FilterViewer or FilterEditor instances.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Editors;

using BRASATRA.GUI.VirtualEQ.WinFormsGui;

namespace Editors
{
    /// <summary>
    /// Class used to display the master and filter <see cref="Control"/>s
    /// of an equalizer in a reduced or expanded layout.
    /// </summary>
    public class ReduceExpandContainer : UserControl, IContainerView2
    {
        /// <summary>
        /// Height of the area in which a MasterViewer is vertically centered.
        /// </summary>
        private const int MasterAreaHeight = 83;
        private Panel _panelMaster;
        private Panel _panelFilterEditorLabels;
        private Panel _panelFilter;
        private Panel _panelExpandReduce;
        /// <summary>
        /// Created once and added to its panel in the constructor. Each layout shows or hides only
        /// that panel.
        /// </summary>
        private readonly FilterEditorLabels _filterEditorLabels = new FilterEditorLabels();
        private IContainer components = null;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public ReduceExpandContainer()
        {
            this.InitializeComponent();
            _panelFilterEditorLabels.Controls.Add(_filterEditorLabels);
        }

        #region IContainerView2 implementation

        public void ShowExpandedLayout(object masterEditor, IList<object> filterEditors)
        {
            this.SetMasterEditor(masterEditor);
            this.SetExpandedFilters(filterEditors);
            // Height comes from the first filter control, so the list must hold at least one
            // editor; on an empty list Controls[0] throws.
            this.Height = _panelFilter.Controls[0].Height;
        }

        public void ShowCompactLayout(object masterViewer, IList<object> filterViewers)
        {
            this.SetMasterViewer(masterViewer);
            this.SetCompactFilters(filterViewers);
            // The same rule applies here: at least one viewer is required.
            this.Height = _panelFilter.Controls[0].Height;
        }

        public object GetControl()
        {
            return this;
        }

        public void SetMasterViewer(object viewer)
        {
            _panelMaster.Controls.Clear();
            // A non-MasterViewer argument yields null here, and the next line would throw
            // NullReferenceException.
            MasterViewer masterViewer = viewer as MasterViewer;
            // For example, a 40-pixel viewer gets top = 41 - 20 = 21 within the 83-pixel area.
            int top = CenterOffset(MasterAreaHeight, masterViewer.Height);
            masterViewer.Location = new Point(_panelMaster.Location.X, top);
            _panelMaster.Controls.Add(masterViewer);
            _panelMaster.Height = masterViewer.Height;
        }

        public void SetMasterEditor(object editor)
        {
            _panelMaster.Controls.Clear();
            MasterEditor masterEditor = editor as MasterEditor;
            // Unlike a viewer, the editor keeps its own location and is not centered.
            _panelMaster.Controls.Add(masterEditor);
            _panelMaster.Height = masterEditor.Height;
        }

        /// <summary>
        /// Arranges the <paramref name="filterViewers"/> <see cref="Control"/>s going
        /// from left to right and hides the filter editor labels.
        /// </summary>
        /// <param name="filterViewers">
        /// List of <see cref="Control"/>s
        /// </param>
        public void SetCompactFilters(IList<object> filterViewers)
        {
            _panelFilterEditorLabels.Visible = false;
            _panelFilter.Controls.Clear();
            // Running x offset. For viewers 60 pixels wide, they land at 0 and 60, and left ends
            // at 120.
            int left = 0;
            foreach (object item in filterViewers)
            {
                FilterViewer filterViewer = item as FilterViewer;
                filterViewer.Location = new Point(left, 0);
                _panelFilter.Controls.Add(filterViewer);
                left += filterViewer.Width;
            }
        }

        /// <summary>
        /// Arranges the <paramref name="filterEditors"/> <see cref="Control"/>s going
        /// from left to right, shows the filter editor labels and sets the
        /// width of the filter panel to the total width plus 10 pixels.
        /// </summary>
        /// <param name="filterEditors">List of <see cref="Control"/>s</param>
        public void SetExpandedFilters(IList<object> filterEditors)
        {
            _panelFilterEditorLabels.Visible = true;
            _panelFilter.Controls.Clear();
            int left =  0;
            foreach (object item in filterEditors)
            {
                FilterEditor filterEditor = item as FilterEditor;
                filterEditor.Location = new Point(left, 0);
                _panelFilter.Controls.Add(filterEditor);
                left += filterEditor.Width ;
            }
            // Total editor width plus a 10-pixel margin. For example, three 80-pixel editors give
            // 250.
            _panelFilter.Width = left + 10;
            // Places the expand/reduce panel directly after the master, label and filter panels.
            _panelExpandReduce.Location = new Point(_panelMaster.Width + _panelFilterEditorLabels.Width + _panelFilter.Width, 0);
            this.Width = _panelMaster.Width + _panelFilterEditorLabels.Width + _panelFilter.Width + _panelExpandReduce.Width;
        }

        #endregion IContainerView2 implementation

        private static int CenterOffset(int outer, int inner)
        {
            // Each value is halved with integer division before subtracting, so 83 and 40 give 41
            // - 20 = 21. The result is negative when inner is taller than outer.
            return outer/2 - inner/2;
        }

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The base class disposes the child
            // panels.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four panels, applies their bounds from this type's resources and adds them.
        /// Layout resumes without a forced layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new
                              ComponentResourceManager(typeof(ReduceExpandContainer));
            _panelMaster = new Panel();
            _panelFilterEditorLabels = new Panel();
            _panelFilter = new Panel();
            _panelExpandReduce = new Panel();
            this.SuspendLayout();
            resources.ApplyResources(_panelMaster, "_panelMaster");
            _panelMaster.Name = "_panelMaster";
            resources.ApplyResources(_panelFilterEditorLabels, "_panelFilterEditorLabels");
            _panelFilterEditorLabels.Name = "_panelFilterEditorLabels";
            resources.ApplyResources(_panelFilter, "_panelFilter");
            _panelFilter.Name = "_panelFilter";
            resources.ApplyResources(_panelExpandReduce, "_panelExpandReduce");
            _panelExpandReduce.Name = "_panelExpandReduce";
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(_panelExpandReduce);
            this.Controls.Add(_panelFilter);
            this.Controls.Add(_panelFilterEditorLabels);
            this.Controls.Add(_panelMaster);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "ReduceExpandContainer";
            this.ResumeLayout(false);
        }
    }
}
