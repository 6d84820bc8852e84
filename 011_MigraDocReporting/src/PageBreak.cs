/*
 * When written, it only calls the renderer's Finish and ignores the numbering state and the
 * filter.
 */
namespace MigraDocReporting
{
    public class PageBreak : ReportElement
    {

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            visitor.Finish();
        }
    }
}
