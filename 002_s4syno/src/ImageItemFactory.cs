/*
 * Builds image records bound to the configured connection string and database, filling in defaults
 * for a missing name or tags.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

public class ImageItemFactory : IImageItemFactory
{
	private const string DefaultName = "Nameless";
	private readonly string connectionString;
	private readonly string databaseName;

	public ImageItemFactory(IConnectionSettings settings)
	{
		ArgumentGuard.NotNull((object)settings, "connectionSettings");
		this.connectionString = settings.ConnectionString;
		this.databaseName = settings.DatabaseName;
	}

	/// <summary>
	/// A null tags list becomes an empty array, and a null, empty or whitespace name becomes
	/// "Nameless", so a name of "  " yields a record named Nameless.
	/// </summary>
	public ImageRecordBase CreateImageItem(Image image, ImageFormat format, string name = "", IEnumerable<string> tags = null)
	{
		tags = tags ?? new string[0];
		name = string.IsNullOrWhiteSpace(name) ? ImageItemFactory.DefaultName : name;
		return new ImageRecord(image, format, name, tags, this.connectionString, this.databaseName, null);
	}
}
