/*
 * Forwards each kind of content to an IRenderSink. Every overload except the one taking a break
 * count follows its content with one break.
 */
using System.Collections.Generic;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    class ElementWriter
    {
        private readonly IRenderSink sink;

        public ElementWriter(IRenderSink addUnnamedElement)
        {
            sink = addUnnamedElement;
        }

        public void Write(IList<TextParagraph> listOfParagraphElements)
        {
            sink.AddParagraphs(listOfParagraphElements);
            sink.AddBreak();
        }

        public void Write(IList<TextRun> listOfSingleParagraphElements, TextAlignment alignment)
        {
            sink.AddSpans(listOfSingleParagraphElements, alignment);
            sink.AddBreak();
        }

        public void Write(string bmpFileName, string name, double scale)
        {
            // The width is the sink's base scale times the requested factor; for example, a base
            // of 16 and a scale of 0.75 give 12.
            var width = sink.GetScale() * scale;

            sink.AddImage(bmpFileName, name, width);
            sink.AddBreak();
        }

        public void Write(TableGrid matrixContentModel)
        {
            sink.AddTable(matrixContentModel);
            sink.AddBreak();
        }

        public void Write(int contentModel)
        {
            // No extra AddBreak here, because the count itself is the break request.
            sink.AddBreak(contentModel);
        }
    }
}
