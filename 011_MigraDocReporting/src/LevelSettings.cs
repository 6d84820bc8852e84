using BRASATRA.Report.ReportModel;

namespace MigraDocReporting
{
    /// <summary>Manages the numbering of the sections. For each section, a type and a value can be specified.</summary>
    public class LevelSettings
    {
        private ListKind kind;
        private bool bold;
        private bool italic;

        /// <summary>Gets or sets the base numbering kind.</summary>
        public ListKind NumberingKind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }
        /// <summary>Gets or sets the flag indicating if the heading is displayed in bold.</summary>
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }
        /// <summary>Gets or sets the flag indicating if the heading is displayed in italic.</summary>
        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }
        /// <summary>Gets or sets the font size of the heading.</summary>
        /// <value>The font size of the heading.</value>
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                this.fontSize = value;
            }
        }
        /// <summary>
        /// Defaults for a new LevelSettings: font size 12, indent 10, spacing 10, number shown.
        /// </summary>
        private int fontSize = 12;
        /// <summary>Gets or sets the indent of the heading.</summary>
        /// <value>The indent of the heading.</value>
        public int Indent
        {
            get
            {
                return indent;
            }
            set
            {
                indent = value;
            }
        }
        private int indent = 10;
        /// <summary>Gets or sets the spacing of the heading.</summary>
        /// <value>The spacing of the heading.</value>
        public int Spacing
        {
            get
            {
                return spacing;
            }
            set
            {
                spacing = value;
            }
        }
        private int spacing = 10;
        /// <summary>Gets or sets a flag indicating if the number of the heading is shown.</summary>
        /// <value><c>true</c> shows the number; otherwise, <c>false</c>.</value>
        public bool ShowNumber
        {
            get
            {
                return showNumber;
            }
            set
            {
                showNumber = value;
            }
        }
        private bool showNumber = true;

        /// <summary>Gets or sets a value indicating whether the heading is underlined (HTML output).</summary>
        public bool Underline { get; set; }
    }

    /// <summary>Represents a string builder strategy to create numeric section labels.</summary>
    public class DecimalNumberPart : IHeadingLabeler
    {
        /// <summary>Computes a string made of the numeric characters corresponding to the index of the section.</summary>
        /// <param name="index">The index of the section.</param>
        /// <returns>The string computed from the index.</returns>
        /// <exception cref="System.Exception">The <paramref name="index" /> has to be higher then 0.</exception>
        public string Format(int index)
        {
            // Indices are 1-based. NumberingState yields 1 for the first element after Increment,
            // and 0 or a negative value throws.
            if (index < 1)
            {
                throw new System.Exception("Depth has to be higher then 0.");
            }
            return System.Convert.ToString(index);
        }
    }

    /// <summary>Represents the options for page numbering.</summary>
    public class ReportOptions
    {
        private bool enabled;

        /// <summary>Gets or sets a flag indicating if the page numbering is enabled.</summary>
        /// <value><c>true</c> if the page numbering is to be activated; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }
    }

    /// <summary>Manages the style and options of a report.</summary>
    public class ReportDefinition
    {
        private IHeadingNumberFormatter chapters;
        private IHeadingNumberFormatter columnFormat;
        private System.Collections.Generic.ICollection<LevelSettings> numberingStyles;
        private SectionPair borders;
        private System.Collections.Generic.ICollection<BorderStyle> paragraphOptions;
        private ReportOptions pageNumbering;
        private int pageRestarting;
        private CellStyles ruleStyle;
        private TextStyles textStyle;
        private int tableOfContentsDepth;
        private ChartStyle titlePage;

        /// <summary>Gets or sets the numbering formatter of the chapters.</summary>
        public IHeadingNumberFormatter Chapters
        {
            get
            {
                return chapters;
            }
            set
            {
                chapters = value;
            }
        }
        /// <summary>Gets or sets the numbering formatter of the sections and full-page elements (images, tables...).</summary>
        public IHeadingNumberFormatter ColumnFormat
        {
            get
            {
                return columnFormat;
            }
            set
            {
                columnFormat = value;
            }
        }
        /// <summary>Gets or sets the edges options of the tables generated in the report.</summary>
        public SectionPair Borders
        {
            get
            {
                return borders;
            }
            set
            {
                borders = value;
            }
        }
        /// <summary>Gets or sets the settings to use for the numbering of the sections.</summary>
        public System.Collections.Generic.ICollection<LevelSettings> NumberingStyles
        {
            get
            {
                return numberingStyles;
            }
            set
            {
                numberingStyles = value;
            }
        }
        /// <summary>Gets or sets the options of the paragraph separator to use in the content of the report.</summary>
        public System.Collections.Generic.ICollection<BorderStyle> ParagraphOptions
        {
            get
            {
                return paragraphOptions;
            }
            set
            {
                paragraphOptions = value;
            }
        }
        /// <summary>Gets or sets the page numbering options.</summary>
        public ReportOptions PageNumbering
        {
            get
            {
                return pageNumbering;
            }
            set
            {
                pageNumbering = value;
            }
        }
        /// <summary>Gets or sets the limit level for the page numbering inside the current section.</summary>
        /// <value>The section level above which the page numbering will recommence.</value>
        public int PageRestarting
        {
            get
            {
                return pageRestarting;
            }
            set
            {
                pageRestarting = value;
            }
        }

        /// <summary>Gets or sets the cell style definitions. Use CellType enumeration value to select which cell you want to change the style.</summary>
        public CellStyles RuleStyle
        {
            get
            {
                return ruleStyle;
            }
            set
            {
                ruleStyle = value;
            }
        }
        /// <summary>Gets or sets the level above which the sections will be excluded from the table of contents.</summary>
        public int TableOfContentsDepth
        {
            get
            {
                return tableOfContentsDepth;
            }
            set
            {
                tableOfContentsDepth = value;
            }
        }
        /// <summary>Gets or sets the text style.</summary>
        public TextStyles TextStyle
        {
            get
            {
                return textStyle;
            }
            set
            {
                textStyle = value;
            }
        }
        /// <summary>Gets or sets the options for the title page generation.</summary>
        public ChartStyle TitlePage
        {
            get
            {
                return titlePage;
            }
            set
            {
                titlePage = value;
            }
        }

        /// <summary>Gets a report style definition by default.</summary>
        public static ReportDefinition CreateMonochrome()
        {
            ReportDefinition rsd = new ReportDefinition() { TableOfContentsDepth = 3 };
            // Seven decimal parts cover seven levels; deeper levels reuse the last part through
            // DotSeparatedNumbering.
            IHeadingNumberFormatter returnedChapters = new DotSeparatedNumbering(new System.Collections.Generic.List<IHeadingLabeler>{
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart()
            });
            rsd.ColumnFormat = returnedChapters;
            // The same formatter instance is shared by Chapters and ColumnFormat.
            rsd.Chapters = returnedChapters;

            TextStyles textStyle = new TextStyles();
            rsd.TextStyle = textStyle;

            LevelSettings n14s12r = new LevelSettings();
            n14s12r.FontSize = 14;
            n14s12r.Spacing = 24;
            n14s12r.Indent = 12;
            n14s12r.Bold = true;
            n14s12r.Italic = false;
            n14s12r.ShowNumber = true;
            // Only the first level sets NumberingKind; the other levels keep the enum default.
            n14s12r.NumberingKind = ListKind.Numbered;

            LevelSettings n13s13a = new LevelSettings();
            n13s13a.FontSize = 13;
            n13s13a.Spacing = 10;
            n13s13a.Indent = 5;
            n13s13a.Bold = true;
            n13s13a.Italic = false;
            n13s13a.ShowNumber = true;

            LevelSettings n11s13a = new LevelSettings();
            n11s13a.FontSize = 11;
            n11s13a.Spacing = 10;
            n11s13a.Indent = 5;
            n11s13a.Bold = true;
            n11s13a.Italic = false;
            n11s13a.ShowNumber = true;

            LevelSettings boldItalicLevel = new LevelSettings();
            boldItalicLevel.FontSize = 11;
            boldItalicLevel.Spacing = 10;
            boldItalicLevel.Indent = 5;
            boldItalicLevel.Bold = true;
            boldItalicLevel.Italic = true;
            boldItalicLevel.ShowNumber = false;

            LevelSettings plainLevel = new LevelSettings();
            plainLevel.FontSize = 11;
            plainLevel.Spacing = 10;
            plainLevel.Indent = 5;
            plainLevel.Bold = false;
            plainLevel.Italic = false;
            plainLevel.ShowNumber = false;

            LevelSettings italicLevel = new LevelSettings();
            italicLevel.FontSize = 11;
            italicLevel.Spacing = 10;
            italicLevel.Indent = 5;
            italicLevel.Bold = false;
            italicLevel.Italic = true;
            italicLevel.ShowNumber = false;

            // Insertion order defines the level order: the first entry styles the top level, and
            // six levels are defined.
            rsd.NumberingStyles = new System.Collections.Generic.List<LevelSettings>();
            rsd.NumberingStyles.Add(n14s12r);
            rsd.NumberingStyles.Add(n13s13a);
            rsd.NumberingStyles.Add(n11s13a);
            rsd.NumberingStyles.Add(boldItalicLevel);
            rsd.NumberingStyles.Add(plainLevel);
            rsd.NumberingStyles.Add(italicLevel);

            ChartStyle titlePage = new ChartStyle();
            titlePage.PrimaryColor = System.Drawing.Color.Black;
            titlePage.SubtitleSize = 14;
            titlePage.LabelSize = 12;
            titlePage.Italic = true;
            titlePage.SecondaryColor = System.Drawing.Color.Black;
            titlePage.Padding = 24;
            titlePage.Bold = true;
            rsd.TitlePage = titlePage;

            // A default SectionPair has both edges visible with width 0.
            SectionPair tableEdge = new SectionPair();
            rsd.Borders = tableEdge;

            CellStyles ruleStyle = new CellStyles();
            rsd.RuleStyle = ruleStyle;

            // Both presets use 15 for PageRestarting.
            rsd.PageRestarting = 15;

            return rsd;
        }

        /// <summary>Gets a colored report style definition.</summary>
        public static ReportDefinition CreateColorful()
        {
            ReportDefinition style = new ReportDefinition { TableOfContentsDepth = 3 };
            // Same numbering set-up as CreateMonochrome: seven decimal parts shared by Chapters
            // and ColumnFormat.
            IHeadingNumberFormatter globalChaptersGenerator = new DotSeparatedNumbering(new System.Collections.Generic.List<IHeadingLabeler>{
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart(),
                new DecimalNumberPart()
            });
            style.ColumnFormat = globalChaptersGenerator;
            style.Chapters = globalChaptersGenerator;

            var textStyle = new TextStyles();
            style.TextStyle = textStyle;

            LevelSettings n14s13a = new LevelSettings();
            n14s13a.FontSize = 14;
            n14s13a.Spacing = 24;
            n14s13a.Indent = 12;
            n14s13a.Bold = true;
            n14s13a.Italic = false;
            n14s13a.ShowNumber = true;
            n14s13a.NumberingKind = ListKind.Numbered;


            LevelSettings n13s9a = new LevelSettings();
            n13s9a.FontSize = 13;
            n13s9a.Spacing = 18;
            n13s9a.Indent = 9;
            n13s9a.Bold = true;
            n13s9a.Italic = false;
            n13s9a.ShowNumber = true;


            LevelSettings n11s10a = new LevelSettings();
            n11s10a.FontSize = 11;
            n11s10a.Spacing = 16;
            n11s10a.Indent = 8;
            n11s10a.Bold = true;
            n11s10a.Italic = false;
            n11s10a.ShowNumber = true;


            LevelSettings boldItalicLevel = new LevelSettings();
            boldItalicLevel.FontSize = 11;
            boldItalicLevel.Spacing = 10;
            boldItalicLevel.Indent = 5;
            boldItalicLevel.Bold = true;
            boldItalicLevel.Italic = true;
            boldItalicLevel.ShowNumber = false;


            LevelSettings plainLevel = new LevelSettings();
            plainLevel.FontSize = 11;
            plainLevel.Spacing = 10;
            plainLevel.Indent = 5;
            plainLevel.Bold = false;
            plainLevel.Italic = false;
            plainLevel.ShowNumber = false;


            LevelSettings italicLevel = new LevelSettings();
            italicLevel.FontSize = 11;
            italicLevel.Spacing = 10;
            italicLevel.Indent = 5;
            italicLevel.Bold = false;
            italicLevel.Italic = true;
            italicLevel.ShowNumber = false;


            style.NumberingStyles = new System.Collections.Generic.List<LevelSettings>();
            style.NumberingStyles.Add(n14s13a);
            style.NumberingStyles.Add(n13s9a);
            style.NumberingStyles.Add(n11s10a);
            style.NumberingStyles.Add(boldItalicLevel);
            style.NumberingStyles.Add(plainLevel);
            style.NumberingStyles.Add(italicLevel);

            var titlePage = new ChartStyle();
            titlePage.PrimaryColor = System.Drawing.Color.Aqua;
            titlePage.SubtitleSize = 14;
            titlePage.LabelSize = 12;
            titlePage.Italic = true;
            titlePage.SecondaryColor = System.Drawing.Color.BurlyWood;
            titlePage.Padding = 24;
            titlePage.Bold = true;
            style.TitlePage = titlePage;

            var tableEdge = new SectionPair();
            style.Borders = tableEdge;
            // Both edges are already visible from the PageSection constructor; these lines only
            // make that explicit.
            tableEdge.Primary.Visible = true;
            tableEdge.Secondary.Visible = true;

            var ruleStyle = new CellStyles();
            style.RuleStyle = ruleStyle;

            style.PageRestarting = 15;

            return style;
        }
    }

    /// <summary>Represents a string builder strategy to create alphabetical lowercase section labels.</summary>
    public class LowerAlphaNumbering : IHeadingLabeler
    {
        /// <summary>Computes a string made of the lowercase ASCII character corresponding to the index of the section.</summary>
        /// <param name="index">The index of the section.</param>
        /// <returns>The string computed from the index.</returns>
        public string Format(int index)
        {
            // Same scheme as UpperAlphaNumbering in lowercase: 1 to 26 map to 'a' to 'z', and 27
            // gives "aa".
            if (--index < 26)
            {
                return char.ConvertFromUtf32(index + 97);
            }
            return char.ConvertFromUtf32(96 + (index / 26)) + char.ConvertFromUtf32(97 + (index % 26));

        }
    }

    /// <summary>Represents a string builder strategy to create section labels separated by spaces.</summary>
    public class SpaceSeparatedNumbering : IHeadingNumberFormatter
    {
        private readonly System.Collections.Generic.IList<IHeadingLabeler> labelGenerators;

        /// <summary>Initializes a new instance of the <see cref="SpaceSeparatedNumbering" /> class.</summary>
        /// <param name="labelGenerators">The collection of string generators for each level.</param>
        public SpaceSeparatedNumbering(System.Collections.Generic.IList<IHeadingLabeler> labelGenerators)
        {
            this.labelGenerators = labelGenerators;
        }

        /// <summary>Builds a string with each level followed by a space, each level being represented by a generator.</summary>
        /// <param name="indices">The indices.</param>
        /// <returns>The label string created from the section index.</returns>
        public string Format(System.Collections.Generic.IList<int> indices)
        {
            string result = "";

            for (int i = 0; i < indices.Count; i++)
            {
                // Every level, the last included, is followed by a space, so {1, 2} gives "1 2 ".
                // There must be one generator for each level.
                result += labelGenerators[i].Format(indices[i]) + " ";
            }

            return result;
        }
    }

    /// <summary>Manages the border options of the paragraph separators.</summary>
    public class BorderStyle
    {
        private System.Drawing.Color topColor;
        private bool topVisible;
        private bool bottomVisible;
        private System.Drawing.Color bottomColor;
        private bool leftVisible;
        private System.Drawing.Color leftColor;
        private bool rightVisible;

        /// <summary>Gets or sets the color of the top border.</summary>
        public System.Drawing.Color TopColor
        {
            get
            {
                return topColor;
            }
            set
            {
                topColor = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the top border is visible.</summary>
        public bool TopVisible
        {
            get
            {
                return topVisible;
            }
            set
            {
                topVisible = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the bottom border is visible.</summary>
        public bool BottomVisible
        {
            get
            {
                return bottomVisible;
            }
            set
            {
                bottomVisible = value;
            }
        }
        /// <summary>Gets or sets the color of the bottom border.</summary>
        public System.Drawing.Color BottomColor
        {
            get
            {
                return bottomColor;
            }
            set
            {
                bottomColor = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the left border is visible.</summary>
        public bool LeftVisible
        {
            get
            {
                return leftVisible;
            }
            set
            {
                leftVisible = value;
            }
        }
        /// <summary>Gets or sets the color of the left border.</summary>
        public System.Drawing.Color LeftColor
        {
            get
            {
                return leftColor;
            }
            set
            {
                leftColor = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the right border is visible.</summary>
        public bool RightVisible
        {
            get
            {
                return rightVisible;
            }
            set
            {
                rightVisible = value;
            }
        }
    }

    /// <summary>Manages the style of the table cells.</summary>
    public class CellStyles
    {
        /// <summary>The predefined cell style for each CellType value.</summary>
        private readonly System.Collections.Generic.List<CellStyle> styles;

        /// <summary>
        /// Starts at 1. The CellType indexer does not use it.
        /// </summary>
        private int key = 1;

        /// <summary>Initializes a new instance of the <see cref="CellStyles" /> class.</summary>
        public CellStyles()
        {
            this.styles = new System.Collections.Generic.List<CellStyle>();
            // A style's position in the list must equal (int) of its CellType, because the indexer
            // looks it up by that value. Keep this order in step with the enum.
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Default, TextAlignment.Start, System.Drawing.Color.White, System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Heading, TextAlignment.Start, System.Drawing.Color.FromArgb(255, 220, 220, 220), System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Highlighted, TextAlignment.Left, System.Drawing.Color.Gold, System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Warning, TextAlignment.Left, System.Drawing.Color.Orange, System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Success, TextAlignment.Left, System.Drawing.Color.Green, System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Failure, TextAlignment.Left, System.Drawing.Color.Red, System.Drawing.Color.Black));
            this.styles.Add(new CellStyle(BRASATRA.Report.ReportModel.CellType.Custom, TextAlignment.Left, System.Drawing.Color.Indigo, System.Drawing.Color.White));
        }
        /// <summary>Gets or sets the index of the cellstyle.</summary>
        /// <value>The index of the cellstyle.</value>
        public int Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        /// <summary>Gets or sets the cell style associated with the given CellType. Use CellType enumeration value to select which cell you want to change the style.</summary>
        public CellStyle this[BRASATRA.Report.ReportModel.CellType type]
        {
            // The CellType value cast to int selects the list entry.
            get { return this.styles[(int)type]; }
            set { this.styles[(int)type] = value; }
        }

        /// <summary>Gets the cell styles that are stored in the collection.</summary>
        internal System.Collections.Generic.List<CellStyle> Items
        {
            get { return this.styles; }
        }
    }

    /// <summary>Manages the style of text-based elements in the report. The type of text (highlighted, annotation...) can be specified.</summary>
    public class TextStyles
    {
        private System.Collections.Generic.List<TextStyle> styles;

        /// <summary>Initializes a new instance of the <see cref="TextStyles" /> class.</summary>
        public TextStyles()
        {
            setDefaultValues();
        }

        public TextStyle this[BRASATRA.Report.ReportModel.TextType type]
        {
            // The TextType value cast to int selects the list entry, so Items must hold one style
            // per TextType in enum order.
            get { return styles[(int)type]; }
            set { styles[(int)type] = value; }
        }

        internal System.Collections.Generic.List<TextStyle> Items
        {
            get { return styles; }
        }

        private void setDefaultValues()
        {
            styles = new System.Collections.Generic.List<TextStyle>();
            // Default, Highlighted and Annotation are added in that order to match their TextType
            // positions.
            TextStyle ts1 = new TextStyle();
            ts1.TextColor = System.Drawing.Color.White;
            ts1.Bold = false;
            ts1.Italic = false;
            ts1.BackgroundColor = System.Drawing.Color.Black;
            ts1.Alignment = ElementSize.Medium;
            ts1.Underline = false;
            ts1.Size = 11;
            ts1.WordWrap = false;
            ts1.Type = BRASATRA.Report.ReportModel.TextType.Default;
            styles.Add(ts1);

            TextStyle ts2 = new TextStyle();
            ts2.TextColor = System.Drawing.Color.White;
            ts2.Bold = true;
            ts2.Italic = false;
            ts2.BackgroundColor = System.Drawing.Color.Red;
            ts2.Alignment = ElementSize.Medium;
            ts2.Underline = false;
            ts2.Size = 11;
            ts2.WordWrap = true;
            ts2.Type = BRASATRA.Report.ReportModel.TextType.Highlighted;
            styles.Add(ts2);

            TextStyle ts3 = new TextStyle();
            ts3.TextColor = System.Drawing.Color.White;
            ts3.Bold = false;
            ts3.Italic = false;
            ts3.BackgroundColor = System.Drawing.Color.Gray;
            ts3.Alignment = ElementSize.Medium;
            ts3.Underline = true;
            ts3.Size = 11;
            ts3.WordWrap = false;
            ts3.Type = BRASATRA.Report.ReportModel.TextType.Annotation;
            styles.Add(ts3);
        }
    }

    /// <summary>Manages the options of a <see cref="System.String" />. The type of the text (highlighted, annotation...) is to be specified.</summary>
    public class TextStyle
    {
        private int size;
        private System.Drawing.Color textColor;
        private bool bold;
        private bool italic;
        private System.Drawing.Color backgroundColor;
        private ElementSize alignment;
        private bool underline;
        private bool wordWrap;
        private BRASATRA.Report.ReportModel.TextType type;

        /// <summary>Gets or sets the color of the text.</summary>
        public System.Drawing.Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the text is to be displayed in bold.</summary>
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the text is to be displayed in italic.</summary>
        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }
        /// <summary>Gets or sets the background color.</summary>
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }
        /// <summary>Gets or sets the alignment of the text.</summary>
        public ElementSize Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the text is to be underlined.</summary>
        public bool Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value;
            }
        }
        /// <summary>Gets or sets the size of the text.</summary>
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                // Zero and negative sizes are rejected; a new TextStyle still holds 0 until Size
                // is set.
                if (value < 1)
                {
                    throw new System.InvalidOperationException("The size of a text must be greater then zero.");
                }
                size = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether the text is to be wrapped.</summary>
        public bool WordWrap
        {
            get
            {
                return wordWrap;
            }
            set
            {
                wordWrap = value;
            }
        }
        /// <summary>Gets the <see cref="BRASATRA.Report.ReportModel.TextType" /> for which the style applies.</summary>
        internal BRASATRA.Report.ReportModel.TextType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
    }

    /// <summary>Manages the style of the title page generation.</summary>
    public class ChartStyle
    {
        private System.Drawing.Color primaryColor;
        private int subtitleSize;
        private int labelSize;
        private bool italic;
        private bool bold;
        private System.Drawing.Color secondaryColor;
        private int padding;

        /// <summary>Gets or sets a value indicating whether the title page has a render-date line.</summary>
        public bool ShowRenderDate { get; set; }

        /// <summary>Gets or sets the color of the text in the content of the title page.</summary>
        public System.Drawing.Color PrimaryColor
        {
            get
            {
                return primaryColor;
            }
            set
            {
                primaryColor = value;
            }
        }
        /// <summary>Gets or sets the size of the text in the bottom of the content of the title page.</summary>
        public int SubtitleSize
        {
            get
            {
                return subtitleSize;
            }
            set
            {
                subtitleSize = value;
            }
        }
        /// <summary>Gets or sets the size of the title of the title page.</summary>
        public int LabelSize
        {
            get
            {
                return labelSize;
            }
            set
            {
                labelSize = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the text of the content of the title page is to be displayed in italics.</summary>
        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }
        /// <summary>Gets or sets a value indicating whether the text of the content of the title page is to be displayed in bold.</summary>
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }
        /// <summary>Gets or sets the color of the title in the title page.</summary>
        public System.Drawing.Color SecondaryColor
        {
            get
            {
                return secondaryColor;
            }
            set
            {
                secondaryColor = value;
            }
        }
        /// <summary>Gets or sets the size of the text in the content of the title page.</summary>
        public int Padding
        {
            get
            {
                return padding;
            }
            set
            {
                padding = value;
            }
        }
    }
}
