/*
 * Public contract for a report output backend, implemented here by HtmlReporter. A caller starts
 * it with Begin, then adds paragraphs, runs, images, headings, tables and spacing. Content can be
 * placed in side-by-side cells with BeginTwoColumns, BeginCell and EndColumns. The result is then
 * written to a file or a memory stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace MigraDocReporting
{
    public interface IReportRenderer
    {
        bool IsStarted();
        bool Begin(ReportDefinition definition, PageContent content);
        bool IsReady();
        SaveResult Save(string filename);
        MemoryStream SaveToStream();
        void AddParagraphs(IList<TextParagraph> paragraphs);
        void Finish();
        void AddSpans(IList<TextRun> spans, TextAlignment alignment);
        void AddImage(Image image, string annotation);
        void AddImage(Image image, string annotation, float scale);
        void AddHeading(IList<int> levels, string text);
        void AddTable(TableGrid table);
        void AddSpacing(int spacing);
        void BeginTwoColumns(double width);
        void EndColumns();
        void BeginCell();
    }
}
