using System;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// Tree view that ignores double clicks.
    /// </summary>
    internal class SidebarTreeView : TreeView
    {
        public SidebarTreeView()
        {
        }

        /// <summary>
        /// Swallows the left-button double click message before the base tree view sees it, so a
        /// double click never toggles or activates a node.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //This disables double click.
            if (m.Msg == 0x203)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
