/*
 * Static helpers that turn report content and a ReportDefinition into HTML nodes and CSS text for
 * HtmlReporter. WriteDocumentStyles builds the whole stylesheet once by appending rule strings to
 * the style element: heading sizes, fixed table rules, cell colours per cell type, text rules per
 * text style, image centring and the default font. The write methods emit elements whose class
 * names match those rules, such as cellWarning for a Warning cell or a run's type name for its
 * div, so the two halves have to agree on naming. Colours are written as six-digit hex and
 * alignments as CSS keywords.
 */
using BRASATRA.Report.ReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace MigraDocReporting
{
    internal static class HtmlWriter
    {
        //Add a margin to an already existing one
        public static void AppendMargin(XmlAttribute style, int length, HtmlReporter.MarginSide orientation)
            {
            // A semicolon separator is added only when the attribute already holds text, so
            // width:80% becomes width:80%;margin-Bottom:16px.
            if (!String.IsNullOrEmpty(style.InnerText))
                {
                style.InnerText += ";";
                }
            style.InnerText += string.Format("margin-{0}:{1}px", orientation, length);
            }

        //Builds the HTML code for a text
        public static void WriteTextSpan(TextRun run, XmlNode parent, XmlDocument doc, TextAlignment alignment)
            {
            // Each run becomes a div with its alignment set inline and its Type name as the class,
            // matching the selectors SetTextStyle writes from each style's Type.
            XmlElement textResult = doc.CreateElement("div");
            XmlAttribute attrAlign = doc.CreateAttribute("style");
            attrAlign.InnerText = "text-align: " + AlignmentName(alignment);
            textResult.Attributes.Append(attrAlign);
            XmlAttribute attrClass = doc.CreateAttribute("class");
            attrClass.Value = run.Type.ToString();
            textResult.Attributes.Append(attrClass);

            // Subscript wins when both flags are set; a plain run is written as text directly in
            // the div.
            if (run.IsSubscript == false && run.IsSuperscript == false)
                {
                textResult.InnerText += run.Text;
                }
            else if (run.IsSubscript)
                {
                XmlElement subscript = doc.CreateElement("sub");
                subscript.InnerText = run.Text;
                textResult.AppendChild(subscript);
                }
            else if (run.IsSuperscript)
                {
                XmlElement supscript = doc.CreateElement("sup");
                supscript.InnerText = run.Text;
                textResult.AppendChild(supscript);
                }
            parent.AppendChild(textResult);
            }

        public static void WriteNumberedSpan(TextRun run, XmlNode parent, XmlDocument doc, TextAlignment alignment, string number)
            {
            XmlElement textResult = doc.CreateElement("div");
            XmlAttribute attrAlign = doc.CreateAttribute("style");
            attrAlign.InnerText = "text-align: " + AlignmentName(alignment);
            textResult.Attributes.Append(attrAlign);
            XmlAttribute attrClass = doc.CreateAttribute("class");
            attrClass.Value = run.Type.ToString();
            textResult.Attributes.Append(attrClass);
            if (run.IsSubscript == false && run.IsSuperscript == false)
                {
                // The number is joined to the text with one more space, and the number passed in
                // by AddParagraphs already ends in a space.
                textResult.InnerText += String.Format("{0} {1}", number, run.Text);
                }
            else if (run.IsSubscript)
                {
                XmlElement subscript = doc.CreateElement("sub");
                subscript.InnerText = String.Format("{0} {1}", number, run.Text);
                textResult.AppendChild(subscript);
                }
            else if (run.IsSuperscript)
                {
                XmlElement supscript = doc.CreateElement("sup");
                supscript.InnerText = String.Format("{0} {1}", number, run.Text);
                textResult.AppendChild(supscript);
                }
            parent.AppendChild(textResult);
            }

        public static void WriteDocumentStyles(ReportDefinition definition, XmlNode styleTag)
            {
            // Heading rules are numbered by position: the first NumberingStyles entry styles h1,
            // the second h2, and so on.
            int levelCounter = 1;
            foreach(LevelSettings textType in definition.NumberingStyles)
                {
                styleTag.InnerText += SetHeading(textType, levelCounter++);
                }
            SetTableStyle(styleTag);
            // The rule styles are copied and the last item is dropped, so every entry except the
            // final one gets a span.cell rule. Last throws on an empty list.
            var keepHeadingsOutOfIteration = new List<CellStyle>(definition.RuleStyle.Items);
            keepHeadingsOutOfIteration.Remove(Enumerable.Last(keepHeadingsOutOfIteration));
            foreach (var headingColor in keepHeadingsOutOfIteration)
                {
                styleTag.InnerText += SetCellBackgroundColor(headingColor, definition);
                }
            // Every text style gets one class rule.
            foreach (var styleObject in definition.TextStyle.Items)
                {
                styleTag.InnerText += SetTextStyle(styleObject);
                }
            SetImageStyle(styleTag); //used for CSS of centered image
            // The default font rules are appended after all the other rules.
            SetDefaultTextStyle(styleTag, definition);
            }

        //This method converts the image in a string (base64) so that the image can be embedded directly to the HTML code.
        public static string EncodeImage(System.Drawing.Image image)
            {
            if (image != null)
                {
                System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                // ImageConverter returns the image as a byte array, and
                // Base64FormattingOptions.None keeps the base64 on a single line.
                return System.Convert.ToBase64String((byte[])converter.ConvertTo(image, typeof(byte[])), Base64FormattingOptions.None);
                }
            else
                {
                return null;
                }
            }

        //Formats a given Color to a HTML Color-String
        public static string ToHexColor(System.Drawing.Color color)
            {
            // Alpha is dropped: R 255, G 128 and B 0 give #FF8000.
            return "#"+color.R.ToString("X2")+color.G.ToString("X2")+color.B.ToString("X2");
            }

        //Applies style to cell (add HTML tags to text) (i.e. if its bold, italic, background color, text alignment)
        public static void WriteCell(XmlNode cell, CellFormat format, TextRun run, ReportDefinition definition, XmlDocument doc)
            {
            _ = definition.RuleStyle[format.Type]; //Used to check if exists, return value not used

            //Use span to reference the already defined styles

            XmlElement textResult = doc.CreateElement("span");

            // Custom cells carry their own colours inline; every other type refers to its
            // span.cell rule, for example cellWarning.
            if (format.Type == CellType.Custom)
                {
                XmlAttribute attrStyle = doc.CreateAttribute("style");
                attrStyle.Value = "background-color:" + ToHexColor(format.Background) + ";color:" + ToHexColor(format.Foreground);
                textResult.Attributes.Append(attrStyle);
                }
            else
                {
                XmlAttribute attrClass = doc.CreateAttribute("class");
                attrClass.Value = "cell" + format.Type;
                textResult.Attributes.Append(attrClass);
                }
            // This condition holds for every type except Default. Default cells therefore get no
            // align attribute, while all other cells put their format's alignment on the td.
            if (format.Type == CellType.Custom || format.Type != CellType.Default)
                {
                XmlAttribute attrTextAlign = doc.CreateAttribute("align");
                attrTextAlign.Value = AlignmentName(format.Alignment);
                cell.Attributes.Append(attrTextAlign);
                }

            if (run.IsSubscript == false && run.IsSuperscript == false)
                {
                textResult.InnerText += run.Text;
                }
            else if (run.IsSubscript)
                {
                XmlElement subscript = doc.CreateElement("sub");
                subscript.InnerText = run.Text;
                textResult.AppendChild(subscript);
                }
            else if (run.IsSuperscript)
                {
                XmlElement supscript = doc.CreateElement("sup");
                supscript.InnerText = run.Text;
                textResult.AppendChild(supscript);
                }
            cell.AppendChild(textResult);
            }

        // Sets the alignment value (used in XML Attribute)
        public static string AlignmentName(TextAlignment alignment)
            {
            // Start maps to left, the same as Left, and any unlisted value falls back to center.
            switch (alignment)
                {
                case TextAlignment.Left:
                    return "left";
                case TextAlignment.Justify:
                    return "justify";
                case TextAlignment.Start:
                    return "left";
                case TextAlignment.Center:
                    return "center";
                case TextAlignment.Right:
                    return "right";
                default:
                    return "center";
                }
            }

        //All following methods are used to set the CSS for some attributes used in the document

        //Sets the default text settings, should match the default MigraDoc-report.
        private static void SetDefaultTextStyle(XmlNode styleTag, ReportDefinition definition)
            {
            // Universal-selector rules set the font family and size for all elements; the size is
            // written with no unit.
            styleTag.InnerText += String.Format("*{{font-family:{0}}}", DocumentConverter.ToFontName(definition.TextStyle[TextType.Default].Alignment));
            styleTag.InnerText += String.Format("*{{font-size:{0}}}", definition.TextStyle[TextType.Default].Size);
            }

        private static string SetHeading(LevelSettings level, int number)
            {
            // Size 14 with Bold set gives h1{font-size: 14px;font-weight: bold}.
            String result = String.Format("h{0}{{", number);
            result += String.Format("font-size: {0}px", level.FontSize);
            if (level.Italic)
                {
                result += ";font-style: italic";
                }
            if (level.Bold)
                {
                result += ";font-weight: bold";
                }
            if (level.Underline)
                {
                result += ";text-decoration:underline";
                }
            result += "}";
            return result;
            }

        //Sets the background color for a specified cell-type
        private static string SetCellBackgroundColor(CellStyle cellStyle, ReportDefinition definition)
            {
            // The colours are looked up again in definition.RuleStyle by the style's cell type
            // rather than read from cellStyle. The output looks like
            // span.cellWarning{color:...;background-color:...;align:center}.
            return string.Format("span.cell{0}{{", cellStyle.MyCellType) +
                "color" + ":" + ToHexColor(definition.RuleStyle[cellStyle.MyCellType].Foreground)
                + ";background-color" + ":" + ToHexColor(definition.RuleStyle[cellStyle.MyCellType].Background)
                + ";align" + ":" + AlignmentName(cellStyle.MyAlignment) + "}";
            }

        //Defines the appearance of text alongside its properties (i.e. italic, bold, background/foreground color).
        private static string SetTextStyle(TextStyle style)
            {
            // The class selector is named after the style's Type. Colour, background and left
            // alignment are always written, and underline, italic and bold are added only when
            // set.
            String result = "." + style.Type + "{";
            result += "color" + ":" + ToHexColor(style.TextColor);
            result += ";background-color" + ":" + ToHexColor(style.BackgroundColor);
            result += ";align" + ":left";
            if (style.Underline)
                {
                result += ";text-decoration: underline";
                }
            if (style.Italic)
                {
                result += ";font-style: italic";
                }
            if (style.Bold)
                {
                result += ";font-weight: bold";
                }
            result += "}";
            return result;
            }

        //Sets the overall appearance of the table
        private static void SetTableStyle(XmlNode styleTag)
            {
            // Fixed rules for tables with the default class, which AddTable assigns.
            styleTag.InnerText += "table.default {" +
                "border-width: 2;" +
                "border-spacing: 0px;" +
                "border-style: double;" +
                "border-color: black;" +
                "border-collapse: separate;" +
                "background-color: white;" +
                "}";

            styleTag.InnerText += "table.default th {" +
                "border-width: 2; " +
                "padding: 4px;" +
                "border-style: ridge;" +
                "border-color: gray; " +
                "background-color: white;" +
                "-moz-border-radius: ;}";

            styleTag.InnerText += "table.default td {" +
                "\tborder-width: 2;" +
                "padding: 4px;" +
                "border-style: ridge;" +
                "border-color: gray;" +
                "background-color: white;" +
                "-moz-border-radius: ;}";
            // The rule for the layout table that BeginTwoColumns creates with the twoColumn class.
            styleTag.InnerText += "table.twoColumn th td tr {border-style: none;  boder-width: 0}";
            }

        //Sets the behavior of centered images (display: block and margins left and right are set to auto).
        private static void SetImageStyle(XmlNode styleTag)
            {
            // Centres every img with the displayed class, which AddImage sets.
            styleTag.InnerText += "img.displayed {display: block; margin-left: auto; margin-right: auto}";
            }
        }
    }
