/*
 * A reporter state that writes content into a MigraDoc table taken from the shared RenderContext,
 * through a CellWriter. Begin stores the definition, and Initialize fetches the table and builds
 * the writer from that definition. Only after both do the Add methods work, each forwarding to a
 * CellWriter.Write overload. Headings, column layouts, cells, saving and Finish throw
 * NotImplementedException in this state, and EndColumns passes Parent to the base class's
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MigraDocReporting
{
    internal class MigraDocReporterState : ReporterState
    {
        /// <summary>
        /// The shared rendering context, which supplies the target table and the image store.
        /// </summary>
        private readonly RenderContext context;
        private bool started;
        private CellWriter writer;
        private bool ready;
        private ReportDefinition definition;
        private MigraDoc.DocumentObjectModel.Tables.Table table;
        /// <summary>
        /// Read by EndColumns, which casts it to s4ob.ReporterBase.
        /// </summary>
        private ReporterState parent;

        public MigraDocReporterState(RenderContext host)
            {
            context = host;
            }

        public ReporterState Parent
            {
            get { return parent; }
            set { parent = value; }
            }

        public override void AddParagraphs(IList<TextParagraph> texts)
            {
            // The writer is created in Initialize, so an Add call made before Initialize finds
            // writer still null.
            writer.Write(texts);
            }

        public override void Finish()
            {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
            }

        public override void AddSpans(IList<TextRun> texts, TextAlignment orientation)
            {
            writer.Write(texts, orientation);
            }

        public override void AddImage(Image image, string annotation)
            {
            AddImage(image, annotation, 1.0f);
            }

        public override void AddImage(Image image, string annotation, float scale)
            {
            // Scales above 1 are rejected; a scale of exactly 1 is allowed.
            if (scale > 1.0f)
                {
                throw new ArgumentOutOfRangeException("The scale relativ to the report page has to be 1 or smaller.");
                }
            // The context's image store saves the image to a temporary file, and only the file name it
            // returns is passed to the writer.
            string imageFilename = context.ImageStore.SaveTempImage(image);
            writer.Write(imageFilename, annotation, scale);
            }

        public override void AddHeading(IList<int> levels, string labltext)
            {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
            }

        public override void AddTable(TableGrid style)
            {
            writer.Write(style);
            }

        public override void AddSpacing(int alignment)
            {
            // The integer is passed straight to CellWriter.Write(int).
            writer.Write(alignment);
            }

        public override void BeginTwoColumns(double width)
            {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
            }

        public override bool IsStarted()
            {
            return started;
            }

        public override void EndColumns()
            {
            base.Initialize((s4ob.ReporterBase)Parent);
            }

        public override void Initialize()
            {
            table = context.Table;
            // The definition comes from Begin, so Begin has to run first for the writer to receive
            // it; the 1 is passed as given.
            writer = new CellWriter(definition, table, 1);
            ready = true;
            started = true;
            }

        public override void Cleanup()
            {
            }

        public override bool Begin(ReportDefinition options, PageContent titlepageInformation)
            {
            definition = options;
            // Begin only records the definition and marks the state ready; the title page content
            // is not used.
            ready = true;
            return true;
            }

        public override bool IsReady()
            {
            return ready;
            }

        public override void BeginCell()
            {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
            }

        public override SaveResult Save(string filename)
            {
            throw new NotImplementedException("Wrong MigraDocReporterState.");
            }

        public override System.IO.MemoryStream SaveToStream()
            {
            throw new NotImplementedException("WrongMigraDocState");
            }
        }
    }
