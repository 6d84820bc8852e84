/*
 * Builds WinForms implementations of the GUI interfaces on request. The constructor fills a table
 * that maps each supported interface type to a delegate creating a fresh wrapper, and
 * CreateGUIObject looks a type up in that table and runs its delegate. Docking hosts and the
 * optimization form have their own dedicated methods. No instance is cached, so every successful
 * call returns a new object.
 */
using System;
using System.Windows.Forms;

using DockingHostWrappingClass = s4fgwi.DockingHost;

using BRASATRA.Focus.GUI;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms.MainGUI;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class GuiFactory : IGuiFactoryInterface
    {
        /// <summary>
        /// Keyed by the exact requested interface Type, so asking for a concrete class or a derived
        /// interface finds no entry. It is filled only in the constructor.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Type, System.Func<object>> constructors = new System.Collections.Generic.Dictionary<Type, Func<object>>();
        /// <summary>
        /// Each Add uses a distinct key; adding the same type twice would make Dictionary.Add throw
        /// ArgumentException, and the factory could not be constructed.
        /// </summary>
        public GuiFactory()
        {
            this.constructors.Add(typeof(IToolStripButtonInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripButtonWrappingClass());
            this.constructors.Add(typeof(IToolStripLabelInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripLabelWrappingClass());
            this.constructors.Add(typeof(IToolStripSplitButtonInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripSplitButtonWrappingClass());
            this.constructors.Add(typeof(IToolStripDropDownButtonInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripDropDownButtonWrappingClass());
            this.constructors.Add(typeof(IToolStripInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripWrappingClass());
            this.constructors.Add(typeof(IMinimizingStatusBarControlInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IMinimizingStatusBarControlWrappingClass());
            // Registered so the type counts as known, but invoking it always throws, because a
            // docking host needs the guid and text that only CreateDockingHost receives.
            this.constructors.Add(typeof(IDockingHostInterface), () => { throw new System.Exception("Please use CreateDockingHost method to create this object"); });
            this.constructors.Add(typeof(IStatusStripInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IStatusStripWrappingClass());
            this.constructors.Add(typeof(IStatusBarInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IStatusBarWrappingClass());
            this.constructors.Add(typeof(IToolStripStatusLabelInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripStatusLabelWrappingClass());
            this.constructors.Add(typeof(IToolStripProgressBarInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripProgressBarWrappingClass());
            this.constructors.Add(typeof(IMenuStripInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IMenuStripWrappingClass());
            this.constructors.Add(typeof(IToolStripMenuItemInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripMenuItemWrappingClass());
            this.constructors.Add(typeof(ISeparatorInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.ISeparatorWrappingClass());
            this.constructors.Add(typeof(IToolStripComboBoxInterface), () => new BRASATRA.Focus.GUI.WinForms.MainGUI.IToolStripComboBoxWrappingClass());
            this.constructors.Add(typeof(IPanelInterface), () => new IPanelWrappingClass(null));

        }

        public IOptimizationControlInterface CreateOptimizationForm()
        {
            return new BRASATRA.Focus.GUI.WinForms.OptimizationForm();
        }

        /// <summary>
        /// Unregistered types throw before the lookup, giving a message that names the type instead
        /// of a KeyNotFoundException. For example, typeof(IToolStripInterface) returns a new
        /// IToolStripWrappingClass, while typeof(IDockingHostInterface) passes the check and throws
        /// from its delegate.
        /// </summary>
        public object CreateGUIObject(Type guiType)
        {
            if (!this.constructors.ContainsKey(guiType))
            {
                throw new Exception("Cannot create unknown GUI-Control: " + guiType);
            }
            return this.constructors[guiType]();
        }

        public IDockingHostInterface CreateDockingHost(string text, string guid)
        {
            // The guid goes to the constructor, and Text is assigned right after construction
            // through the object initializer.
            return new DockingHostWrappingClass(guid) { Text = text };
        }
    }
}
