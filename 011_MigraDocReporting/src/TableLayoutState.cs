/*
 * Reporter state for two-column layout. OnSetup adds a borderless one-row, two-column table to the
 * document's last section, splits the usable width by context.ColumnRatio and points a CellWriter
 * at it. Text, spans, images, tables and spacing then go into that table. Headings, column calls,
 * Finish and saving throw, and BeginCell moves on to NextState. Begin must have stored the
 * definition before OnSetup runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;
using MigraDoc.RtfRendering;
using BRASATRA.Report.ReportModel;


namespace MigraDocReporting
{
    internal class TableLayoutState : ReporterState
    {

        /// <summary>
        /// Set by MigraDocReporter to the cell state.
        /// </summary>
        internal ReporterState NextState { get; set; }
        private readonly RenderContext context;
        /// <summary>
        /// started becomes true only once OnSetup has built the table.
        /// </summary>
        private bool started;
        private Document document;
        private CellWriter writer;
        private bool ready;
        private ReportDefinition definition;

        public TableLayoutState(RenderContext context)
        {
            this.context = context;
        }
        public override void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs)
        {
            // The writer exists only after OnSetup.
            writer.Write(paragraphs);
        }

        public override void Finish()
        {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
        }

        public override void AddSpans(IList<TextRun> runs, TextAlignment alignment)
        {
            writer.Write(runs, alignment);

        }

        public override void AddImage(System.Drawing.Image image, string caption)
        {
            AddImage(image, caption, 1);

        }

        public override void AddImage(System.Drawing.Image image, string caption, float scale)
        {
            // Scales above 1 are refused; smaller values, including zero, reach the writer.
            if (scale > 1)
            {
                throw new
                  ArgumentOutOfRangeException ("The scale relativ to the report page has to be 1 or smaller.");
            }

            var path = context.ImageStore.SaveTempImage(image);

            writer.Write(path, caption, scale);

        }



        public override void AddHeading(System.Collections.Generic.IList<int> numbers, string text)
        {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
        }
        public override void AddTable(TableGrid grid)
        {
            writer.Write(grid);
        }


        public override void AddSpacing(int height)
        {
            writer.Write(height);
        }

        public override void BeginTwoColumns(double ratio)
        {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
        }


        public override bool IsStarted()
        {
            return started;
        }
        public override void EndColumns()
        {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
        }

        public override void OnSetup()
        {
            // The document comes from DocumentBuildState.Begin through the context and is null if
            // that has not run.
            document = context.Document;
            var table = document.LastSection.AddTable();
            // The table is published in the context so later states can reach the layout table.
            context.Table = table;
            table.AddColumn();
            table.AddColumn();
            table.AddRow();
            table.Borders.Visible = false;
            // The first column gets (1 - ratio) of the usable width and the second gets ratio; a
            // usable width of 450 and a ratio of 0.3 give 315 and 135.
            table[0, 0]
                .Column.Width =
                (((float)document.DefaultPageSetup.PageWidth -
                 (float)document.DefaultPageSetup.RightMargin -
                 (float)document.DefaultPageSetup.LeftMargin) *
                 (1 - context.ColumnRatio));
            table[0, 1]
                .Column.Width =
                (((float)document.DefaultPageSetup.PageWidth -
                 (float)document.DefaultPageSetup.RightMargin -
                 (float)document.DefaultPageSetup.LeftMargin) *
                 (context.ColumnRatio));

            table.Format.Alignment = ParagraphAlignment.Left;
            // Indents of 3 on both sides apply to the table's content format.
            table.Format.LeftIndent = 3;
            table.Format.RightIndent = 3;

            // The writer is created after the table so it targets it, and it needs the definition
            // stored by Begin.
            writer = new CellWriter(definition, table, 0);
            started = true;
        }
        public override void OnTeardown()
        {

        }

        public override bool Begin(ReportDefinition definition, PageContent content)
        {
            this.definition = definition;
            ready = true;
            return true;
        }
        public override bool IsReady()
        {
            return ready;
        }

        public override void BeginCell()
        {
            // Switches to NextState; no content is written here.
            ChangeState(NextState);
        }
        public override SaveResult Save(string path)
        {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
        }
        public override MemoryStream SaveToStream()
        {
            throw new NotImplementedException("WrongMigraDocState");
        }

    }
}
