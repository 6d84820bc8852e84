/*
 * Kinds of text run; HtmlWriter uses each name as a CSS class.
 */
namespace BRASATRA.Report.ReportModel
{
    public enum TextType
    {
        Default = 0,
        Highlighted = 1,
        Annotation = 2
    }
}
