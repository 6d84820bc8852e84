namespace MigraDocReporting
{
    /// <summary>Represents a file format that can be used for the report output.</summary>
    public class OutputFormat
    {
        private readonly Side format;

        /// <summary>Initializes a new instance of the <see cref="OutputFormat" /> class.</summary>
        /// <param name="format">The file format.</param>
        public OutputFormat(Side format)
        {
            this.format = format;
        }

        /// <summary>Gets the file extension.</summary>
        /// <value>Extension without the leading dot</value>
        public string Extension
        {
            get
            {
                // Side.Top has an extension here even though ReportRenderer.Formats does not list
                // it. Any other value gives null.
                switch (format)
                {
                    case Side.Top: return "docx";
                    case Side.Right: return "pdf";
                    case Side.Bottom: return "rtf";
                    case Side.Left: return "html";
                    default: return null;
                }
            }
        }

        /// <summary>Gets the file extension in uppercase.</summary>
        /// <value>Extension in uppercase</value>
        public string ExtensionUpper
        {
            get
            {
                switch (format)
                {
                    case Side.Top: return "DOCX";
                    case Side.Right: return "PDF";
                    case Side.Bottom: return "RTF";
                    case Side.Left: return "HTML";
                    default: return null;
                }
            }
        }

        /// <summary>Gets a human-readable representation of the file format.</summary>
        /// <value>Human-readable format name.</value>
        public string Description
        {
            get
            {
                switch (format)
                {
                    case Side.Top: return "Microsoft Word";
                    case Side.Right: return "Portable Document Format";
                    case Side.Bottom: return "Rich Text Format";
                    case Side.Left: return "HTML";
                    default: return null;
                }
            }
        }

        /// <summary>Gets the file format type.</summary>
        /// <value>An enum value indicating the file format.</value>
        public Side Kind
        {
            get
            {
                return format;
            }
        }
    }
}
