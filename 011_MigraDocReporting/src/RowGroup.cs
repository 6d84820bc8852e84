using System.Collections.Generic;

namespace MigraDocReporting
{
    /// <summary>
    /// This type of report content offers a data structure to represent a report paragraph. To add content
    /// the <see cref="AddRow(TextParagraph)"/> method can be used.
    /// </summary>
    public class RowGroup : ReportElement
    {
        /// <summary>
        /// The list passed to the constructor is kept by reference, so AddRow also changes the
        /// caller's list.
        /// </summary>
        readonly IList<TextParagraph> rows;

        /// <summary>
        /// Initializes a new instance of the type <see cref="RowGroup"/>.
        /// </summary>
        /// <param name="elements">Sequence of the paragraph elements.</param>
        public RowGroup(IList<TextParagraph>  elements)
        {
            rows = elements;
        }
        /// <summary>
        /// Initializes a new instance of the type <see cref="RowGroup"/>.
        /// </summary>
        public RowGroup()
        {
            rows = new List<TextParagraph>();
        }

        /// <summary>
        /// Adds a new element to the end of the report paragraph.
        /// </summary>
        /// <param name="element">Is the paragraph element to add.</param>
        public void AddRow(TextParagraph element) 
        {
            rows.Add(element);
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            // The whole list goes to the renderer in one call.
            visitor.AddParagraphs(rows);
        }
    }
}
