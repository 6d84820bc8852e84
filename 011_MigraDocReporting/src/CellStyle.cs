using System.Drawing;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>Manages the style of table cells based on BRASATRA.Report.ReportModel.CellType.</summary>
    public class CellStyle
    {
        private TextAlignment alignmentValue;
        private Color background;
        private Color foreground;
        private CellType cellType;

        /// <summary>Initializes a new instance of the <see cref="CellStyle" /> class.</summary>
        /// <param name="type">The type of the new cell style instance.</param>
        /// <param name="alignment">The text alignment of the style.</param>
        /// <param name="backgroundColor">The background color of the style.</param>
        /// <param name="textColor">The text color of the style.</param>
        internal CellStyle(CellType type, TextAlignment alignment, Color backgroundColor, Color textColor)
        {
            // Values are stored as given; nothing here checks that the alignment or colours fit
            // the cell type.
            MyCellType = type;
            MyAlignment = alignment;
            Background = backgroundColor;
            Foreground = textColor;
        }

        /// <summary>Gets or sets the alignment of the text in the cell.</summary>
        public TextAlignment MyAlignment
        {
            get
            {
                return alignmentValue;
            }
            set
            {
                alignmentValue = value;
            }
        }

        /// <summary>Gets or sets the background color of the cell.</summary>
        public Color Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

        /// <summary>Gets or sets the text color of the cell.</summary>
        public Color Foreground
        {
            get
            {
                return foreground;
            }
            set
            {
                foreground = value;
            }
        }

        /// <summary>Gets or sets the type of cell the properties apply to.</summary>
        public CellType MyCellType
        {
            get
            {
                return cellType;
            }
            set
            {
                cellType = value;
            }
        }
    }
}
