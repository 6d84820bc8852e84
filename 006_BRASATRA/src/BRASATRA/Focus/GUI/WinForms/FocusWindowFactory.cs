/*
 * Exported through MEF, this factory builds a new FocusWindow on each Create call. It passes along
 * the unit system manager injected into its constructor.
 */
using System;
using s4fgi= BRASATRA.Focus.GUI.Interfaces;
using System.ComponentModel.Composition;
using s4un = BRASATRA.Units;
using s4fgwi= BRASATRA.Focus.GUI.WinForms;

namespace BRASATRA.Focus.GUI.WinForms
    {
    [Export]
    public class FocusWindowFactory:s4fgi.IFocusWindowFactory 
        {
        private readonly s4un.IUnitSystemManager unitSystemManager;
        [ImportingConstructor]
        public FocusWindowFactory(s4un.IUnitSystemManager unitSystemManager)
        {
            // Failing at construction keeps a null manager from reaching any FocusWindow that
            // Create later builds.
            if (unitSystemManager is null) throw new ArgumentNullException(nameof(unitSystemManager));
            this.unitSystemManager = unitSystemManager;
        }
        /// <summary>
        /// Nothing is cached: each call returns a distinct window, and all of them share the one
        /// manager held in the field.
        /// </summary>
        public s4fgi.IFocusWindow Create()
            {
            return new FocusWindow(unitSystemManager);
            }
        }
    }
