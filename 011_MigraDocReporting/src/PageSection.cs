using System;
using System.Drawing;
using System.Linq;
using MigraDocReporting;

namespace MigraDocReporting
{
	/// <summary>Represents the options that are available for the edge of a table column.</summary>
	public class PageSection
	{
		/// <summary>
		/// Slots are fixed by index: 0 is Header, 1 is Body and 2 is Footer, so the three
		/// properties below must keep these indices.
		/// </summary>
		private readonly ReportValue[] values;
		private bool visible;
		private double width;

		/// <summary>Initializes a new instance of the <see cref="PageSection" /> class with the specified width.</summary>
		/// <param name="width">The width of the edge.</param>
		public PageSection(double width)
		{
			Width = width;
			Visible = true;
			// Each slot starts with a default ReportValue, so Header, Body and Footer are never
			// null unless a caller assigns null.
			values = new ReportValue[3];
			for (var i = 0; i < values.Length; i++)
			{
				values[i] = new ReportValue();
			}
		}

		/// <summary>Initializes a new instance of the <see cref="PageSection" /> class with the default width.</summary>
		public PageSection() : this(0)
		{
		}

		/// <summary>Gets or sets a value specifying whether the edge is visible.</summary>
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>Gets or sets the width of the edge.</summary>
		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>Gets or sets the body value.</summary>
		public ReportValue Body
		{
			get
			{
				return values[1];
			}
			set
			{
				values[1] = value;
			}
		}

		/// <summary>Gets or sets the header value.</summary>
		public ReportValue Header
		{
			get
			{
				return values[0];
			}
			set
			{
				values[0] = value;
			}
		}

		/// <summary>Gets or sets the footer value.</summary>
		public ReportValue Footer
		{
			get
			{
				return values[2];
			}
			set
			{
				values[2] = value;
			}
		}
	}

	/// <summary>Represents edge information for the row in a table.</summary>
	public class ReportValue
	{
		/// <summary>
		/// Only the field that matches contentType is set by a constructor; the other fields keep
		/// their type defaults.
		/// </summary>
		private readonly DateTime date;
		private readonly ToggleState pageField;
		private readonly Bitmap image;
		private readonly string text;
		private readonly SectionKind contentType;

		public ReportValue()
		{
			// With no content given, the type is Appendix and the image, date and text stay at
			// their defaults.
			contentType = SectionKind.Appendix;
		}
		/// <summary>Initializes a new instance of the <see cref="ReportValue" /> class with a bitmap.</summary>
		/// <param name="image">The image to show in the cell.</param>
		public ReportValue(Bitmap image)
		{
			contentType = SectionKind.Image;
			this.image = image;
		}
		/// <summary>Initializes a new instance of the <see cref="ReportValue" /> class with a DateTime.</summary>
		/// <param name="date">The date to show in the cell.</param>
		public ReportValue(DateTime date)
		{
			contentType = SectionKind.Unspecified;
			this.date = date;
		}
		/// <summary>Initializes a new instance of the <see cref="ReportValue" /> class with a page field.</summary>
		/// <param name="pageField">The page field to show in the cell.</param>
		public ReportValue(ToggleState pageField)
		{
			contentType = SectionKind.PageField;
			this.pageField = pageField;
		}
		/// <summary>Initializes a new instance of the <see cref="ReportValue" /> class with a string.</summary>
		/// <param name="text">The text to show in the cell.</param>
		public ReportValue(string text)
		{
			contentType = SectionKind.Text;
			this.text = text;
		}

		/// <summary>Gets the image for the current table row.</summary>
		public Bitmap Image
		{
			get
			{
				return this.image;
			}
		}
		/// <summary>Gets the date for the current table row.</summary>
		internal DateTime Date
		{
			get
			{
				return this.date;
			}
		}
		/// <summary>Gets the page field for the current table row.</summary>
		internal ToggleState PageField
		{
			get
			{
				return this.pageField;
			}
		}
		/// <summary>Gets the text for the current table row.</summary>
		internal string Text
		{
			get
			{
				return this.text;
			}
		}
		/// <summary>Gets the content type for the current table row.</summary>
		internal SectionKind ContentType
		{
			get
			{
				return this.contentType;
			}
		}
	}

	/// <summary>Represents edge information for each row in a table.</summary>
	public class SectionPair
	{
		/// <summary>
		/// Index 0 backs Secondary and index 1 backs Primary; both start as default PageSection
		/// instances (visible, width 0).
		/// </summary>
		private readonly PageSection[] sections;
		/// <summary>Initializes a new instance of the <see cref="SectionPair" /> class.</summary>
		public SectionPair()
		{
			sections = new PageSection[2];
			for (var i = 0; i < sections.Length; i++)
			{
				this.sections[i] = new PageSection();
			}
		}

		/// <summary>Gets the rows edge options.</summary>
		public PageSection Primary
		{
			get
			{
				return sections[1];
			}
		}

		/// <summary>Gets the columns edge options.</summary>
		public PageSection Secondary
		{
			get
			{
				return sections[0];
			}
		}
	}

	/// <summary>Builder to create reports.</summary>
	public class ReportRenderer
	{
		/// <summary>
		/// Formats exposes exactly these three kinds; Side.Top has an extension but is not offered
		/// here.
		/// </summary>
		private readonly OutputFormat[] formats = new[] {
			new OutputFormat(Side.Right),
			new OutputFormat(Side.Bottom),
			new OutputFormat(Side.Left)
		};
		/// <summary>
		/// Maps an output kind to a factory that builds its renderer; kinds without an entry fall
		/// back to MigraDocReporter in CreateRenderer.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<Side, System.Func<OutputFormat, TempImageStore, IReportRenderer>> factories;
		private string styleName;
		private NumberingState numbering;

		/// <summary>Initializes a new instance of the <see cref="ReportRenderer" /> class.</summary>
		public ReportRenderer()
		{
			// Right and Bottom both use MigraDocReporter, which receives the format to choose PDF
			// or RTF; the HTML factory ignores both the format and the workspace.
			factories = new System.Collections.Generic.Dictionary<Side, System.Func<OutputFormat, TempImageStore, IReportRenderer>> {
				{Side.Right, (format, workspace) => new MigraDocReporter(format, workspace)},
				{Side.Bottom, (format, workspace) => new MigraDocReporter(format, workspace)},
				{Side.Left, (format, workspace) => new HtmlReporter()}
			};
		}

		/// <summary>Gets or sets the full qualified name of the Report Style to use.</summary>
		public string Style
		{
			get
			{
				return styleName;
			}
			set
			{
				styleName = value;
			}
		}

		/// <summary>Gets the different output formats available.</summary>
		public System.Collections.Generic.ICollection<OutputFormat> Formats
		{
			get
			{
				return formats;
			}
		}

		/// <summary>Creates a report and outputs it to a file.</summary>
		/// <param name="path">The path and filename of the resulting file.</param>
		/// <param name="outputFormat">The output format</param>
		/// <param name="report">The definition of the report's content</param>
		/// <param name="styleDefinition">The definition of the style of the report</param>
		/// <param name="style">The object containing all the information about the look of the report</param>
		/// <param name="hideTags">A collection of tags specifying the elements that should be left out in the report</param>
		/// <returns>The <see cref="SaveResult" /> of saving the report.</returns>
		public SaveResult Render(string path, OutputFormat outputFormat, System.Collections.Generic.IEnumerable<string> hideTags, ReportSource report, ReportDefinition styleDefinition, PageContent style)
		{
			// The image store is created before rendering so that content written during
			// RenderContent is still there when the reporter saves.
			var workspace = new TempImageStore();
			var reporter = CreateRenderer(outputFormat, workspace);

			try
			{
				RenderContent(report, reporter, hideTags, styleDefinition, style);
			}
			catch
			{
				workspace.Dispose();
				throw;
			}

			// The store is disposed only after Save returns, because saving may still read from
			// it.
			using (workspace)
			{
				return reporter.Save(path);
			}
		}

		/// <summary>Creates a report and outputs it to a memory stream.</summary>
		/// <param name="outputFormat">The output format</param>
		/// <param name="report">The definition of the report's content</param>
		/// <param name="styleDefinition">The definition of the style of the report</param>
		/// <param name="style">The object containing all the information about the look of the report</param>
		/// <param name="hideTags">A collection of tags specifying the elements that should be left out in the report</param>
		/// <returns>A <see cref="System.IO.MemoryStream" /> containing the report.</returns>
		public System.IO.MemoryStream RenderToStream(OutputFormat outputFormat, System.Collections.Generic.IEnumerable<string> hideTags, ReportSource report, ReportDefinition styleDefinition, PageContent style)
		{
			var workspace = new TempImageStore();
			var reporter = CreateRenderer(outputFormat, workspace);

			try
			{
				RenderContent(report, reporter, hideTags, styleDefinition, style);
			}
			catch
			{
				workspace.Dispose();
				throw;
			}

			// Same order as in Render: the store must outlive SaveToStream.
			using (workspace)
			{
				return reporter.SaveToStream();
			}
		}

		/// <summary>Creates a report and outputs it to an <see cref="IReportRenderer" />.</summary>
		/// <param name="report">The definition of the report's content</param>
		/// <param name="reporter">The renderer that is to be used to output the report</param>
		/// <param name="styleDefinition">The definition of the style of the report</param>
		/// <param name="style">The object containing all the information about the look of the report</param>
		/// <param name="hideTags">A collection of tags specifying the elements that should be left out in the report</param>
		public void RenderContent(ReportSource report, IReportRenderer reporter, System.Collections.Generic.IEnumerable<string> hideTags, ReportDefinition styleDefinition, PageContent style)
		{
			// Numbering is reset on every call, so a reused renderer starts each report from the
			// first heading again.
			this.numbering = new NumberingState();
			// Begin must run before any element is written; the readiness check in the loop throws
			// otherwise.
			reporter.Begin(styleDefinition, style);
			var tagFilter = new TagFilter(hideTags);

			// Content items that are not ReportElement are skipped silently.
			foreach (var reportElement in report.GetContentItems().OfType<ReportElement>())
			{
				// The check runs for each element, so a reporter that stops being ready partway
				// through fails at the next element.
				if (!reporter.IsReady() || !reporter.IsStarted())
				{
					throw new Exception("The IReporter has to be initialized before adding ReportElements.");
				}

				reportElement.WriteContent(reporter, this.numbering, tagFilter);
			}
		}

		private IReportRenderer CreateRenderer(OutputFormat outputFormat, TempImageStore workspace)
		{
			// Kinds without a factory, such as Side.Top, get a MigraDocReporter for that format.
			if (factories.ContainsKey(outputFormat.Kind))
			{
				return factories[outputFormat.Kind](outputFormat, workspace);
			}
			IReportRenderer reporter = new MigraDocReporter(outputFormat, workspace);
			return reporter;
		}
	}
}
