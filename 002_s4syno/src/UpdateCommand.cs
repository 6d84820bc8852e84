/*
 * Overwrites the editable fields of an existing package record in place, matched by Id, with a
 * single update built from the item's current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

internal class UpdateCommand : MongoCommand
{
	public UpdateCommand(string connectionString, string databaseName, string collectionName) : base(connectionString, databaseName, collectionName)
	{
	}

	public override void Execute(IDocument item)
	{
		ArgumentGuard.NotNull((object)item, "item");
		// A PackageRecord is required because Translations is read from it when the update is
		// built.
		PackageRecord package = item as PackageRecord;
		if (package == null)
		{
			throw new ArgumentException("Can only update BRASATRA.Sync.NoSql.Item instances.");
		}
		if (IsExecuted)
		{
			throw new CommandException("This CommandObject was allready executed.", this, (Exception) null);
		}
		IMongoQuery query = Query<PackageRecord>.EQ(e => e.Id, item.Id);
		if (Collection.FindOne(query) == null)
		{
			throw new CommandException("There was no matching item to update.", this, (Exception) null);
		}
		// Only the listed fields are set, so Id, Key, content, images and file references keep
		// their stored values. Dependencies are converted to BSON documents one by one, and Tags,
		// Flags, Dependencies and Translations must not be null or building the update throws.
		IMongoUpdate update = Update.Set("LocalImportDate", (BsonValue) item.LocalImportDate)
			.Set("Creator", (BsonValue) item.Creator)
			.Set("Dependencies", new BsonArray((IEnumerable<BsonValue>) item.Dependencies.Select(dependency => dependency.ToBsonDocument())))
			.Set("Description", (BsonValue) item.Description)
			.Set("Name", (BsonValue) item.Name)
			.Set("Tags", new BsonArray(item.Tags))
			.Set("Version", (BsonValue) item.Version)
			.Set("Flags", new BsonDocument(item.Flags.ToDictionary(flag => flag.Key, flag => (object) flag.Value)))
			.Set("Translations", new BsonDocument(package.Translations.ToDictionary(translation => translation.Key, translation => (object) translation.Value)));
		Collection.Update(query, update);
		IsExecuted = true;
	}
}
