using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// This type of content is used to insert spacing into the document.
    /// </summary>
    public class Spacing : ReportElement
    {
        int amount;

        /// <summary>
        /// The amount is stored as given and passed unchanged to the renderer; it is not checked
        /// here.
        /// </summary>
        public Spacing(int amount)
        {
            Amount = amount;
        }

        public int Amount
        {
            get
            {

                return amount;
            }
            set
            {

                amount = value;
            }
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            visitor.AddSpacing(this.Amount);
        }
    }
}
