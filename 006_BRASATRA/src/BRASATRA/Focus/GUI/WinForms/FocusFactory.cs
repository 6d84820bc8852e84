/*
 * Exported through MEF, this factory builds a new FocusTab on each Create call. It hands every tab
 * the same unit system manager that was injected into its constructor.
 */
using System;
using System.ComponentModel.Composition;
using s4un = BRASATRA.Units;
using s4fgwi = BRASATRA.Focus.GUI.WinForms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
namespace BRASATRA.Focus.GUI.WinForms
{
    [Export]
    public class FocusFactory : s4fgi.IFocusFactory
    {
        private readonly s4un.IUnitSystemManager unitSystemManager;
        [ImportingConstructor]
        public FocusFactory(s4un.IUnitSystemManager unitSystemManager)
        {
            // Rejecting null here, at composition time, means Create never builds a FocusTab
            // without a manager.
            if (unitSystemManager is null) throw new ArgumentNullException(nameof(unitSystemManager));
            this.unitSystemManager = unitSystemManager;
        }
        public s4fgi.IFocus Create()
        {
            return new FocusTab(unitSystemManager);
        }
    }
}
