/*
 * Named group of report elements that writes a numbered heading for itself and then its children.
 * WriteContent calls Increment, AddHeading and Descend, writes the children, then calls Ascend.
 * The children are therefore numbered under the descended state, and the state is ascended again
 * before the following siblings are written.
 */
using System.Collections.Generic;


namespace MigraDocReporting
{
    public class ElementGroup : ReportElement, ICompositeElement, IElement
    {
        ICollection<IElement> elements;
        string label;
        public string Label { get { return label; } set { label = value; } }

        public ElementGroup()
        {
            this.elements = new List<IElement>();
            this.label = "";
        }

        public ElementGroup(string name, ICollection<IElement> element)
        {
            // The given collection is kept by reference and may be null; both Add methods create a
            // list in that case.
            this.elements = element;
            this.label = name;
        }

        public void Add(IElement element)
        {

            if (this.elements == null)
            {
                this.elements = new List<IElement>();
            }
            this.elements.Add(element);
        }

        public void Add(ICollection<IElement> elements)
        {
            if (this.elements == null)
            {
                this.elements = new List<IElement>();
            }
            foreach (var element in elements)
            {
                this.elements.Add(element);
            }
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            report.Increment();
            visitor.AddHeading(report.Snapshot, this.label);
            report.Descend();

            if (elements != null)
            {
                // Every child must derive from ReportElement, or the cast throws
                // InvalidCastException.
                foreach (var element in elements)
                {
                    ((ReportElement)element).WriteContent(visitor, report, render);
                }
            }

            report.Ascend();
        }
    }
}
