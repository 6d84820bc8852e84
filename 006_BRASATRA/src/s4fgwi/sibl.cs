using s4syui = BRASATRA.Sync.UI.Interfaces;
using BRASATRA.Drawing.TwoD.WinFormsGui;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;

namespace s4fgwi
{
    /// <summary>
    /// Exported factory whose uysm returns a new sicn on every call.
    /// </summary>
    [Export]
    public class sibl : s4fgi.hxxj
    {
        public s4fgi.hxxm uysm()
        {
            return new sicn();
        }
    }
}
