/*
 * Removes one package record by Id and then deletes its content file and every image file from
 * database file storage.
 */
using System;

using MongoDB.Driver;
using MongoDB.Driver.Builders;

internal class DeleteCommand : MongoCommand
{
	public DeleteCommand(string connectionString, string databaseName, string collectionName) : base(connectionString, databaseName, collectionName)
	{
	}

	public override void Execute(IDocument item)
	{
		ArgumentGuard.NotNull((object)item, "item");
		if (IsExecuted)
		{
			throw new CommandException("This CommandObject was already executed.", this, (Exception) null);
		}
		IMongoQuery query = Query<PackageRecord>.EQ(e => e.Id, item.Id);
		// Checking first turns a missing record into a CommandException before any record or file
		// is touched.
		if (Collection.FindOne(query) == null)
		{
			throw new CommandException("There was no item to remove.", this, (Exception) null);
		}
		Collection.Remove(query);
		// File references come from the passed item, not from the stored record, so they must
		// match what was inserted.
		ImageStorage.DeleteFile(item.DataFileReference, ConnectionString, DatabaseName);
		foreach (ImageRecordBase image in item.Images)
		{
			ImageStorage.DeleteFile(image.DataFileReference, ConnectionString, DatabaseName);
		}
		IsExecuted = true;
	}
}
