/*
 * Hosts ToolStripItems supplied by the caller in a flow-layout tool strip that does not overflow
 * and that sizes the control automatically. Setting the items and setting the separator positions
 * each rebuild the strip from scratch, so the two calls can come in either order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class ToolbarControl : UserControl, IToolbar
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        private IEnumerable<int> separatorPositions = new List<int>();
        private IEnumerable<ToolStripItem> toolbarItems = new List<ToolStripItem>();

        public ToolbarControl()
        {
            InitializeComponent();
        }

        public object GetToolbarControl()
        {
            return this;
        }

        public void InitializeWithToolbarItems(IEnumerable<object> items)
        {
            // The cast is deferred: the items are enumerated and cast again on every rebuild, and
            // an element that is not a ToolStripItem throws at that point.
            toolbarItems = from itm in items select (ToolStripItem)itm;
            InitializeToolStrip();
        }

        private void InitializeToolStrip()
        {
            //We recreate the items list, and refill the toolstrip.
            toolStrip.Items.Clear();
            List<ToolStripItem> itemsForToolstrip = new List<ToolStripItem>();
            int index = 0;
            foreach (ToolStripItem item in toolbarItems)
            {
                // Positions count toolbar items only, not separators. With items A, B, C and
                // positions {1}, the strip reads A, separator, B, C; a position past the last item
                // adds nothing.
                if (separatorPositions.Contains(index))
                {
                    itemsForToolstrip.Add(new ToolStripSeparator());
                }

                itemsForToolstrip.Add(item);
                ++index;
            }
            toolStrip.Items.AddRange(itemsForToolstrip.ToArray());
        }

        //Toolbar separator are separating icons in the toolbar.
        public void SetToolbarSeparatorPositions(IEnumerable<int> positions)
        {
            separatorPositions = positions;
            InitializeToolStrip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip = new ToolStrip();
            SuspendLayout();
            //
            // toolstrip
            //
            toolStrip.CanOverflow = false;
            toolStrip.Dock = DockStyle.None;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStrip.Location = new Point(0, 0);
            toolStrip.Name = "toolStrip";
            toolStrip.RenderMode = ToolStripRenderMode.System;
            toolStrip.Size = new Size(32, 19);
            toolStrip.TabIndex = 0;
            toolStrip.Text = "toolStrip";
            //
            // me
            //
            AutoScaleDimensions = new SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(toolStrip);
            DoubleBuffered = true;
            Name = "Toolbar";
            Size = new Size(32, 19);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
