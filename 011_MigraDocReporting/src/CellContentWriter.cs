/*
 * Writes report content into one MigraDoc table cell instead of a page section, offering the same
 * calls as the section writer so a column of a layout table can be filled like a page. Each Add
 * method appends new MigraDoc elements to the cell in call order. Tables and images are sized
 * against GetScale, which is the cell's column width less its indents. The cell and the
 * ReportDefinition are fixed at construction and supply the target space, border width, styles and
 * colours.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Cell level MigraDoc report section based.
    /// </summary>
    internal class CellContentWriter : IRenderSink                                  
    {
        /// <summary>
        /// Target cell; every Add method appends to its content, so elements appear in the order
        /// the calls arrive.
        /// </summary>
        private readonly Cell cell;
        private readonly ReportDefinition definition;
        public CellContentWriter(Cell cell, ReportDefinition definition)
        {
            this.cell = cell;
            this.definition = definition;
        }

        /// <summary>
        /// Method called by *SectionState* to add a offset.
        /// </summary>
        public void AddBreak(int height)
        {
            // A 1-wide text frame with the requested height acts as an empty vertical spacer
            // inside the cell.
            var tf = cell.AddTextFrame();
            tf.Width = 1;
            tf.Height = height;
        }
        /// <summary>
        /// Method called by *SectionState* to add a offset.
        /// </summary>
        public void AddBreak()
        {
            var tf = cell.AddTextFrame();
            tf.Width = 1;
            // Same spacer, with its height taken from definition.PageRestarting instead of a
            // caller value.
            tf.Height = definition.PageRestarting; 
        }
        /// <summary>
        /// Method called by *SectionState* to add a line of text.
        /// </summary>
        public void AddParagraphs(System.Collections.Generic.IList<TextParagraph> paragraphs)
        {
            // One NumberingState is shared by every paragraph of this call, so numbering state
            // carries from paragraph to paragraph here and starts over on the next call.
            var numbering = new NumberingState();
            Paragraph parag;
            foreach (TextParagraph text in paragraphs)
            {
                parag = cell.AddParagraph();
                DocumentConverter.WriteParagraph(parag, text, numbering, definition);
            }
        }
        /// <summary>
        /// Method called by *SectionState* to add a line of text.
        /// </summary>
        public void AddSpans(System.Collections.Generic.IList<TextRun> runs, TextAlignment alignment)
        {
            var parag = cell.AddParagraph();
            parag.Format.Alignment = DocumentConverter.ToAlignment(alignment);
            foreach (TextRun run in runs)
            {
                // All runs share one paragraph, and the run's Type name is passed as the style
                // name, so each TextRun type needs a style of that exact name in the document.
                var formattedText = parag.AddFormattedText(run.Text, run.Type.ToString());
                if(run.IsSubscript)
                {
                    formattedText.Subscript = true;
                }
                if(run.IsSuperscript)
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
            var para1 = cell.AddParagraph();
            para1.Format.Alignment = ParagraphAlignment.Center;
            // The image sits in its own centred paragraph, and its width comes straight from the
            // caller.
            para1.AddImage(path).Width = width;
            // An empty caption adds no caption paragraph; caption must not be null because Length
            // is read.
            if (caption.Length > 0)
            {
                var para = new Paragraph();
                para.Format.Alignment = ParagraphAlignment.Center;
                para.AddText(caption);
                cell.Add(para);
            }
        }
        /// <summary>
        /// Method called by *SectionState* to add a table.
        /// </summary>
        public void AddTable(TableGrid grid)
        {
            var table = cell.Elements.AddTable();
            var pagewidth = GetScale();
            // Column widths are fitted to the cell's usable width rather than the page, so a table
            // in a narrow column is narrowed with it.
            ColumnWidthCalculator.ComputeColumnWidths(cell.Document, table, grid, pagewidth);
            table.Borders.Visible = true;
        
            table.Borders.Width = definition.Borders.Primary.Width;
            // Rows are added up front so table[r, c] can reach every grid row in the loop below.
            for (var i = 0; i < grid.RowCount; i++)
            {
                table.AddRow();
            }
            Cell tableCell;
            for (var c = 0; c < grid.ColumnCount; c++)
            {
                for (var r = 0; r < grid.RowCount; r++)
                {
                    tableCell = table[r, c];
                    var txt = grid.GetText(r, c);
                    tableCell.AddParagraph(txt.Text);
                    var cellFormat = grid.GetCell(r, c);
                    // Merge counts come straight from the grid cell, so a JoinRight of 1 spans the
                    // next column; merged-over cells still get text and formatting written by this
                    // loop.
                    tableCell.MergeRight = cellFormat.JoinRight;
                    tableCell.MergeDown = cellFormat.JoinBottom;
                    var cellType = grid.GetCell(r, c).Type;
                    // Custom cells carry their own colours; every other type looks its colours up
                    // in definition.RuleStyle by type.
                    if (cellType == CellType.Custom)
                    {
                        tableCell.Shading.Color = DocumentConverter.ToMigraColor(grid.GetCell(r, c).Background);
                        tableCell.Format.Font.Color = DocumentConverter.ToMigraColor(grid.GetCell(r, c).Foreground);
                    }
                    else
                    {
                        tableCell.Shading.Color = DocumentConverter.ToMigraColor(definition.RuleStyle[cellType].Background);
                        tableCell.Format.Font.Color = DocumentConverter.ToMigraColor(definition.RuleStyle[cellType].Foreground);
                    }
                    // Non-Default cells take their own alignment; Default cells take the style
                    // alignment.
                    if (cellType == CellType.Custom || grid.GetCell(r, c).Type != CellType.Default)
                    {
                        tableCell.Format.Alignment = DocumentConverter.ToAlignment(grid.GetCell(r, c).Alignment);
                    }
                    else
                    {
                        tableCell.Format.Alignment = DocumentConverter.ToAlignment(definition.RuleStyle[cellType].MyAlignment);
                    }
                }
            }
            // Unless the grid is Frozen, the first row's KeepWith covers all other rows, asking
            // MigraDoc to keep the whole table on one page; with 5 rows, KeepWith is 4.
            if (!grid.Frozen)
            {
                table.Rows[0]
                    .KeepWith = (int) table.Rows.Count - 1;
            }
        }

        /// <summary>
        /// Usable width inside the cell is the column width minus the left and right indent, for
        /// example 200 - 3 - 3 = 194.
        /// </summary>
        public double GetScale()
        {
            return 
                (float)cell.Column.Width - (float)cell.Format.LeftIndent - (float)cell.Format.RightIndent;
        }
    }
}
