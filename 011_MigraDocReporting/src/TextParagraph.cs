using System.Collections.Generic;
using System.Linq;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Offers a data structure to represent a paragraph element like text. 
    /// </summary>
    public class TextParagraph : ReportElement
    {
        readonly List<TextRun> runs;

        /// <summary>
        /// Initializes a new instance of the type <see cref="TextParagraph"/>.
        /// </summary>
        /// <param name="element">Is an text.</param>
        public TextParagraph(IList<TextRun> element)
        {
            // The runs are copied into a new list, so later changes to the caller's list do not
            // show up here.
            runs = element.ToList();
        }

        /// <summary>
        /// Set or gets the alignment of a single element.
        /// </summary>
        public TextAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        /// <summary>
        /// The live list; changes made through it affect the rendered output.
        /// </summary>
        internal List<TextRun> Runs { get { return runs;} }

        private TextAlignment alignment;

        /// <summary>
        /// Adds a text piece to the current element.
        /// </summary>
        /// <param name="text">Is the text model to add.</param>
        public void AddRun(TextRun text) 
        {
            runs.Add(text);
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            // Every run of the paragraph shares this single alignment.
            visitor.AddSpans(runs, alignment);
        }
    }
}
