using System.Drawing;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Units;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// The main window (an IFocusWindow from FocusWindowFactory): the tabs handed to AddFocus fill
    /// it, above a status strip built by GuiFactory. Closing it ends the message loop that shows it.
    /// </summary>
    public class FocusWindow : Form, IFocusWindow
    {
        private readonly IUnitSystemManager unitSystemManager;
        private readonly TabControl focusTabs = new TabControl();

        public FocusWindow(IUnitSystemManager unitSystemManager)
        {
            this.unitSystemManager = unitSystemManager;
            var guiFactory = new GuiFactory();
            var statusStrip = (StatusStrip)guiFactory.CreateGUIObject(typeof(IStatusStripInterface));
            var statusLabel = (ToolStripStatusLabel)guiFactory.CreateGUIObject(typeof(IToolStripStatusLabelInterface));
            statusLabel.Text = GuiStrings.ready;
            statusStrip.Items.Add(statusLabel);
            this.focusTabs.Dock = DockStyle.Fill;
            this.Controls.Add(this.focusTabs);
            this.Controls.Add(statusStrip);
            this.Text = "Focus";
            this.ClientSize = new Size(1024, 700);
        }

        public void AddFocus(IFocus focus)
        {
            this.focusTabs.TabPages.Add((TabPage)focus);
            this.focusTabs.SelectedTab = (TabPage)focus;
        }
    }
}
