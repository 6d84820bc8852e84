/*
 * Three single-use commands apply one package record to the database collection: removal,
 * insertion and field-by-field update. Each checks the inherited Executed flag and sets it only
 * after its work finishes, so a call that throws leaves the command usable, while a completed one
 * rejects any later record. Removal and update first look the record up by Id and throw a
 * CommandException when nothing matches. Insertion saves the serialized manifest and every image
 * to the file store before writing the record, so the stored record carries the returned file
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MongoDB.Driver;
using MongoDB.Driver.GridFS;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using s4sy;
using s4syno;
using s4ut;

namespace BRASATRA.Sync.NoSql
{
    class DeleteCommand : MongoOperationBase
    {
        public DeleteCommand(string dbServerName, string dbUserName,
            string dbPassword) : base(dbServerName, dbUserName, dbPassword)
        {
        }


        public override void ApplyRecord(IRecord item)
        {
            ArgumentChecks.NotNull(item, "item");

            if (this.Executed)
                throw new CommandException("This CommandObject was already executed.", this, null);

            // The same Id query serves both the existence check and the removal.
            IMongoQuery query = Query<PackageInfo>.EQ(e => e.Id, item.Id);

            if (this.Collection.FindOne(query) == null)
                throw new CommandException("There was no item to remove.", this, null);

            this.Collection.Remove(query);

            // File references come from the passed item, not from the stored document; the record
            // is removed before its data and image files.
            GridFsStorage.DeleteFile(item.DataFileReference, ConnectionString, DatabaseName);

            foreach (IPackageImage image in item.Images)
                GridFsStorage.DeleteFile(image.FileReference, ConnectionString, DatabaseName);

            // Reached only if every delete returned, so a failed file delete leaves Executed
            // false.
            Executed = true;
        }
    }

    class InsertCommand : MongoOperationBase
    {
        public InsertCommand(string dbServerName, string dbUserName,
            string dbPassword) : base(dbServerName, dbUserName, dbPassword)
        {
        }


        public override void ApplyRecord(IRecord item)
        {
            if (this.Executed)
                throw new CommandException("This CommandObject was allready executed.", this, null);

            ArgumentChecks.NotNull(item, "item");

            try
            {
                // References are assigned before Insert so the inserted document holds them.
                item.DataFileReference = CreateGridFSDocumentFromHashStream(item);

                CreateGridFSDocumentFromDependencyStreams(item);

                // Only a duplicate-key failure is wrapped into a CommandException, with the driver
                // exception as its inner exception; any other exception passes through unchanged.
                this.Collection.Insert(item);
            }
            catch(MongoDuplicateKeyException ex)
            {
                throw new CommandException("The database detected a duplicated key on insert.",
                    this, ex);
            }
            Executed = true;
        }

        private void CreateGridFSDocumentFromDependencyStreams(IRecord item)
        {
            // Each image's FileReference is overwritten with the value returned by SaveImage.
            foreach (var image in item.Images)
                image.FileReference = GridFsStorage.SaveImage(image.Image, 
                    image.Name, image.FileFormat, ConnectionString, DatabaseName);
        }     

        private String CreateGridFSDocumentFromHashStream(IRecord item)
        {
            byte[] data = BinarySerializer.Serialize(item.Manifest);
            // For example, Creator "Dev", Name "Sync" and Version "1.0" give "dev.sync.1.0", and
            // the file name becomes "dev.sync.1.0_Data".
            string itemID = item.Creator.ToLower() + "." + item.Name.ToLower() + "." + item.Version;
            string fileName = string.Format("{0}_{1}", itemID, "Data");

            return GridFsStorage.SaveBytes(data, fileName, ConnectionString, DatabaseName);
        }
    }

    class UpdateCommand : MongoOperationBase
    {
        public UpdateCommand(string dbServerName, string dbUserName,
            string dbPassword) : base(dbServerName, dbUserName, dbPassword)
        {
        }


        public override void ApplyRecord(IRecord item)
        {
            ArgumentChecks.NotNull(item, "item");

            // The cast is needed because the Translations value is read from a PackageInfo member,
            // not from IRecord.
            PackageInfo nosqlItem = item as PackageInfo;
            if (nosqlItem == null)
                throw new ArgumentException("Can only update BRASATRA.Sync.NoSql.Item instances.");

            if (this.Executed)
                throw new CommandException("This CommandObject was allready executed.", this, null);

            IMongoQuery query = Query<PackageInfo>.EQ(e => e.Id, item.Id);

            if (this.Collection.FindOne(query) == null)
                throw new CommandException("There was no matching item to update.", this, null);

            // Only the named fields are set, so Id and the stored file references keep their
            // values. Each dependency becomes a BsonDocument, and Flags values are boxed to object
            // so the dictionary can build a BsonDocument.
            IMongoUpdate update = MongoDB.Driver.Builders.Update
                .Set("LocalImportDate", item.LocalImportDate)
                .Set("Creator", item.Creator)
                .Set("Dependencies", new BsonArray(item.Dependencies.Select(e => e.ToBsonDocument())))
                .Set("Description", item.Description)
                .Set("Name", item.Name)
                .Set("Tags", new BsonArray(item.Tags))
                .Set("Version", item.Version)
                .Set("Flags", new BsonDocument(item.Flags.ToDictionary(e => e.Key, e => 
                    (object)e.Value)))
                .Set("Translations", new BsonDocument(nosqlItem.Translations.ToDictionary(e => e.Key, 
                    e => (object)e.Value)));

            this.Collection.Update(query, update);
             
            Executed = true;
        }
    }
}
