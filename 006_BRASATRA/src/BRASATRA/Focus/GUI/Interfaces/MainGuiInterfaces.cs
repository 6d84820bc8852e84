using System;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>
    /// Builds the main window's controls by interface type (GuiFactory).
    /// </summary>
    public interface IGuiFactoryInterface
    {
        object CreateGUIObject(Type guiType);
        IDockingHostInterface CreateDockingHost(string text, string guid);
        IOptimizationControlInterface CreateOptimizationForm();
    }

    /// <summary>
    /// A dockable window hosting one view (s4fgwi.DockingHost).
    /// </summary>
    public interface IDockingHostInterface
    {
        /// <summary>Hosts the view (a Control), replacing the previous one.</summary>
        void SetView(object view);
        /// <summary>The host window itself.</summary>
        object GetWindow();
        /// <summary>Sets the window's title.</summary>
        void SetTitle(string text);
    }

    // The main-window controls that GuiFactory builds; each is implemented by a WinForms control
    // in BRASATRA.Focus.GUI.WinForms.MainGUI.
    public interface IToolStripButtonInterface { }
    public interface IToolStripLabelInterface { }
    public interface IToolStripSplitButtonInterface { }
    public interface IToolStripDropDownButtonInterface { }
    public interface IToolStripInterface { }
    public interface IMinimizingStatusBarControlInterface { }
    public interface IStatusStripInterface { }
    public interface IStatusBarInterface { }
    public interface IToolStripStatusLabelInterface { }
    public interface IToolStripProgressBarInterface { }
    public interface IMenuStripInterface { }
    public interface IToolStripMenuItemInterface { }
    public interface ISeparatorInterface { }
    public interface IToolStripComboBoxInterface { }
    public interface IPanelInterface { }
}
