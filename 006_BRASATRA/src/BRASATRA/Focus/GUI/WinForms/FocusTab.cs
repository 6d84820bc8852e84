using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Units;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// One main tab (an IFocus from FocusFactory). The views that later join it read their units
    /// from the shared unit system manager it holds.
    /// </summary>
    public class FocusTab : TabPage, IFocus
    {
        private readonly IUnitSystemManager unitSystemManager;

        public FocusTab(IUnitSystemManager unitSystemManager)
        {
            this.unitSystemManager = unitSystemManager;
            this.Text = "Focus";
            this.UseVisualStyleBackColor = true;
        }
    }
}
