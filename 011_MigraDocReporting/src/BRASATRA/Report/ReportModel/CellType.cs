/*
 * Kinds of table cell; each name other than Custom becomes a CSS class such as cellWarning.
 */
namespace BRASATRA.Report.ReportModel
{
    public enum CellType
    {
        Default = 0,
        Heading = 1,
        Highlighted = 2,
        Warning = 3,
        Success = 4,
        Failure = 5,
        Custom = 6
    }
}
