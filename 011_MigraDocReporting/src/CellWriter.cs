/*
 * Writes report content into one cell of a MigraDoc table's first row, in the column given to the
 * constructor. Each Write overload builds a fresh ElementWriter over a CellContentWriter for that
 * cell and the report definition. Calls share no writer state, and content lands in the cell in
 * the order the calls are made.
 */
using System.Collections.Generic;
using System.Linq;
using MigraDoc.DocumentObjectModel.Tables;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Writes content into a single cell of the first row of a table.
    /// </summary>
    class CellWriter
    {
        /// <summary>
        /// Row index fixed at zero, so only cells of the first row are ever written.
        /// </summary>
        const int FirstRow = 0;

        readonly int column;
        readonly Cell cell;
        readonly ReportDefinition definition;
        readonly Table table;

        public CellWriter(ReportDefinition report, Table page, int headerLevel)
        {
            this.definition = report;
            this.table = page;

            this.column = headerLevel;
            // The column equals headerLevel. For example, a headerLevel of 2 targets the third
            // cell of the first row.
            this.cell = this.table[FirstRow, this.column];
            // prevent MigraDoc from displacing cells on pages
            this.cell.VerticalAlignment = VerticalAlignment.Top;
        }

        public void Write(IList<TextParagraph> elements)
        {
            var v = new ElementWriter(new CellContentWriter(this.cell, this.definition));
            v.Write(elements);
        }

        public void Write(IList<TextRun> elements, TextAlignment alignment)
        {
            var v = new ElementWriter(new CellContentWriter(this.cell, this.definition));
            v.Write(elements, alignment);
        }

        public void Write(string bmpFileName, string name, double scale)
        {
            var v = new ElementWriter(new CellContentWriter(this.cell, this.definition));
            v.Write(bmpFileName, name, scale);
        }

        public void Write(TableGrid matrixContentModel)
        {
            var v = new ElementWriter(new CellContentWriter(this.cell, this.definition));
            v.Write(matrixContentModel);
        }

        /// <summary>
        /// The number is passed straight through as a break count, and no further break is added
        /// after it.
        /// </summary>
        public void Write(int contentModel)
        {
            var v = new ElementWriter(new CellContentWriter(this.cell, this.definition));
            v.Write(contentModel);
        }
    }
}
