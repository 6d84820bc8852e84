using System;
using System.Collections.Generic;
using System.Linq;

using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Holds the cell formats and texts of a table.
    /// </summary>
    public class TableGrid
    {
        private readonly List<List<CellFormat>> cellFormats;
        private readonly List<List<TextRun>> texts;

        private bool bordered;
        private WidthMode widthMode;
        private bool frozen;
        private double columnWidth = 1d;

        /// <summary>
        /// Initializes a new instance of the class <see cref="TableGrid"/>. The first parameter stands for
        /// the number of rows while the second parameter stands for the number of columns.
        /// </summary>
        /// <param name="numberOfRows">Is the number of rows the table should have.</param>
        /// <param name="numberOfColumns">Is the number of columns the table should have.</param>
        /// <exception cref="System.Exception">Thrown when one of the parameters is zero or less then zero.</exception>
        public TableGrid(int numberOfRows, int numberOfColumns)
        {

            // Both counts must be at least 1; ColumnCount, GetCell and the setters read row 0,
            // which must exist.
            if (numberOfRows < 1 || numberOfColumns < 1)
            {
                throw new System.Exception("The number of rows and columns has to be positiv.");
            }
            // Every cell starts with a Default format and an empty TextRun, so reads never return
            // null until a caller stores null.
            this.cellFormats = this.CreateCellFormats(numberOfRows, numberOfColumns);
            this.texts = this.CreateTexts(numberOfRows, numberOfColumns);
        }

        public int ColumnCount
        {
            get
            {
                // All rows are built with the same length, so row 0 gives the column count.
                return this.texts[0].Count;
            }
        }

        public bool Bordered
        {
            get
            {
                return bordered;
            }
            set
            {
                bordered = value;
            }
        }

        public bool Frozen
        {
            get { return frozen; }
            set { frozen = value; }
        }

        /// <summary>
        /// Gets or sets the size of one column relativ to the report page size.
        /// The value is given in percent.
        /// </summary>
        public double ColumnWidth
        {
            get { return columnWidth; }
            set 
            {
                // Written as !(value > 0) so that NaN is rejected along with zero and negatives.
                if (!(value > 0))
                {
                    throw new System.ArgumentException("The percentage has to be greater then zero.");
                }
                columnWidth = value; 
            }
        }

        public int RowCount
        {
            get
            {

                return this.texts.Count;
            }
        }

        public WidthMode WidthMode
        {
            get
            {

                return widthMode;
            }
            set
            {

                widthMode = value;
            }
        }

        /// <summary>
        /// Only the upper bounds are checked; a negative index reaches List and throws
        /// ArgumentOutOfRangeException there instead.
        /// </summary>
        public CellFormat GetCell(int row, int column)
        {
            if (row >= this.cellFormats.Count ||
                column >= this.cellFormats[0].Count)
            {
                throw new IndexOutOfRangeException();
            }
            return this.cellFormats[row][column];
        }
        public TextRun GetText(int row, int column)
        {
            if (row >= this.texts.Count ||
                column >= this.texts[0].Count)
            {
                throw new IndexOutOfRangeException();
            }
            return this.texts[row][column];
        }
        public void SetCell(int row, int column, CellFormat cellFormat)
        {
            if (row >= this.cellFormats.Count ||
                column >= this.cellFormats[0].Count)
            {
                throw new IndexOutOfRangeException();
            }
            this.cellFormats[row][column] = cellFormat;
        }
        public void SetCell(int row, int column, TextRun text)
        {
            if (row >= this.texts.Count ||
                column >= this.texts[0].Count)
            {
                throw new IndexOutOfRangeException();
            }
            this.texts[row][column] = text;
        }

        private List<List<CellFormat>> CreateCellFormats(int row, int column)
        {
            // The capacity is only preallocation; rows are added one by one below.
            List<List<CellFormat>> result = new List<List<CellFormat>>(row);
            for (int i = 0; i < row; i++)
            {
                result.Add(new List<CellFormat>());
                for (int j = 0; j < column; j++)
                {
                    result[i].Add(new CellFormat(CellType.Default));
                }
            }
   
            return result;
        }


        private List<List<TextRun>> CreateTexts(int row, int column)
        {
            List<List<TextRun>> result = new List<List<TextRun>>(row);
            for (int i = 0; i < row; i++)
            {
                result.Add(new List<TextRun>());
                for (int j = 0; j < column; j++)
                {
                    result[i].Add(new TextRun(""));
                }
            }
            
            return result;
        }
    }
}
