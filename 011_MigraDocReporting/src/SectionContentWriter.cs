/*
 * Writes report content at page level, appending every element to the document's last section in
 * call order. It offers the same calls as the cell writer, but sizes tables and centres images
 * against the default page width less margins. The Document and ReportDefinition passed at
 * construction supply the target, styles, border width and colours.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Section level MigraDoc report section based.
    /// </summary>
    internal class SectionContentWriter : IRenderSink
    {
        ///<summary>
        /// Internal MigraDoc object.
        ///</summary>
        private readonly Document document;

        /// <summary>
        /// Report structures for formatting and layout.
        /// </summary>
        private readonly ReportDefinition definition;

        ///<summary>
        ///Public constructor.
        ///</summary>        
        public SectionContentWriter(Document document, ReportDefinition definition)
        {
            this.document = document;
            this.definition = definition;
        }

        /// <summary>
        /// Method called by *SectionState* to add a offset.
        /// </summary>
        public void AddBreak(int height)
        {
            // A 1-wide text frame of the given height serves as an empty vertical spacer in the
            // section.
            var tf = document.LastSection.AddTextFrame();
            tf.Width = 1;
            tf.Height = height;
        }
        /// <summary>
        /// Method called by *SectionState* to add a offset.
        /// </summary>
        public void AddBreak()
        {
            var tf = document.LastSection.AddTextFrame();
            tf.Width = 1;
            // The spacer height comes from definition.PageRestarting.
            tf.Height = definition.PageRestarting; 
        }
        /// <summary>
        /// Method called by *SectionState* to add a line of text.
        /// </summary>
        public void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs)
        {
            // One NumberingState spans all paragraphs of this call and restarts with the next
            // call.
            var numbering = new NumberingState();
            Paragraph p;
            foreach (TextParagraph ts in paragraphs)
            {
                p = document.LastSection.AddParagraph();
                DocumentConverter.WriteParagraph(p, ts, numbering, definition);
            }
        }
        /// <summary>
        ///  Method called by *SectionState* to add a line of text.
        /// </summary>
        public void AddSpans(System.Collections.Generic.IList<TextRun> runs, TextAlignment alignment)
        {
            Paragraph parag = document.LastSection.AddParagraph();
            parag.Format.Alignment = DocumentConverter.ToAlignment(alignment);
            foreach (TextRun run in runs)
            {
                // Run Type names double as style names, so a matching style has to exist in the
                // document.
                var formattedText = parag.AddFormattedText(run.Text, run.Type.ToString());
                if (run.IsSubscript) 
                {
                    formattedText.Subscript = true; 
                }
                if (run.IsSuperscript) 
                {
                    formattedText.Superscript = true; 
                }
            }
        }
        /// <summary>
        /// Method called by *SectionState* to add an image.
        /// </summary>
        public void AddImage(string path, string caption, double width)
        {
            var sec = document.LastSection;
            var imag = sec.AddImage(path);
            imag.Width = width;
            // The image is centred by hand at half the usable width minus half the image width,
            // for example 450 / 2 - 200 / 2 = 125 from the left.
            imag.Left = Unit.FromPoint(GetScale() / 2 - width / 2);
            // The caption paragraph appears only for a non-empty caption; a null caption would
            // fail on Length.
            if (caption.Length > 0)
            {
                var para = new Paragraph();
                para.Format.Alignment = ParagraphAlignment.Center;
                para.AddText(caption);
                sec.Add(para);
            }
        }
        /// <summary>
        /// Method called by *SectionState* to add a table.
        /// </summary>
        public void AddTable(TableGrid grid)
        {
            var table = document.LastSection.AddTable();
            var pagewidth = GetScale();
            // Columns are fitted to the full usable page width.
            ColumnWidthCalculator.ComputeColumnWidths(document, table, grid, pagewidth);
            table.Borders.Visible = true;

            table.Borders.Width = definition.Borders.Primary.Width;
            // All rows exist before the cell loop so every table[r, c] lookup is in range.
            for (var i = 0; i < grid.RowCount; i++)
            {
                table.AddRow();
            }
            Cell cell;
            for (var c = 0; c < grid.ColumnCount; c++)
            {
                for (var r = 0; r < grid.RowCount; r++)
                {
                    cell = table[r, c];
                    var txt = grid.GetText(r, c);
                    cell.AddParagraph(txt.Text);
                    var cellType = grid.GetCell(r, c).Type;
                    var cellFormat = grid.GetCell(r, c);
                    // Merge spans copy the grid's JoinRight and JoinBottom values.
                    cell.MergeRight = cellFormat.JoinRight;
                    cell.MergeDown = cellFormat.JoinBottom;
                    // Custom cells use their own colours; other types take theirs from
                    // definition.RuleStyle.
                    if (cellType == CellType.Custom)
                    {
                        cell.Shading.Color = DocumentConverter.ToMigraColor(grid.GetCell(r, c).Background);
                        cell.Format.Font.Color = DocumentConverter.ToMigraColor(grid.GetCell(r, c).Foreground);
                    }
                    else
                    {
                        cell.Shading.Color = DocumentConverter.ToMigraColor(definition.RuleStyle[cellType].Background);
                        cell.Format.Font.Color = DocumentConverter.ToMigraColor(definition.RuleStyle[cellType].Foreground);
                    }

                    // Only Default cells take the RuleStyle alignment; Custom and every other type
                    // use the alignment stored on the cell.
                    if (cellType == CellType.Custom || grid.GetCell(r, c).Type != CellType.Default)
                    {
                        cell.Format.Alignment = DocumentConverter.ToAlignment(grid.GetCell(r, c).Alignment);
                    }
                    else
                    {
                        cell.Format.Alignment = DocumentConverter.ToAlignment(definition.RuleStyle[cellType].MyAlignment);
                    }
                }
            }
            // When the grid is not Frozen, KeepWith on row 0 equals the remaining row count, so
            // MigraDoc tries to keep the table on one page; 4 rows give KeepWith 3.
            if (!grid.Frozen)
            {
                table.Rows[0]
                    .KeepWith =(int)table.Rows.Count - 1;
            }
        }
        /// <summary>
        /// Method called by *SectionState* to determine page width.
        /// </summary>
        public double GetScale()
        {
            // Reads DefaultPageSetup, not the last section's own setup; for example 595 - 70 - 70
            // = 455.
            return (float)document.DefaultPageSetup.PageWidth - (float)document.DefaultPageSetup.LeftMargin -
                   (float)document.DefaultPageSetup.RightMargin;
        }
    }
}
