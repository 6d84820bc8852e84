/*
 * Renders one sample report to PDF, RTF and HTML through ReportRenderer and searches the output
 * for known texts. MakeReport builds a content tree holding each element kind, and Title supplies
 * the title page. Both go to Render or RenderToStream together with a list of tags to hide and a
 * ReportDefinition preset. The tag list decides which ConditionalBlock sources are dropped, so
 * "Secret margin" must be absent whenever "internal" is hidden. PDF text is pulled out by the
 * external pdftotext tool, while RTF and HTML files are read as raw text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using BRASATRA.Report.ReportModel;
using MigraDocReporting;
using Xunit;

namespace Tests.MigraDocReporting
{
    public class ReportRendererTests
    {
        /// <summary>
        /// ReportSource that returns the content and tags given to its constructor, so a test can
        /// tag a block and see whether the renderer keeps it.
        /// </summary>
        private class Source : ReportSource
        {
            private readonly ICollection<IElement> content;
            private readonly string[] tags;
            public Source(string[] tags, params IElement[] content) { this.tags = tags; this.content = content.ToList(); }
            protected override ICollection<IElement> ReportContent() { return content; }
            protected override IEnumerable<string> Tags() { return tags; }
        }

        /// <summary>
        /// One paragraph with a single run, whose text the assertions search for later.
        /// </summary>
        private static TextParagraph Para(string text) { return new TextParagraph(new List<TextRun> { new TextRun(text) }); }

        // A report with each kind of element: headings (nested), paragraphs and runs, a table with a merged
        // cell, an image, a master/detail block, a block hidden by the tag "internal", spacing, a page break.
        private static ReportSource MakeReport()
        {
            var factory = new ElementFactory();
            // GetCell(2, 3) gives 2 rows and 3 columns. This is checked at once so the cell
            // indices below stay in range.
            var table = factory.GetCell(2, 3);
            Assert.Equal(new[] { 2, 3 }, new[] { table.RowCount, table.ColumnCount });
            table.SetText(0, 0, new TextRun("MergedHead"));
            // JoinRight = 1 merges cell (0,0) with its right neighbour, so the heading spans two
            // of the three columns.
            table.SetCell(0, 0, new CellFormat(CellType.Heading) { JoinRight = 1 });
            table.SetText(1, 0, new TextRun("CellOne"));
            table.SetText(1, 2, new TextRun("CellThree"));
            // The HTML test expects Navy and White as #000080 and #FFFFFF on the CellThree cell.
            table.SetCell(1, 2, new CellFormat(Color.Navy, Color.White, TextAlignment.Right));

            var chapter = factory.GetRoot();
            chapter.Label = "Loudspeakers";
            chapter.Add(Para("Introduction text"));
            chapter.Add(new RowGroup(new List<TextParagraph> { Para("First row"), Para("Second row") }));
            chapter.Add(table);
            // The caption "Array picture" is expected in PDF and RTF text but not in HTML.
            chapter.Add(factory.CreateImage(new Bitmap(60, 30), "Array picture", 0.5));
            // The nested group becomes the sub-heading numbered "1.1 Coverage" under the first
            // chapter.
            var sub = new ElementGroup("Coverage", new List<IElement> { Para("Coverage details") });
            chapter.Add(sub);

            var block = new SectionBlock(0.4);
            // The master/detail block holds paragraphs on both sides and an image on the detail
            // side, whose caption "Detail picture" is also expected.
            block.HeaderItems.Add(Para("Master side"));
            block.FooterItems.Add(Para("Detail side"));
            block.FooterItems.Add(new ImageElement(new Bitmap(20, 20), "Detail picture"));

            // Tagged "internal", so this block is hidden in every RenderFile output. The "public"
            // block stays, since no test hides that tag.
            var hidden = new ConditionalBlock(new Source(new[] { "internal" }, Para("Secret margin")));
            var shown = new ConditionalBlock(new Source(new[] { "public" }, Para("Open remark")));

            var second = new ElementGroup("Venue", new List<IElement> { Para("Venue text") });
            return new Source(new string[0], chapter, block, hidden, shown, new Spacing(20), new PageBreak(), second);
        }

        private static PageContent Title()
        {
            return new PageContent(new Bitmap(80, 40), 0.5f, "Report Heading", new List<string> { "Subtitle line" });
        }

        private static OutputFormat Format(string ext)
        {
            return new ReportRenderer().Formats.Single(f => f.Extension == ext);
        }

        private static string PdfText(string path)
        {
            // "-" sends the extracted text to standard output. The path is quoted for spaces, and
            // the output is read to the end before waiting so the child cannot block on a full
            // pipe.
            var p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + path + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        private static readonly string[] Expected =
        {
            "Report Heading", "Subtitle line", "Loudspeakers", "Introduction text", "First row", "Second row", "MergedHead",
            "CellOne", "CellThree", "Array picture", "Detail picture", "Coverage details", "Master side", "Detail side", "Open remark", "Venue text"
        };

        private static void AssertTexts(string text, bool captions = true)
        {
            // With captions off, the two entries ending in "picture" are skipped.
            foreach (var e in Expected.Where(e => captions || !e.EndsWith("picture")))
            {
                Assert.Contains(e, text);
            }
            Assert.DoesNotContain("Secret margin", text);
        }

        private static string RenderFile(string ext, ReportDefinition definition = null)
        {
            // A GUID in the name keeps parallel runs from writing the same temp file.
            var path = Path.Combine(Path.GetTempPath(), "report011-" + Guid.NewGuid().ToString("N") + "." + ext);
            // Hidden tags are always { "internal" } here, and the colourful preset is used unless
            // a definition is passed.
            var result = new ReportRenderer().Render(path, Format(ext), new[] { "internal" }, MakeReport(), definition ?? ReportDefinition.CreateColorful(), Title());
            Assert.Equal(SaveResult.Success, result);
            return path;
        }

        [Fact]
        public void Render_Pdf_WritesAllTextsButHiddenBlock()
        {
            var path = RenderFile("pdf");
            var text = PdfText(path);
            AssertTexts(text);
            // Numbered headings (title page, TOC section, content): "1. Loudspeakers" in the TOC, "1.1 Coverage" in the body.
            Assert.Contains("1.1 Coverage", text);
            Assert.Contains("1. Loudspeakers", text);
            File.Delete(path);
            // Lettered numbering: the first chapter is "A", its first section "A - 1".
            var lettered = ReportDefinition.CreateColorful();
            // Replacing Chapters switches the numbering: letters for chapters, with decimals
            // joined by " - " below them.
            lettered.Chapters = new DashSeparatedNumbering(new List<IHeadingLabeler> { new UpperAlphaNumbering(), new DecimalNumberPart() });
            path = RenderFile("pdf", lettered);
            text = PdfText(path);
            // The chapter heading reads "A Loudspeakers", with no dot after the letter.
            Assert.Contains("A Loudspeakers", text);
            Assert.Contains("A - 1 Coverage", text);
            File.Delete(path);
        }

        [Fact]
        public void Render_Rtf_WritesAllTextsButHiddenBlock()
        {
            var path = RenderFile("rtf");
            var text = File.ReadAllText(path);
            // The raw file is searched, so each run's text must appear unbroken inside the RTF
            // markup.
            Assert.StartsWith("{\\rtf", text);
            AssertTexts(text);
            // RTF gets no table of contents: its entries would read "1. Loudspeakers".
            Assert.DoesNotContain("1. Loudspeakers", text);
            File.Delete(path);
        }

        [Fact]
        public void Render_Html_WritesAllTextsButHiddenBlock()
        {
            var path = RenderFile("html");
            var text = File.ReadAllText(path);
            // HTML images carry no caption.
            AssertTexts(text, false);
            Assert.Contains("<h2>1.1 Coverage</h2>", text);
            // Images are embedded inline as base64 PNG data URIs, not written as separate files.
            Assert.Contains("data:image/png;base64,", text);
            Assert.Contains("style=\"background-color:#000080;color:#FFFFFF\">CellThree", text);
            File.Delete(path);
        }

        [Theory]
        [InlineData("pdf", "%PDF")]
        [InlineData("rtf", "{\\rtf")]
        [InlineData("html", "<html>")]
        public void RenderToStream_EachFormat(string ext, string start)
        {
            // No tags are hidden here, so the "internal" block is kept.
            var stream = new ReportRenderer().RenderToStream(Format(ext), new string[0], MakeReport(), ReportDefinition.CreateMonochrome(), Title());
            var text = Encoding.UTF8.GetString(stream.ToArray());
            // TrimStart drops a UTF-8 byte-order mark. PDF output is mostly binary, so only its
            // header is checked and its text is not searched.
            Assert.StartsWith(start, text.TrimStart('\uFEFF'));
            if (ext != "pdf")
            {
                Assert.Contains("Secret margin", text);
            }
        }

        [Fact]
        public void Formats_ArePdfRtfHtml()
        {
            var formats = new ReportRenderer().Formats;
            // The formats come in the order pdf, rtf, html.
            Assert.Equal(new[] { "pdf", "rtf", "html" }, formats.Select(f => f.Extension));
            Assert.Equal(new[] { "Portable Document Format", "Rich Text Format", "HTML" }, formats.Select(f => f.Description));
        }

        [Fact]
        public void Presets_GiveTheirTitleColoursToTheHtmlTitlePage()
        {
            foreach (var preset in new[] { Tuple.Create(ReportDefinition.CreateMonochrome(), "#000000"), Tuple.Create(ReportDefinition.CreateColorful(), "#DEB887") })
            {
                // A source with no content renders only the title page, which is enough to read
                // the title style.
                var html = Encoding.UTF8.GetString(new ReportRenderer().RenderToStream(Format("html"), new string[0], new Source(new string[0]), preset.Item1, Title()).ToArray());
                // Title size: first heading level's size (14) plus 3.
                Assert.Contains("color:" + preset.Item2 + ";font-size:17", html);
            }
            Assert.Equal(System.Drawing.Color.Aqua, ReportDefinition.CreateColorful().TitlePage.PrimaryColor);
            // The monochrome preset holds six numbering styles.
            Assert.Equal(6, ReportDefinition.CreateMonochrome().NumberingStyles.Count);
        }

        [Fact]
        public void TagFilter_HidesOnAnyMatchingTag_AndAllowsUntagged()
        {
            var filter = new TagFilter(new[] { "a", "b" });
            // One shared tag ("b") is enough to hide a source. A source with no tags is always
            // allowed.
            Assert.False(filter.IsAllowed(new Source(new[] { "x", "b" })));
            Assert.True(filter.IsAllowed(new Source(new[] { "x" })));
            Assert.True(filter.IsAllowed(new Source(new string[0])));
        }

        [Theory]
        [InlineData("pdf")]
        [InlineData("html")]
        public void Render_ToMissingFolder_ReportsIoError(string ext)
        {
            // The folder does not exist and is not created, so Render returns IoError instead of
            // throwing.
            var path = Path.Combine(Path.GetTempPath(), "no-such-dir-011", "r." + ext);
            var result = new ReportRenderer().Render(path, Format(ext), new string[0], new Source(new string[0], Para("x")), ReportDefinition.CreateMonochrome(), Title());
            Assert.Equal(SaveResult.IoError, result);
        }
    }
}
