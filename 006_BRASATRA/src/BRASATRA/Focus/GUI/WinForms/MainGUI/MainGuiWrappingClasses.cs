/*
 * Pairs each main-window marker interface with a WinForms control by subclassing that control, so
 * GuiFactory can return a real control that still satisfies the interface asked for. The classes
 * add nothing but the interface, apart from the panel, whose constructor docks the content it is
 * given to fill it.
 */
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms.MainGUI
{
    // The WinForms controls that GuiFactory builds for the main window's interfaces: each is the
    // plain WinForms control of its kind.
    public class IToolStripButtonWrappingClass : ToolStripButton, IToolStripButtonInterface { }
    public class IToolStripLabelWrappingClass : ToolStripLabel, IToolStripLabelInterface { }
    public class IToolStripSplitButtonWrappingClass : ToolStripSplitButton, IToolStripSplitButtonInterface { }
    public class IToolStripDropDownButtonWrappingClass : ToolStripDropDownButton, IToolStripDropDownButtonInterface { }
    public class IToolStripWrappingClass : ToolStrip, IToolStripInterface { }
    /// <summary>
    /// The minimizing status bar control is a plain Panel here, with no behaviour of its own.
    /// </summary>
    public class IMinimizingStatusBarControlWrappingClass : Panel, IMinimizingStatusBarControlInterface { }
    public class IStatusStripWrappingClass : StatusStrip, IStatusStripInterface { }
    /// <summary>
    /// Derives from the StatusBar control, not StatusStrip, which has its own class above.
    /// </summary>
    public class IStatusBarWrappingClass : StatusBar, IStatusBarInterface { }
    public class IToolStripStatusLabelWrappingClass : ToolStripStatusLabel, IToolStripStatusLabelInterface { }
    public class IToolStripProgressBarWrappingClass : ToolStripProgressBar, IToolStripProgressBarInterface { }
    public class IMenuStripWrappingClass : MenuStrip, IMenuStripInterface { }
    public class IToolStripMenuItemWrappingClass : ToolStripMenuItem, IToolStripMenuItemInterface { }
    public class ISeparatorWrappingClass : ToolStripSeparator, ISeparatorInterface { }
    public class IToolStripComboBoxWrappingClass : ToolStripComboBox, IToolStripComboBoxInterface { }

    /// <summary>
    /// A panel that shows the given content filling it; null gives an empty panel.
    /// </summary>
    public class IPanelWrappingClass : Panel, IPanelInterface
    {
        public IPanelWrappingClass(Control content)
        {
            if (content != null)
            {
                // Docked before it is added, so the content fills the panel from its first layout;
                // adding a control that already has a parent moves it here from the old one.
                content.Dock = DockStyle.Fill;
                this.Controls.Add(content);
            }
        }
    }
}
