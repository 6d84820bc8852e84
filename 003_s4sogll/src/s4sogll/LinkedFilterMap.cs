using System;
using System.Collections.Generic;
using System.Linq;
using s3;	// needed during conversion
using Geometry;
using s4ut;

namespace s4sogll
{
	/// <summary>
	/// Maps linked sources to filter attributes.
	/// </summary>
	public class LinkedFilterMap : IZoneDetail
	{
		private readonly IResolver resolver;
		private readonly IMapper mapper;
		private readonly Dictionary<string, SignalFilters.ComplexSpectrum> attributes;
		private string title;
		private string description;

		/// <summary>
		/// Initializes a new <c>LinkedFilterMap</c> instance using constructor injection.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="description">The description.</param>
		/// <param name="linkedSourcesToS3FilterMap">Dictionary of source string identifiers and S3 filters.</param>
		/// <param name="converter">Resolver retrieving the attribute of a mapped filter.</param>
		/// <param name="extractor">Mapper looking up a filter.</param>
		internal LinkedFilterMap(string title, string description, IDictionary<string, BoxGain> linkedSourcesToS3FilterMap, IResolver
				converter, IMapper extractor)
		{
			Guard.NotNull(linkedSourcesToS3FilterMap, nameof(linkedSourcesToS3FilterMap));
			Guard.NotNull(converter, nameof(converter));
			Guard.NotNull(extractor, nameof(extractor));
			resolver = converter;
			mapper = extractor;
			attributes = new Dictionary<string, SignalFilters.ComplexSpectrum>();
			foreach (KeyValuePair<string, BoxGain> kvp in linkedSourcesToS3FilterMap)
				attributes.Add(kvp.Key, Convert(kvp.Value));
			this.Title = title;
			this.Description = description;
		}
		/// <summary>
		/// Title.
		/// </summary>
		public string Title
		{
			get { return title; }
			private set { title = value; }
		}
		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get { return description; }
			private set { description = value; }
		}
		/// <summary>
		/// Dictionary of the attribute of every linked source.
		/// </summary>
		public IDictionary<string, SignalFilters.ComplexSpectrum> Attributes
		{
			get { return attributes; }
		}
		/// <summary>
		/// Converts an S3 filter to its attribute.
		/// </summary>
		private SignalFilters.ComplexSpectrum Convert(BoxGain filter)
		{
			var t = resolver.Retrieve(mapper.Lookup(filter));

			return t;
		}
	}
}
