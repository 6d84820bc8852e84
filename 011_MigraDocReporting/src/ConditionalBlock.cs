/*
 * Report element that writes the content items of its condition source only when the tag filter
 * allows that source; otherwise it writes nothing.
 */
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    public class ConditionalBlock : ReportElement
    {
        ReportSource condition;

        public ConditionalBlock(ReportSource argAnnotation)
        {
            this.condition = argAnnotation;
        }

        public ReportSource Condition
        {
            get
            {

                return condition;
            }
            set
            {

                condition = value;
            }
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            // Each content item is cast to ReportElement, so an item of any other type throws
            // InvalidCastException here.
            if (render.IsAllowed(condition))
            {
                foreach (var element in condition.GetContentItems())
                {
                    ((ReportElement)element).WriteContent(visitor, report, render);
                }
            }
        }
    }
}
