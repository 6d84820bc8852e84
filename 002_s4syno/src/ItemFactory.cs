/*
 * Builds a package record from its parts, stamps it with the current UTC time as its local import
 * date and derives its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemFactory : IItemFactory
{
	private readonly IConnectionSettings settings;

	public ItemFactory(IConnectionSettings settings)
	{
		ArgumentGuard.NotNull((object)settings, "connectionSettings");
		this.settings = settings;
	}

	/// <summary>
	/// Key joins the lowercased creator, the lowercased name and the unchanged version with dots:
	/// creator Tools, name Grid and version 1.2 give tools.grid.1.2. Creator, name and images must
	/// not be null, and images is copied into a new array.
	/// </summary>
	public IDocument CreateItem(string id, ContentKind content, string name, string version, DescriptorBase descriptor, string creator, string description, IEnumerable<string> tags, IDictionary<string, string> flags, IEnumerable<DependencyBase> dependencies, IEnumerable<ImageRecordBase> images)
	{
		PackageRecord package = new PackageRecord(this.settings.ConnectionString, this.settings.DatabaseName)
		{
			Id = id,
			Name = name,
			Descriptor = descriptor,
			Description = description,
			Content = content,
			LocalImportDate = DateTime.UtcNow,
			Creator = creator,
			Version = version,
			Tags = tags,
			Flags = flags,
			Dependencies = dependencies,
			Images = images.ToArray<ImageRecordBase>(),
			Key = creator.ToLower() + "." + name.ToLower() + "." + version
		};
		return package;
	}
}
