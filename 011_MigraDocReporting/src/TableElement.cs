/*
 * Table element that wraps a TableGrid of the size given at construction. Its properties expose
 * and change the grid's border, header, width and cell data, and WriteContent hands the whole grid
 * to the renderer's AddTable. The grid is created once and never replaced, so every setter changes
 * the same grid the renderer receives.
 */
using System;

namespace MigraDocReporting
{
    /// <summary>
    /// A <see cref="TableElement"/> offers data structure for some generic content.
    /// </summary>
    public class TableElement : ReportElement, ITableModel, IElement
    {
        private readonly TableGrid grid;

        public int RowCount
        {
            get { return grid.RowCount; }
        }

        public bool HasBorder
        {
            get
            {
                return grid.Bordered;
            }
            set
            {
                grid.Bordered = value;
            }
        }

        public bool IsHeader
        {
            get
            {
                // IsHeader is stored as the grid's Frozen flag.
                return grid.Frozen;
            }
            set
            {
                grid.Frozen = value;
            }
        }

        /// <summary>
        /// Set or gets the width of each columnn in relativ percent towards the report page size.
        /// </summary>
        public double Width
        {
            set 
            {
                // If no width mode has been chosen yet (the enum's zero value), setting a width
                // switches the mode to Fixed first; a mode that was set explicitly is kept.
                if (grid.WidthMode == 0)
                {
                    grid.WidthMode = WidthMode.Fixed;
                }
                // TableGrid rejects a width of zero or less with an ArgumentException.
                grid.ColumnWidth = value;
            }
            get
            {
                return grid.ColumnWidth;
            }
        }

        public int ColumnCount
        {
            get { return grid.ColumnCount; }
        }

        public void SetCell(int row, int column, CellFormat cellFormat)
        {
            // Checks both bounds before the grid is touched. For example, in a 3 by 2 table a row
            // of 3 or a column of -1 throws IndexOutOfRangeException.
            if (row >= grid.RowCount ||
                column >= grid.ColumnCount ||
                row < 0 || 
                column < 0)
            {
                throw new IndexOutOfRangeException("The values of row and column are outside of the CellFormat field.");
            }
            grid.SetCell(row, column, cellFormat);
        }
        public void SetText(int row, int column, TextRun text)
        {
            // Uses the same range check as SetCell; the run object itself is stored in the grid's
            // text matrix.
            if (row >= grid.RowCount ||
                column >= grid.ColumnCount ||
                row < 0 ||
                column < 0)
            {
                throw new IndexOutOfRangeException("The values of row and column are outside of the Text field.");
            }
            grid.SetCell(row, column, text);
        }
        public WidthMode WidthMode
        {
            get { return grid.WidthMode; }
            set { grid.WidthMode = value; }
        }

        public TableElement(int numberOfRows, int numberOfColumns)
        {
            // TableGrid throws if either count is below 1, and fills every cell with a Default
            // format and an empty text run.
            this.grid = new TableGrid(numberOfRows, numberOfColumns);
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            visitor.AddTable(grid);
        }
    }
}
