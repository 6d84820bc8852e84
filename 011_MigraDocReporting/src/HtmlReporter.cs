/*
 * Builds an HTML report as an XmlDocument tree rather than as text. Begin creates the html, head,
 * style and body nodes, writes the CSS through HtmlWriter and, when the definition has one, adds a
 * title page. Every later Add method appends to the node held in the document field, which starts
 * as body. BeginTwoColumns and BeginCell move that insertion point into table cells, and
 * EndColumns moves it back to body, so content lands wherever the last of these calls pointed.
 * Save and SaveToStream serialize the whole tree, and both depend on Begin having created the
 * XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace MigraDocReporting
{
    internal class HtmlReporter : IReportRenderer
        {
        /// <summary>
        /// Margin sides. The enum name is written verbatim into the CSS, for example margin-Bottom.
        /// </summary>
        internal enum MarginSide
            {
            Top,
            Bottom,
            Left,
            Right
            } ;

        /// <summary>
        /// The report's content root; EndColumns resets the insertion point to it.
        /// </summary>
        XmlNode body;
        /// <summary>
        /// The current insertion point for all added content. It is a node inside the XmlDocument,
        /// not the XmlDocument itself.
        /// </summary>
        XmlNode document;
        /// <summary>
        /// The row created by BeginTwoColumns. BeginCell appends new cells to it, so BeginCell
        /// relies on an earlier BeginTwoColumns.
        /// </summary>
        XmlNode currentRow;
        XmlDocument doc;
        XmlNode head;
        XmlNode htmlTag;
        /// <summary>
        /// Set only when Begin completes without an exception; both IsStarted and IsReady report
        /// it.
        /// </summary>
        bool init;
        ReportDefinition titlepageSettings;
        /// <summary>
        /// The style element in the head, which Begin fills with the whole stylesheet.
        /// </summary>
        XmlNode generalStyleTag;
        PageContent titlepageInformation;

        public void AddParagraphs(IList<TextParagraph> lines)
            {
            // A new counter is created on each call and advanced once per paragraph. Its snapshot
            // is formatted by the definition's ColumnFormat and followed by a space.
            var iterator = new NumberingState();
            foreach (var currentLine in lines)
                {
                iterator.Increment();
                string headingIndentation = titlepageSettings.ColumnFormat.Format(iterator.Snapshot) + " ";
                XmlNode breakTag = doc.CreateElement("p");

                //Handle first (special case) and following lines
                foreach (TextRun html_text in currentLine.Runs)
                    {
                    // Only the first run of a paragraph carries the number prefix; the later runs
                    // are written plain.
                    if (currentLine.Runs[0] == html_text)
                        {
                        HtmlWriter.WriteNumberedSpan(html_text, breakTag, doc, currentLine.Alignment, headingIndentation);
                        }
                    else
                        {
                        HtmlWriter.WriteTextSpan(html_text, breakTag, doc, currentLine.Alignment);
                        }
                    }

                // Each paragraph becomes one p element holding one div per run.
                document.AppendChild(breakTag);
                }
            }

        public void Finish()
            {
            //No use here, all settings stored in the XmlDocument
            }

        public void AddSpans(IList<TextRun> texts, TextAlignment alignment)
            {
            //Create the paragraph tag and add one span per text
            XmlNode HLineTag = doc.CreateElement("p");
            foreach (TextRun html_text in texts)
                {
                // Each run gets its own span, and WriteTextSpan places a styled div inside it, so
                // the nesting is p, span, div.
                XmlElement textResult = doc.CreateElement("span");
                HtmlWriter.WriteTextSpan(html_text, textResult, doc, alignment);
                HLineTag.AppendChild(textResult);
                }

            document.AppendChild(HLineTag);
            }

        public void AddImage(Image image, string annotation)
            {
            // A scale of 1 means 100% of the container width.
            AddImage(image, annotation, 1.0f);
            }

        public void AddImage(Image image, string annotation, float scale)
            {
            //Create XML tag IMG and copy information from given image
            XmlNode imgTag = doc.CreateElement("img");
            XmlAttribute attrAlt = doc.CreateAttribute("alt");
            attrAlt.Value = "Embedded Image";
            imgTag.Attributes.Append(attrAlt);
            XmlAttribute attrWidth = doc.CreateAttribute("width");
            double widthScale = (scale * 100.0f);
            // The #### format rounds and drops decimals, so a scale of 0.333 gives 33%.
            attrWidth.Value = string.Format("{0:####}%", widthScale);
            imgTag.Attributes.Append(attrWidth);
            XmlAttribute attrClass = doc.CreateAttribute("class");
            attrClass.Value = "displayed";
            imgTag.Attributes.Append(attrClass);
            XmlAttribute attrSrc = doc.CreateAttribute("src");
            // The image bytes are embedded inline as base64, so the HTML needs no separate image
            // file. A null image adds nothing after the prefix, because EncodeImage returns null
            // and string concatenation treats null as empty.
            attrSrc.Value = "data:image/png;base64," + HtmlWriter.EncodeImage(image);
            imgTag.Attributes.Append(attrSrc);
            // The bottom margin becomes the img element's style attribute.
            AddMargin(imgTag, 16, MarginSide.Bottom);
            document.AppendChild(imgTag);
            }

        public void AddHeading(IList<int> levels, string labltext)
            {
            XmlNode headingTag;
            //Set number of level (to h1-h6 at most)
            headingTag = doc.CreateElement(string.Format("h{0}", (levels.Count < 7) ? levels.Count : 6)); // Smalest available is h6, if its higher, just use h6.
            // The heading text is the formatted chapter number, a space, then the label. The tag
            // depth follows the list length, so levels [2, 1] give an h2.
            string number = string.Format("{0} ", titlepageSettings.Chapters.Format(levels));
            headingTag.InnerText = number;
            headingTag.InnerText += labltext;
            document.AppendChild(headingTag);
            }

        public void AddTable(TableGrid style)
            {
            //Assign Element Table
            XmlNode tableTag = doc.CreateElement("table");
            // The default class links the table to the table.default rules that
            // HtmlWriter.SetTableStyle writes.
            XmlAttribute attrClass = doc.CreateAttribute("class");
            attrClass.Value = "default";
            tableTag.Attributes.Append(attrClass);

            //Check if "Scal_rel"
            XmlAttribute attrStyle = doc.CreateAttribute("style");
            if (style.WidthMode == WidthMode.Fixed) //scal_rel
                {
                // ColumnWidth is a proportion: 0.8 gives width:80%.
                attrStyle.InnerText += string.Format("{0}{1}{2}", "width:", string.Format("{0:####}", (style.ColumnWidth * 100)), "%");
                }
            // The style attribute is attached now but edited later by AppendMargin. The edit still
            // takes effect because the element holds this same attribute object, and an Auto table
            // ends up with only the margin.
            tableTag.Attributes.Append(attrStyle);

            //First iteration of generating HTMLtags
            for (int currentRowIndex = 0; currentRowIndex < style.RowCount; currentRowIndex++)
                {
                XmlNode tableRow = doc.CreateElement("tr");

                //Second iteration for generating columns in each row (for each row: go through columns)
                for (int currentColumn = 0; currentColumn < style.ColumnCount; currentColumn++)
                    {
                    // WriteCell fills each td with the cell's text and with either a class or
                    // inline colours.
                    XmlNode tableColumn = doc.CreateElement("td");

                    //If bordered, add attribute to give each column the same width (in Percent)
                    if (style.Bordered)
                        {
                        XmlAttribute attrColWidth = doc.CreateAttribute("style");
                        // Integer division applies, so 3 columns give 33% each and the widths can
                        // sum to less than 100.
                        attrColWidth.InnerText = string.Format("width: {0}%", string.Format("{0:####}", (100 / style.ColumnCount)));
                        tableColumn.Attributes.Append(attrColWidth);
                        }

                    //Add text and style
                    HtmlWriter.WriteCell(tableColumn, style.GetCell(currentRowIndex, currentColumn), style.GetText(currentRowIndex,currentColumn), titlepageSettings, doc);
                    tableRow.AppendChild(tableColumn);
                    }
                tableTag.AppendChild(tableRow);
                }
            //Add margin
            HtmlWriter.AppendMargin(attrStyle, 16, MarginSide.Bottom);
            document.AppendChild(tableTag);
            }

        public void AddSpacing(int alignment)
            {
            //Not used (Only MigraDoc)
            }

        public void BeginTwoColumns(double width)
            {
            //HTML5 tables can not be unbordered, therefor a 2-Column table is created as content.
            XmlElement contentTag = doc.CreateElement("table");
            // The layout table goes to the current insertion point, so calling this inside a cell
            // nests it there.
            document.AppendChild(contentTag);
            XmlAttribute attrWidth = doc.CreateAttribute("width");
            attrWidth.Value = "100%";
            contentTag.Attributes.Append(attrWidth);
            XmlAttribute attrClass = doc.CreateAttribute("class");
            attrClass.Value = "twoColumn";
            contentTag.Attributes.Append(attrClass);
            XmlElement rowTag = doc.CreateElement("tr");
            contentTag.AppendChild(rowTag);
            XmlElement columnTag = doc.CreateElement("td");

            //Width of the first column
            XmlAttribute attrFirstColumnWidth = doc.CreateAttribute("width");
            // The first cell takes the remainder of the width proportion: width 0.3 leaves 70% for
            // it.
            attrFirstColumnWidth.Value = string.Format("{0}%", string.Format("{0:####}", (1 - width) * 100));
            columnTag.Attributes.Append(attrFirstColumnWidth);

            //Add column to row
            rowTag.AppendChild(columnTag);

            //workaround for redirecting following html code to content tag
            document = columnTag;
            // Later BeginCell calls append sibling cells to this row.
            currentRow = rowTag;
            }

        public bool IsStarted()
            {
            return init;
            }

        public void EndColumns()
            {
            //go back to main tag
            document = body;
            }

        public bool Begin(ReportDefinition options, PageContent titlepageInfo)
            {
            // Any exception while building is swallowed and reported as false, with init left
            // unset. One example is an empty NumberingStyles list in the title page code.
            bool initialization = true; //indicator for initialization
            try
                {
                titlepageSettings = options;
                titlepageInformation = titlepageInfo;
                CreateHTMLElements();
                // Insertion starts at body. The style writing and title page below rely on doc and
                // the nodes just created.
                document = body;
                HtmlWriter.WriteDocumentStyles(titlepageSettings, generalStyleTag);
                // The title page is optional and is written only when the definition provides one.
                if (titlepageSettings.TitlePage != null)
                    {
                    AddInformationToTitlepage();
                    }
                init = true;
                }
            catch
                {
                initialization = false;
                }
            return initialization;
            }

        public bool IsReady()
            {
            return init;
            }

        public void BeginCell()
            {
            // Appends a cell to the row from BeginTwoColumns and redirects later output into that
            // cell.
            XmlElement columnTag = doc.CreateElement("td");
            currentRow.AppendChild(columnTag);
            document = columnTag;
            }

        public SaveResult Save(string filename)
            {
            try
                {
                // Write exceptions are mapped to SaveResult values, most specific first. The order
                // matters because the last catch takes everything else.
                doc.Save(filename);
                }
            catch (ArgumentException)
                {
                return SaveResult.InvalidPath;
                }
            catch (System.IO.IOException)
                {
                return SaveResult.IoError;
                }
            catch
                {
                return SaveResult.UnknownError;
                }
            return SaveResult.Success;
            }

        public System.IO.MemoryStream SaveToStream()
            {
            // After saving, the stream's position is at its end, so a caller reading it back
            // starts there unless it rewinds first.
            System.IO.MemoryStream htmlReportStream = new System.IO.MemoryStream();
            doc.Save(htmlReportStream);
            return htmlReportStream;
            }

        private void CreateHTMLElements()
            {
            // The tree is html holding head (with the style element) and body; Begin fills the
            // style element afterwards.
            doc = new XmlDocument();
            body = doc.CreateElement("body");
            htmlTag = doc.CreateElement("html");
            head = doc.CreateElement("head");
            generalStyleTag = doc.CreateElement("style");

            doc.AppendChild(htmlTag); //Set parent
            htmlTag.AppendChild(head); //Set parent
            htmlTag.AppendChild(body); //
            head.AppendChild(generalStyleTag);
            }

        private void AddInformationToTitlepage()
            {
            // Add logo
            AddImage(titlepageInformation.Image, "", titlepageInformation.Scale);

            // Add Title
            XmlElement headline = doc.CreateElement("p");
            XmlAttribute attrStyle = doc.CreateAttribute("align");
            attrStyle.Value = "center";
            headline.Attributes.Append(attrStyle);
            XmlAttribute attrTextFontSize = doc.CreateAttribute("style");
            String fontSize = "";
            // The title uses the title page's SecondaryColor, and each sub-title line uses its
            // PrimaryColor.
            fontSize += String.Format("color:{0}", HtmlWriter.ToHexColor(titlepageSettings.TitlePage.SecondaryColor));
            // The title's size is the first numbering style's font size plus 3, written with no
            // unit; sub-titles use that size unchanged.
            fontSize += String.Format(";font-size:{0}", titlepageSettings.NumberingStyles.First().FontSize + 3);
            attrTextFontSize.Value = fontSize;
            headline.Attributes.Append(attrTextFontSize);
            // InnerText stores the heading as a text node, so any markup characters in it are
            // escaped on save.
            headline.InnerText = titlepageInformation.Heading;
            document.AppendChild(headline);

            //Add sub headline
            foreach (string subheadLine in titlepageInformation.Title)
                {
                // Each Title line becomes one centred paragraph, in order.
                XmlElement subheadline = doc.CreateElement("p");
                XmlAttribute attrStyleSubTitel = doc.CreateAttribute("align");
                attrStyleSubTitel.Value = "center";
                subheadline.Attributes.Append(attrStyleSubTitel);
                XmlAttribute attrSUBTextFontSize = doc.CreateAttribute("style");
                String fontSizeSubTitle = "";
                fontSizeSubTitle += String.Format("color:{0}", HtmlWriter.ToHexColor(titlepageSettings.TitlePage.PrimaryColor));
                fontSizeSubTitle += String.Format(";font-size:{0}", titlepageSettings.NumberingStyles.First().FontSize);
                attrSUBTextFontSize.Value = fontSizeSubTitle;
                subheadline.Attributes.Append(attrSUBTextFontSize);
                string text = subheadLine;
                subheadline.InnerText = text;
                document.AppendChild(subheadline);
                }
            }

        //Sets the margin to an HTML-Tag (used for global bodyformating and some special settings).
        private void AddMargin(XmlNode style, int length, MarginSide orientation)
            {
            //Create and add XML attribute that sets style.attribute-value i.e. top, left etc.
            XmlAttribute attribute = doc.CreateAttribute("style");
            // For example, 16 and Bottom give margin-Bottom:16px. Any style attribute already on
            // the node is replaced by this one rather than merged with it.
            attribute.Value = string.Format("margin-{0}:{1}px", orientation, length);
            style.Attributes.Append(attribute);
            }
        }
    }
