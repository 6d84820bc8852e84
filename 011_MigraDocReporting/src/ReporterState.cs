/*
 * Abstract base for every reporter state, joining s4ob.ReporterBase with the renderer interface.
 * All renderer members are abstract, so each concrete state decides per call whether to write,
 * switch state or throw. OnSetup, OnTeardown and ChangeState, which the states use, are not
 * declared here.
 */
using System.Drawing;
using System.IO;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    internal abstract class ReporterState : s4ob.ReporterBase, IReportRenderer
    {
        public abstract void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs);
        public abstract void Finish();
        public abstract void AddSpans(System.Collections.Generic.IList<TextRun> runs, TextAlignment alignment);
        public abstract void AddImage(Image image, string caption);
        public abstract void AddImage(Image image, string caption, float scale);
        public abstract void AddHeading(System.Collections.Generic.IList<int> numbers, string text);
        public abstract void AddTable(TableGrid grid);
        public abstract void AddSpacing(int height);
        public abstract void BeginTwoColumns(double ratio);
        public abstract bool IsStarted();
        public abstract void EndColumns();
        public abstract bool Begin(ReportDefinition definition, PageContent content);
        public abstract bool IsReady();
        public abstract void BeginCell();
        public abstract SaveResult Save(string path);
        public abstract MemoryStream SaveToStream();

    }
}
