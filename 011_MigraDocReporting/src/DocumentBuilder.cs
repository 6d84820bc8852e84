/*
 * Creates a MigraDoc Document for a report. Build first registers the styles, then adds a title
 * page section when the definition has title page settings, then an extra section when a
 * table-of-contents depth is set, and always ends with the content section. Styles come before any
 * section because paragraphs written later refer to them by name. The definition's TitlePage
 * settings drive the title page's colours and sizes, while the PageContent argument supplies its
 * heading, image and text lines. Build finally stores the definition, including any changed depth,
 * in the render context.
 */
using System.Globalization;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    class DocumentBuilder
    {
        // these are used to create the document.
        private readonly OutputFormat format;
        private readonly ReportDefinition definition;
        private readonly RenderContext context;
        private readonly PageContent titlePage;
        /// <summary>
        /// Assigned at the start of Build; every private helper reads it, so the helpers only work
        /// once Build has begun.
        /// </summary>
        private Document document;
        private Style style;

        public DocumentBuilder(RenderContext context, ReportDefinition repModel, PageContent title, OutputFormat format)
        {
            this.context = context;
            this.definition = repModel;
            this.titlePage = title;
            this.format = format;
        }

        public Document Build()
        {
            this.document = new Document();

            // set up some style information
            this.SetupStyles();
            this.SetupHeadingStyles();
            this.AddTocStyle();

            // if a title page is requested, then create this section first
            if (this.definition.TitlePage != null)
            {
                this.AddTitlePage(this.titlePage);
            }
            // For the Side.Bottom kind the depth is forced to zero. This skips the extra section
            // below, and the changed value stays in the shared definition.
            if (this.format.Kind == Side.Bottom) { definition.TableOfContentsDepth = 0;}

            if (definition.TableOfContentsDepth > 0)
            {
                // Added empty here; it sits between the title page section and the content
                // section.
                document.AddSection();
            }
            this.AddContentSection();
            // Assigned after the depth may have been reset, so the context sees the final value.
            this.context.Definition = definition;
            return this.document;
        }

        private void AddContentSection()
        {
            var section = this.document.AddSection();

            // The 25 point header and footer distances apply only to the content section; earlier
            // sections keep their own page setup.
            section.PageSetup.FooterDistance = Unit.FromPoint(25);
            section.PageSetup.HeaderDistance = Unit.FromPoint(25);
        }

        private void AddTitlePage(PageContent title)
        {
            var section = this.document.AddSection();

            // Created after the title section is added, so the section it captures as LastSection
            // is the title section.
            var pageRenderer = new DocumentWriter(document, this.definition);

            var paraInfo = section.AddParagraph(title.Heading);
            paraInfo.Format.Font.Color = DocumentConverter.ToMigraColor(this.definition.TitlePage.SecondaryColor);
            paraInfo.Format.Font.Name = DocumentConverter.ToFontName(this.definition.TextStyle[BRASATRA.Report.ReportModel.TextType.Default].Alignment);
            paraInfo.Format.Alignment = ParagraphAlignment.Center;
            paraInfo.Format.Font.Size = Unit.FromPoint(this.definition.TitlePage.LabelSize);
            paraInfo.Format.SpaceAfter = Unit.FromCentimeter(2);

            // The title image is saved to a temporary file and written at scale 0.75, which is
            // three quarters of the sink's base width.
            pageRenderer.Write(this.context.ImageStore.SaveTempImage(title.Image), "", 0.75);

            var paraDate = section.AddParagraph();
            paraDate.Format.SpaceBefore = Unit.FromCentimeter(1);
            paraDate.Format.Font.Name = DocumentConverter.ToFontName(this.definition.TextStyle[BRASATRA.Report.ReportModel.TextType.Default].Alignment);
            paraDate.Format.Font.Color = DocumentConverter.ToMigraColor(this.definition.TitlePage.PrimaryColor);
            paraDate.Format.Font.Size = Unit.FromPoint(this.definition.TitlePage.Padding);

            // Appends a newline after every title line. For example, ["A", "B"] gives "A\nB\n",
            // and an empty collection gives an empty string.
            var date = title.Title.Aggregate("", (previouse, current) => previouse + current + "\n");
            paraDate.AddText(date);
            paraDate.Format.Alignment = ParagraphAlignment.Center;
            paraDate.Format.SpaceAfter = Unit.FromCentimeter(2);

            if (this.definition.TitlePage.ShowRenderDate)
            {
                var paraRendering = section.AddParagraph();

                paraRendering.Format.Alignment = ParagraphAlignment.Left;
                paraRendering.Format.Font.Color = DocumentConverter.ToMigraColor(this.definition.TitlePage.PrimaryColor);
                paraRendering.Format.Font.Size = Unit.FromPoint(this.definition.TitlePage.SubtitleSize);
            }
        }

        private void AddTocStyle()
        {
            var s = this.document.AddStyle("TOC", "Normal");
            // A right-aligned tab stop at 16 cm with dot leaders pushes text that follows a tab to
            // the right across a dotted line.
            s.ParagraphFormat.AddTabStop(Unit.FromCentimeter(16), TabAlignment.Right, TabLeader.Dots);
            s.ParagraphFormat.Font.Color = MigraDoc.DocumentObjectModel.Colors.Blue;
        }

        private void ApplyTextStyle(Style currentStyle, TextType currentTextType)
        {
            var textElements = this.definition.TextStyle[currentTextType];
            currentStyle.Font.Bold = textElements.Bold;
            currentStyle.Font.Color = DocumentConverter.ToMigraColor(textElements.BackgroundColor);
            currentStyle.Font.Italic = textElements.Underline;
            currentStyle.Font.Size = Unit.FromPoint(textElements.Size);
            if (textElements.WordWrap)
            {
                currentStyle.Font.Underline = Underline.Dash;
            }
        }

        private void SetupHeadingStyles()
        {
            // Levels map by position to the styles Heading1, Heading2 and so on. For example, the
            // third LevelSettings configures Heading3.
            var count = 1;

            foreach (LevelSettings element in this.definition.NumberingStyles)
            {
                var heading = "Heading";
                // InvariantCulture keeps the digits independent of the current culture, so the
                // built name matches the style name.
                var currentHeading = heading + (count++).ToString(CultureInfo.InvariantCulture);
                var s = this.document.Styles[currentHeading];
                s.Font.Size = Unit.FromPoint(element.FontSize);
                s.ParagraphFormat.SpaceBefore = Unit.FromPoint(element.Spacing);
                s.ParagraphFormat.SpaceAfter = Unit.FromPoint(element.Indent);
                s.Font.Italic = element.Italic;
                s.Font.Bold = element.Bold;
                s.Font.Name = DocumentConverter.ToFontName(this.definition.TextStyle[BRASATRA.Report.ReportModel.TextType.Default].Alignment);
            }
        }

        private void SetupStyles()
        {
            // Get the predefined style Normal.
            this.style = this.document.Styles["Normal"];
            // Because all styles are derived from Normal, the next line changes the 
            // font of the whole document. Or, more exactly, it changes the font of
            // all styles and paragraphs that do not redefine the font.
            this.style.Font.Name = DocumentConverter.ToFontName(this.definition.TextStyle[BRASATRA.Report.ReportModel.TextType.Default].Alignment);
            // Normal is the base of every style added below, so this font name and size are
            // inherited wherever a derived style does not override them.
            this.style.Font.Size = Unit.FromPoint(this.definition.TextStyle[BRASATRA.Report.ReportModel.TextType.Default].Size);

            // The style names Default, Highlighted and Annotation match the TextType names that
            // DocumentConverter.WriteParagraph passes as style names, so runs of these types pick
            // up these settings.
            this.style = this.document.Styles.AddStyle("Default", "Normal");
            this.ApplyTextStyle(this.style, TextType.Default);

            this.style = this.document.Styles.AddStyle("Highlighted", "Normal");
            this.ApplyTextStyle(this.style, TextType.Highlighted);

            this.style = this.document.Styles.AddStyle("Annotation", "Normal");
            this.ApplyTextStyle(this.style, TextType.Annotation);
        }
    }
}
