using System;
using System.Drawing;

using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// Encapsulates the formating information of a table cell in report.
    /// </summary>
    public class CellFormat
    {
        private readonly CellType type;
        private TextAlignment alignment;
        private readonly Color background;
        private readonly Color foreground;
        private int joinRight;
        private int joinBottom;

        /// <summary>
        /// Initializes a new instance of the type <see cref="CellFormat"/> for a defined
        /// Cell type like CellType.Default or CellType.Highlighted.
        /// </summary>
        /// <param name="cellType">Is the pre defined type of the cell.</param>
        public CellFormat(CellType cellType)
        {
            // Custom cells need colours and alignment, which only the other constructor accepts.
            if (cellType == CellType.Custom)
            {
                throw new System.Exception("For a custom CellFormat use the special constructor.");
            }
            // Predefined types leave the colours at default(Color) and the alignment at its enum
            // default.
            this.type = cellType;
        }

        /// <summary>
        /// Initializes a new instance of the type <see cref="CellFormat"/> for a custom
        /// CellType.
        /// </summary>
        /// <param name="backgroundColor">It is the cells background color.</param>
        /// <param name="fontColor">It is the cells font color.</param>
        /// <param name="alignment">It is the text alignment.</param>
        public CellFormat(Color backgroundColor, Color fontColor, TextAlignment alignment)
        {
            this.alignment = alignment;
            this.background = backgroundColor;
            this.foreground = fontColor;
            this.type = CellType.Custom;
        }

        /// <summary>
        /// Set or gets the cell join right.
        /// </summary>
        public int JoinRight
        {
            get
            {
                return joinRight;
            }
            set
            {
                // Zero means the cell spans no extra columns or rows; negative values throw.
                if (value < 0)
                {
                    throw new System.ArgumentException("A join value has to be greater or equal to zero.");
                }
                joinRight = value;
            }
        }

        /// <summary>
        /// Set or gets the cell join bottom.
        /// </summary>
        public int JoinBottom
        {
            get
            {
                return joinBottom;
            }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentException("A join value has to be greater or equal to zero.");
                }
                joinBottom = value;
            }
        }
        public TextAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        public Color Background { get { return background; } }
        public Color Foreground { get { return foreground; } }
        /// <summary>
        /// Is a defined type of a table cell.
        /// </summary>
        public CellType Type { get { return type; } }
    }
}
