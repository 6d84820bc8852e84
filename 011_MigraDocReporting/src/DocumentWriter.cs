/*
 * Writes report content into a MigraDoc document. Each Write overload builds a fresh ElementWriter
 * over a SectionContentWriter for the whole document, so calls share no writer state. Page breaks
 * go to the section captured at construction.
 */
using System.Collections.Generic;
using MigraDoc.DocumentObjectModel;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    internal class DocumentWriter
    {
        private readonly Document document;
        private readonly ReportDefinition definition;
        private readonly Section section;

        public DocumentWriter(Document pdfDocument, ReportDefinition repModel)
        {
            this.document = pdfDocument;
            this.definition = repModel;
            // Captured once; if sections are added later, AddPageBreak still targets the section
            // that was last when this writer was created.
            this.section = this.document.LastSection;
        }

        public void Write(IList<TextParagraph> ele)
        {
           var v = new ElementWriter(new SectionContentWriter(this.document, this.definition));
            v.Write(ele);
        }

        public void AddPageBreak()
        {
            this.section.AddPageBreak();
        }

        public void Write(IList<TextRun> text, TextAlignment align)
        {
            var v = new ElementWriter(new SectionContentWriter(this.document, this.definition));
            v.Write(text, align);
        }

        public void Write(string bmpFileName, string name, double scale)
        {
            var v = new ElementWriter(new SectionContentWriter(this.document, this.definition));
            v.Write(bmpFileName, name, scale);
        }

        public void Write(TableGrid matrixContentModel)
        {
            var v = new ElementWriter(new SectionContentWriter(this.document, this.definition));
            v.Write(matrixContentModel);
        }
        /// <summary>
        /// Forwards the number as a break count, with no further break after it.
        /// </summary>
        public void Write(int contentModel)
        {
            var v = new ElementWriter(new SectionContentWriter(this.document, this.definition));
            v.Write(contentModel);
        }
    }
}
