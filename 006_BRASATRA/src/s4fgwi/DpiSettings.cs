using s4syui = BRASATRA.Sync.UI.Interfaces;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// Exported through MEF so importers can take this concrete type directly.
    /// </summary>
    [Export]
    public class DpiSettings : IDpiSettings
    {
        /// <summary>
        /// The DPI the layouts were made for; the property below always returns it unchanged.
        /// </summary>
        private const int DESIGN_DPI = 96;      

        public int DesignDpi {
            get { return DESIGN_DPI; }
        }
    }
}
