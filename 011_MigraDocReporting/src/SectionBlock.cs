using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Two-column block: header items fill the first column, footer items the second, split by
    /// masterToDetail.
    /// </summary>
    public class SectionBlock : ReportElement
    {
        readonly double masterToDetail;
        ItemCollection headerItems;
        ItemCollection footerItems;

        /// <summary>
        /// The parameter masterToDetail indicates the prozentual width of the master part of your report.
        /// </summary>
        /// <param name="masterToDetail">It measures the amount of the master part in your report in prozent. So its value should be between 0 and 100.</param>
        public SectionBlock(double masterToDetail)
        {
            this.masterToDetail = masterToDetail;
            headerItems = new ItemCollection();
            footerItems = new ItemCollection();
        }

        /// <summary>
        /// This is the master part of a master to detail report.
        /// </summary>
        public ItemCollection HeaderItems
        {
            get { return headerItems; }
            set { headerItems = value; }
        }

        /// <summary>
        /// This is the detail part of a master to detail report.
        /// </summary>
        public ItemCollection FooterItems
        {
            get { return footerItems; }
            set { footerItems = value; }
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            // The order of calls is fixed: items written before BeginCell land in the first
            // column, items after it in the second, and EndColumns closes the block.
            visitor.BeginTwoColumns(masterToDetail);
            // Every item is cast to ReportElement, so an IElement that is not a ReportElement
            // throws InvalidCastException here.
            foreach (var element in headerItems.Items)
            {
                ((ReportElement)element).WriteContent(visitor, report, render);
            }
            visitor.BeginCell();

            foreach (var element in footerItems.Items)
            {
                ((ReportElement)element).WriteContent(visitor, report, render);
            }
            visitor.EndColumns();
        }
    }
}
