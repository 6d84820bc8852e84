using s4syui = BRASATRA.Sync.UI.Interfaces;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// Exported through MEF so importers can take this concrete type directly.
    /// </summary>
    [Export]
    public class sibj : sibo
    {
        /// <summary>
        /// Fixed button height in pixels; the property below always returns it unchanged.
        /// </summary>
        private const int BUTTON_HEIGHT = 96;      

        public int tnuh {
            get { return BUTTON_HEIGHT; }
        }
    }
}
