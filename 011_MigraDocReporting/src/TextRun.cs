using System;
using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>
    /// The text model contains all information for a single string to display inside on the paragraph.
    /// </summary>
    public class TextRun
    {
        bool isSubscript;
        bool isSuperscript;
        string text;
        TextType type;

        /// <summary>
        /// Initializes a new instance of the type <see cref="TextRun"/>.
        /// </summary>
        /// <param name="text">The string stored inside.</param>
        public TextRun(string text)
        {
            this.text = text;
            isSubscript = false;
            isSuperscript = false;
            type = TextType.Default;
        }

        /// <summary>
        /// Initializes a new instance of the type <see cref="TextRun"/>.
        /// </summary>
        /// <param name="text">The text run to copy.</param>
        public TextRun(TextRun text)
        {
            // Copies each field of the other run; the string itself is shared, which is harmless
            // because strings are immutable.
            this.text = text.Text;
            this.isSubscript = text.IsSubscript;
            this.isSuperscript = text.IsSuperscript;
            this.type = text.Type;
        }

        /// <summary>
        /// Gets or sets the string that is encapsulated.
        /// </summary>
        public string Text { get { return text; } set { text = value; } }
        /// <summary>
        /// Gets or sets the subscript (like "3" in H3O).
        /// </summary>
        public bool IsSubscript { get { return this.isSubscript; } set { this.isSubscript = value; } }

        /// <summary>
        /// Gets or sets the superscript (like "3" in E = mc3).
        /// </summary>
        public bool IsSuperscript { get { return this.isSuperscript; } set { this.isSuperscript = value; } }

        /// <summary>
        /// Gets or sets the type of the text like "heading" or "keyword".
        /// </summary>
        public TextType Type { get { return this.type; } set { this.type = value; } }     
    }
}
