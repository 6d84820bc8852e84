namespace MigraDocReporting
{
    public interface ITableModel : IElement
    {
        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// For tables, a border means equal column widths in both the PDF and the HTML output.
        /// </summary>
        bool HasBorder { get; set; }

        bool IsHeader { get; set; }

        /// <summary>
        /// Gets or sets the proportion of the width used, for relative column tables.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets or sets how the column widths of a table will be determined in the PDF report.
        /// </summary>
        WidthMode WidthMode { get; set; }

        /// <summary>
        /// row and column are zero-based and must stay within RowCount and ColumnCount.
        /// </summary>
        void SetCell(int row, int column, CellFormat value);

        void SetText(int row, int column, TextRun value);
    }
}
