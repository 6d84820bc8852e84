/*
 * Exposes the report renderer interface over three reporter states that share one RenderContext.
 * Content and save calls go to whichever state the StateHolder currently holds, starting with the
 * document state. BeginTwoColumns moves on to the table state, and BeginCell moves from there to
 * the cell state. Begin prepares all three states with the same definition and content.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    internal class MigraDocReporter : IReportRenderer
    {
        private readonly TableLayoutState tableState;
        private readonly DocumentBuildState documentState;
        private readonly MigraDocReporterState reporterState;
        private readonly s4ob.StateHolder<ReporterState> stateHolder;

        public MigraDocReporter(OutputFormat format, TempImageStore imageStore)
        {
            var context = new RenderContext(imageStore);
            documentState = new DocumentBuildState(format, context);
            tableState = new TableLayoutState(context);
            reporterState = new MigraDocReporterState(context);

            // The chain runs from the document state to the table state on BeginTwoColumns and on
            // to the reporter state on BeginCell; reporterState.Parent points back to the document
            // state.
            documentState.SetNextState(tableState);
            reporterState.Parent = documentState;
            tableState.NextState = reporterState;
            // The holder starts at the document state, so calls made before any column switch
            // reach DocumentBuildState.
            stateHolder = new s4ob.StateHolder<ReporterState>(documentState);
        }

        public void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs)
        {
            stateHolder.Current.AddParagraphs(paragraphs);
        }

        public void Finish()
        {
            stateHolder.Current.Finish();
        }

        public void AddSpans(IList<TextRun> runs, TextAlignment alignment)
        {
            stateHolder.Current.AddSpans(runs, alignment);
        }

        public void AddImage(Image image, string caption)
        {
            stateHolder.Current.AddImage(image, caption);
        }

        public void AddImage(Image image, string caption, float scale)
        {
            stateHolder.Current.AddImage(image, caption, scale);
        }

        public void AddHeading(System.Collections.Generic.IList<int> numbers, string text)
        {
            stateHolder.Current.AddHeading(numbers, text);
        }

        public void AddTable(TableGrid grid)
        {
            stateHolder.Current.AddTable(grid);
        }


        public void AddSpacing(int height)
        {
            stateHolder.Current.AddSpacing(height);
        }

        public void BeginTwoColumns(double ratio)
        {
            stateHolder.Current.BeginTwoColumns(ratio);
        }

        public bool IsStarted()
        {
            // Asks the document state directly, whatever state is current.
            return documentState.IsStarted();
        }

        public void EndColumns()
        {
            stateHolder.Current.EndColumns();
        }

        public bool Begin(ReportDefinition definition, PageContent content)
        {
            // All three states get the definition here, and TableLayoutState needs it later to
            // build its cell writer. Their results are ignored and true is returned.
            documentState.Begin(definition, content);
            tableState.Begin(definition, content);
            reporterState.Begin(definition, content);
            return true;
        }

        public bool IsReady()
        {
            return stateHolder.Current.IsReady();
        }

        public void BeginCell()
        {
            stateHolder.Current.BeginCell();
        }

        public SaveResult Save(string path)
        {
            // Saving works only from a state that implements it; TableLayoutState throws
            // NotImplementedException here.
            return stateHolder.Current.Save(path);
        }

        public MemoryStream SaveToStream()
        {
            return stateHolder.Current.SaveToStream();
        }
    }
}
