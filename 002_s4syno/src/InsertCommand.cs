/*
 * Writes a package's serialized content and its images to database file storage, records the
 * resulting file references on the item, and then inserts the item into the collection.
 */
using System;

using MongoDB.Driver;

internal class InsertCommand : MongoCommand
{
	public InsertCommand(string connectionString, string databaseName, string collectionName) : base(connectionString, databaseName, collectionName)
	{
	}

	public override void Execute(IDocument item)
	{
		if (IsExecuted)
		{
			throw new CommandException("This CommandObject was allready executed.", this, (Exception) null);
		}
		ArgumentGuard.NotNull((object)item, "item");
		try
		{
			// Files are written before the insert so that the stored document already carries
			// their references.
			item.DataFileReference = StoreContent(item);
			StoreImages(item);
			Collection.Insert<IDocument>(item);
		}
		catch (MongoDuplicateKeyException exception)
		{
			// A duplicate key reported by the database is rethrown as a CommandException with this
			// command attached.
			throw new CommandException("The database detected a duplicated key on insert.", this,
				(Exception) exception);
		}
		IsExecuted = true;
	}

	private void StoreImages(IDocument item)
	{
		foreach (ImageRecordBase image in item.Images)
		{
			image.DataFileReference = ImageStorage.SaveImage(image.Image, image.Name, image.FileFormat, ConnectionString, DatabaseName);
		}
	}

	private string StoreContent(IDocument item)
	{
		byte[] data = EntitySerializer.SaveEntity((ContentPayload)item.Content);
		// The file name follows the package key format, so creator Tools, name Grid and version
		// 1.2 give the file name tools.grid.1.2_Data.
		string text = item.Creator.ToLower() + "." + item.Name.ToLower() + "." + item.Version;
		string fileName = string.Format("{0}_{1}", (object) text, (object) "Data");
		return ImageStorage.StoreBytes(data, fileName, ConnectionString, DatabaseName);
	}
}
