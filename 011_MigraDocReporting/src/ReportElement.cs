using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>Represents an element that can be used in the report.</summary>
    /// <remarks>Derives from <see cref="IElement" />.</remarks>
    public abstract class ReportElement : IElement
    {
        /// <summary>Applies a strategy to show the content of the report element in the report output.</summary>
        /// <param name="reporter">The reporter that is used to generate the report.</param>
        /// <param name="index">A mechanism to number the elements of the report.</param>
        /// <param name="tagFilter">A system to determine which elements are to be shown.</param>
        internal abstract void WriteContent(IReportRenderer reporter, NumberingState index, TagFilter tagFilter);

        /// <summary>Gets the report element.</summary>
        /// <value>The report element.</value>
        public ReportElement Style
        {
            get
            {
                // Returns this same instance, not a copy.
                return this;
            }
        }
    }
}
