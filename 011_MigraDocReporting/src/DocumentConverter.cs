/*
 * Static helpers that turn report-model alignment, colour and font choices into MigraDoc values.
 * WriteParagraph also writes one numbered paragraph with its text runs.
 */
using System;
using System.Drawing;
using System.Linq;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    internal static class DocumentConverter
    {
        public static MigraDoc.DocumentObjectModel.ParagraphAlignment ToAlignment(TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.Justify:
                    return MigraDoc.DocumentObjectModel.ParagraphAlignment.Justify;
                case TextAlignment.Start:
                    return MigraDoc.DocumentObjectModel.ParagraphAlignment.Left;
                case TextAlignment.Center:
                    return MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
                case TextAlignment.Right:
                    return MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
            }
            // Any alignment not listed above falls back to Left.
            return MigraDoc.DocumentObjectModel.ParagraphAlignment.Left;
        }

        public static MigraDoc.DocumentObjectModel.Color ToMigraColor(Color color)
        {
            // Only red, green and blue are copied; the alpha channel is dropped.
            return new MigraDoc.DocumentObjectModel.Color(color.R, color.G, color.B);
        }

        public static string ToFontName(ElementSize font)
        {
            switch (font)
            {
                case ElementSize.Small:
                    return "Arial";
                case ElementSize.Medium:
                    return "Times New Roman";
                case ElementSize.Large:
                    return "Verdana";
                default:
                    // Only Small, Medium and Large map to a font name; any other value throws.
                    throw new NotImplementedException(
                        "This Font is not implemented yet. Please choose another one.");
            }
        }

        public static void WriteParagraph(MigraDoc.DocumentObjectModel.Paragraph pdfParagraph, TextParagraph paragraphElement, NumberingState status, ReportDefinition report)
        {
            pdfParagraph.Format.Alignment = ToAlignment(paragraphElement.Alignment);

            // The numbering state is incremented before the snapshot is formatted, so the prefix
            // carries this paragraph's number. The formatted text plus a space becomes the prefix;
            // for example, a format result of "2.1" gives "2.1 ".
            status.Increment();
            // add heading
            var prefix = string.Concat(report.ColumnFormat.Format(status.Snapshot), " ");

            pdfParagraph.AddText(prefix);
            foreach (var element in paragraphElement.Runs)
            {
                var temp = element.Text;
                // The run's TextType name is used as the style name, so a style of that name is
                // expected in the document, as DocumentBuilder registers for Default, Highlighted
                // and Annotation.
                MigraDoc.DocumentObjectModel.FormattedText tempStr = pdfParagraph.AddFormattedText(temp, element.Type.ToString());
                // The two flags are only ever switched on here; if a run has both set, both are
                // applied.
                if (element.IsSubscript)
                {
                    tempStr.Subscript = true;
                }
                if (element.IsSuperscript)
                {
                    tempStr.Superscript = true;
                }
            }
            // add line break 
            pdfParagraph.AddText("\n");
        }
    }
}
