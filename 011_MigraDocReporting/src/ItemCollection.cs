/*
 * Ordered list of report elements, used for the two column parts of a section block. Its overloads
 * accept only four element types.
 */
using System.Collections.Generic;
using BRASATRA.Report.ReportModel;


namespace MigraDocReporting
{
    public class ItemCollection
    {
        internal List<IElement> Items { get { return items; }  }
        private readonly List<IElement> items = new List<IElement>();

        public void Add(RowGroup paragraph) 
        { 
            // The cast to IElement throws InvalidCastException if the argument's runtime type does
            // not implement that interface.
            items.Add((IElement)paragraph);
        }

        public void Add(TextParagraph table)
        {
            items.Add((IElement)table);
        }

        public void Add(ImageElement image)
        {
            items.Add((IElement)image);
        }

        public void Add(TableElement content)
        {
            items.Add((IElement)content);
        }

        public ItemCollection()
        {
        }

    }
}
