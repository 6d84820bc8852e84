/*
 * Declares an enum naming three font families as symbolic values.
 */
using System.Drawing.Text;

namespace BRASATRA.Report.Styles
{
    /// <summary>
    /// Underlying values follow declaration order: Arial 0, TimesNewRoman 1, Verdana 2.
    /// </summary>
    public enum Fonts { Arial, TimesNewRoman, Verdana }
}
