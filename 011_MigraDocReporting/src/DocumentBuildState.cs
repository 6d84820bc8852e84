/*
 * Drives the main flow of a MigraDoc report at document level. Begin builds the Document through
 * DocumentBuilder, wraps it in a DocumentWriter and publishes it through the shared RenderContext,
 * and content calls then go to that writer, so Begin must run before any of them. Headings are
 * written directly into the last section and, up to TableOfContentsDepth, remembered for the table
 * of contents. BeginTwoColumns hands control to the next state. Save or SaveToStream finally adds
 * the header, footer and contents and renders PDF or RTF according to the OutputFormat kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;
using MigraDoc.RtfRendering;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Report level state class for MigraDoc reporting.
    /// </summary>
    internal class DocumentBuildState : ReporterState
    {
        /// <summary>
        /// Its Kind chooses the renderer in Save and SaveToStream.
        /// </summary>
        private readonly OutputFormat outputFormat;
        /// <summary>
        /// Shared with the other states: Begin stores the document here, and BeginTwoColumns stores
        /// the column ratio.
        /// </summary>
        private readonly RenderContext context;
        /// <summary>
        /// started and ready are both set only in Begin and are never reset.
        /// </summary>
        private bool started;
        private Document document;
        private DocumentWriter writer;
        private bool ready;
        /// <summary>
        /// State entered on BeginTwoColumns; it is set through SetNextState before use.
        /// </summary>
        private ReporterState nextState;
        private ReportDefinition definition;
        /// <summary>
        /// The list of headlines to create the contents from
        /// </summary>
        private readonly System.Collections.Generic.List<SectionHeading> headings = new System.Collections.Generic.List<SectionHeading>();

        public DocumentBuildState(OutputFormat outputFormat, RenderContext context)
        {
            this.outputFormat = outputFormat;
            this.context = context;
        }

        public override void AddSpacing(int height)
        {
            // The spacing height goes to the writer, which is null until Begin has run.
            writer.Write(height);
        }

        public override void BeginTwoColumns(double ratio)
        {
            // The ratio must reach the context before the switch, because TableLayoutState.OnSetup
            // reads context.ColumnRatio to size its two columns.
            context.ColumnRatio = ratio;
            ChangeState(nextState);
        }

        public override void EndColumns()
        {
            throw new NotImplementedException();
        }

        public override void OnSetup()
        {

        }

        public override void OnTeardown()
        {

        }

        public override void BeginCell()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// MigraDocReporter links this to the TableLayoutState.
        /// </summary>
        public void SetNextState(ReporterState state)
        {
            nextState = state;
        }

        // different for text, paging, and logo we need another method.
        private void AddValue(ReportValue value, MigraDoc.DocumentObjectModel.Paragraph paragraph)
        {
            // Turns one ReportValue into paragraph content by its ContentType; kinds not listed
            // here add nothing.
            switch (value.ContentType)
            {
                case SectionKind.Unspecified:
                    {
                        string formattedTime;
                        // Unspecified means a date, written in the current culture's format, so
                        // the text differs between machines with different culture settings.
                        formattedTime = value.Date.ToString(CultureInfo.CurrentCulture);
                        paragraph.AddText(formattedTime);
                        break;
                    }
                case SectionKind.PageField:
                    {
                        paragraph.AddPageField();
                        var aa = value.PageField;
                        // With PageField On the output reads page/total-in-section, for example
                        // 3/12; otherwise it shows only the page number.
                        if (aa == ToggleState.On)
                        {
                            paragraph.AddChar('/');
                            paragraph.AddSectionPagesField();
                        }
                        break;
                    }
                case SectionKind.Image:
                    {
                        // Images are saved to a temporary file first because the paragraph takes
                        // an image path.
                        var path = context.ImageStore.SaveTempImage(value.Image);
                        paragraph.AddImage(path);
                        break;
                    }
                case SectionKind.Text:
                    {
                        paragraph.AddText(value.Text);
                        break;
                    }
            }
        } // method

        /// <summary>
        /// Builds one header line from the three Primary border values, separated by tabs so the
        /// Header style tab stops place them left, centre and right. Only the document's last
        /// section receives it.
        /// </summary>
        private void AddHeader()
        {
            //Header
            var sec = document.LastSection;
            sec.PageSetup.OddAndEvenPagesHeaderFooter = true; // need that for page 2,4,6,8... as on top outside
            // Page numbers in the last section start at 1, which the PageField values then show.
            sec.PageSetup.StartingNumber = 1;
            var parag = new Paragraph();
            parag.Format.Borders.Bottom.Visible = context.Definition.Borders.Primary.Visible;
            AddValue(definition.Borders.Primary.Header, parag);
            parag.AddTab();
            AddValue(definition.Borders.Primary.Body, parag);
            parag.AddTab();
            AddValue(definition.Borders.Primary.Footer, parag);
            
            sec.Headers.EvenPage.Add(parag);
            // With odd and even headers switched on, EvenPage serves even pages and Primary serves
            // odd ones, so both get the same content; the clone gives Primary its own paragraph
            // object.
            sec.Headers.Primary.Add(parag.Clone());
        }

        /// <summary>
        /// Mirror of AddHeader for the footer, using the Secondary border values and a top rule
        /// instead of a bottom one.
        /// </summary>
        private void AddFooter()
        {
            //Footer
            var sec = document.LastSection;
            sec.PageSetup.OddAndEvenPagesHeaderFooter = true;
            sec.PageSetup.StartingNumber = 1;
            var parag = new Paragraph();
            parag.Format.Borders.Top.Visible = context.Definition.Borders.Secondary.Visible;
            AddValue(definition.Borders.Secondary.Header, parag);
            parag.AddTab();
            AddValue(definition.Borders.Secondary.Body, parag);
            parag.AddTab();
            AddValue(definition.Borders.Secondary.Footer, parag);
            
            sec.Footers.EvenPage.Add(parag);
            sec.Footers.Primary.Add(parag.Clone());
        }
        /// <summary>
        /// Tab stops at 0 cm left, 8 cm centre and 16 cm right on the Header and Footer styles
        /// position the three tab-separated values that each line holds.
        /// </summary>
        private void AddHeaderAndFooter()
        {

            var stylefoo = document.Styles["Footer"];
            stylefoo
                .ParagraphFormat
                .AddTabStop("16cm", TabAlignment.Right); // starts from right
            stylefoo
                .ParagraphFormat
                .AddTabStop("8cm", TabAlignment.Center);
            stylefoo
                .ParagraphFormat
                .AddTabStop("0cm", TabAlignment.Left);
            var stylehdr = document.Styles["Header"];
            stylehdr
                .ParagraphFormat
                .AddTabStop("16cm", TabAlignment.Right); // starts from right
            stylehdr
                .ParagraphFormat
                .AddTabStop("8cm", TabAlignment.Center);
            stylehdr
                .ParagraphFormat
                .AddTabStop("0cm", TabAlignment.Left);
            AddFooter();
            AddHeader();

        }
        public override void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs)
        {
            writer.Write(paragraphs);
        }

        /// <summary>
        /// Finish only ends the page; saving is a separate call.
        /// </summary>
        public override void Finish()
        {
            writer.AddPageBreak();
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
            // Only scales above 1 are rejected; 1 means full width, and zero or negative values
            // pass on to the writer unchanged.
            if (scale > 1)
            {
                throw new
                    ArgumentOutOfRangeException("The scale relativ to the report page has to be 1 or smaller.");
            }

            var path = context.ImageStore.SaveTempImage(image);

            writer.Write(path, caption, scale);

        }

        /// <summary>
        /// Writes the heading straight into the last section, bypassing the writer. For numbers [2,
        /// 1] and text "Setup" the paragraph uses style Heading2 with the Chapters-formatted
        /// prefix, and it is listed in the contents only when the depth, here 2, is at most
        /// TableOfContentsDepth.
        /// </summary>
        public override void AddHeading(System.Collections.Generic.IList<int> numbers, string text)
        {
            var sec = document.LastSection;
            var str = definition.Chapters.Format(numbers) + " " + text;
            var parag = new Paragraph();
            if (numbers.Count <= definition.TableOfContentsDepth)
            {
                headings.Add(new SectionHeading(numbers, text));
                // The bookmark name is the heading's Title, which BuildTableOfContents reuses as
                // the hyperlink and page-reference target, so both sides must stay built from the
                // same value.
                parag.AddBookmark(headings.Last().Title);
            }
			parag.Style = string.Format("Heading{0}", numbers.Count);
			parag.AddText(str);
            sec.Add(parag);
        }
        public override void AddTable(TableGrid grid)
        {
            writer.Write(grid);
        }

        public override bool IsStarted()
        {
            return started;
        }
		public override bool Begin(ReportDefinition definition, PageContent content)
		{
            this.definition = definition;
            // Fonts are registered before the document is built.
            ReportFontResolver.Register();
            var builder = new DocumentBuilder(context, this.definition, content, outputFormat);
            document = builder.Build();
            writer = new DocumentWriter(document, this.definition);
            // TableLayoutState.OnSetup takes the document from here, so this has to happen before
            // two-column mode starts.
            context.Document = document;
            started = true;
            ready = true;
            // Always returns true.
            return true;
        }
        public override bool IsReady()
        {
            return ready;
        }

        public override SaveResult Save(string path)
        {
            try
            {
                // Header, footer and contents are added at save time, so a second Save or
                // SaveToStream on the same document adds them again.
                AddHeaderAndFooter();
                if (definition.TableOfContentsDepth > 0)
                {
                    BuildTableOfContents();
                }
                // Kind Side.Right renders PDF and Side.Bottom renders RTF; any other kind writes
                // nothing and still reports Success.
                switch (outputFormat.Kind)
                {
                    case Side.Right:
                        {
                            var pdfRendererr = new PdfDocumentRenderer();
                            pdfRendererr.Document = document;
                            pdfRendererr.RenderDocument();
                            pdfRendererr.Save(path);
                            break;
                        }
                    case Side.Bottom:
                        {
                            var rtf = new RtfDocumentRenderer();
                            // The RTF renderer gets the file name after the last backslash and the
                            // directory of the path with the extension appended; for out\report
                            // with .rtf that is report in out.
                            rtf.Render(document, path.Split('\\').Last(), Path.GetDirectoryName(path + outputFormat.Extension));
                            break;
                        }
                }
            }
            catch (ArgumentException)
            {
                // ArgumentException and its subclasses map to InvalidPath; the IOException and
                // general catches come after it, so the more specific result wins.
                return SaveResult.InvalidPath;
            }
            catch (IOException)
            {
                return SaveResult.IoError;
            }
            catch (Exception)
            {
                return SaveResult.UnknownError;
            }
            return SaveResult.Success;

        }

        /// <summary>
        /// Same preparation as Save, but errors propagate to the caller instead of becoming a
        /// SaveResult.
        /// </summary>
        public override MemoryStream SaveToStream()
        {
            AddHeaderAndFooter();
            if (definition.TableOfContentsDepth > 0)
            {
                BuildTableOfContents();
            }
            MemoryStream memoutput = new MemoryStream();
            switch (outputFormat.Kind)
            {
                case Side.Right:
                    {
                        var pdfRendererr = new PdfDocumentRenderer();
                        pdfRendererr.Document = document;
                        pdfRendererr.RenderDocument();
                        // Passing false leaves the stream open so it can be rewound and returned.
                        pdfRendererr.Save(memoutput, false);
                        memoutput.Position = 0;
                        break;
                    }
                case Side.Bottom:
                    {
                        var rtf = new RtfDocumentRenderer();
                        var newWb = new MemoryStream();

                        // The temporary directory serves as the RTF renderer's working folder.
                        rtf.Render(document, newWb, Path.GetTempPath());
                        // The RTF output is copied into a fresh stream whose position starts at 0,
                        // ready for reading.
                        memoutput = new MemoryStream(newWb.ToArray());

                        break;
                    }
            }

            return memoutput;
        }
        /// <summary>
        /// Builds the Table of Contents.
        /// </summary>
        private void BuildTableOfContents()
        {
            Section tableContents;
            // The contents go into the second section when there is a title page and into the
            // first otherwise, so the built document must already hold those sections in that
            // order.
            if (definition.TitlePage != null)
            {
                tableContents = document.Sections[1];
            }
            else
            {
                tableContents = document.Sections[0];
            }
            foreach (var t in headings)
            {
                var para = tableContents.AddParagraph();
                para.Style = "TOC";
                // Each entry links to the heading's bookmark and shows its Title, a tab, then the
                // page number from the page-reference field.
                var link = para.AddHyperlink(t.Title);
                link.AddText(t.Title +
                             "\t");
                link.AddPageRefField(t.Title);
                // The indent grows by 5 per level below the top: depth 1 gets 0 and depth 3 gets
                // 10.
                para.Format.LeftIndent = ((t.Numbers.Count - 1) * 5);
            }
        }


    }

    /// <summary>
    /// A Table of content entry, which collects all headers in the document.
    /// </summary>
    internal struct SectionHeading
    {
        /// <summary>
        /// The struct keeps the caller's list reference, so later changes to that list change Title
        /// and Numbers.
        /// </summary>
        private readonly System.Collections.Generic.IList<int> numbers;
        private readonly string text;

        public SectionHeading(System.Collections.Generic.IList<int> numbers, string text)
        {
            this.text = text;
            this.numbers = numbers;
        }
        /// <summary>
        /// Title for [2, 1, 4] and "Setup" is "2.1.4 Setup". A single number gets a trailing dot,
        /// so [3] gives "3. Setup". An empty list leaves ret null and yields " Setup".
        /// </summary>
        public string Title
        {
            get
            {
                string ret = null;
                bool isfirst = true;
                foreach (var numberblock in numbers)
                {
                    var number = numberblock.
                        ToString(CultureInfo.InvariantCulture);
                    if (isfirst)
                    {
                        if (numbers.Count == 1)
                        {
                            ret = number +
                                  ".";
                        }
                        else
                        {
                            // isfirst is cleared only here; with one number the loop ends after
                            // the first pass anyway.
                            isfirst = false;
                            ret = number;
                        }
                    }
                    else
                    {
                        ret = string.Format("{0}.{1}", ret, number);
                    }
                }
                return ret +
                       " " +
                       text;
            }
        }
        public System.Collections.Generic.IList<int>
            Numbers
        {
            get
            {
                return numbers;
            }
        }

    }
}
