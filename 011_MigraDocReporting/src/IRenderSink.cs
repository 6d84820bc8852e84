/*
 * Internal output target for breaks, paragraphs, aligned runs, images referenced by file name with
 * a scale, and tables, plus a query for the current scale.
 */
using System.Collections.Generic;

namespace MigraDocReporting
{
    internal interface IRenderSink
    {
        void AddBreak(int count);
        void AddBreak();
        void AddParagraphs(IList<TextParagraph> paragraphs);
        void AddSpans(IList<TextRun> spans, TextAlignment alignment);
        void AddImage(string filename, string annotation, double scale);
        void AddTable(TableGrid style);
        double GetScale();
    }
}
