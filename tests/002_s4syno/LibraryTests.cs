using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BRASATRA.Sync.NoSql;
using s4lo;
using s4sy;
using s4syno;
using Xunit;

namespace Tests.s4syno
{
    /// <summary>
    /// The name must match the CollectionDefinition on ServerCollection. xUnit then creates one
    /// ServerFixture for the collection, passes it to the constructor and runs the collection's
    /// tests one after another.
    /// </summary>
    [Collection("002 stand-in server")]
    public class LibraryTests
    {
        readonly ServerFixture server;

        public LibraryTests(ServerFixture server) { this.server = server; }

        /// <summary>
        /// SetPixel throws when (1,1) is outside the bitmap, so width and height must be at least
        /// 2. The single red pixel is what the blob test reads back to prove the image survived the
        /// round trip.
        /// </summary>
        static Bitmap Picture(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            bitmap.SetPixel(1, 1, Color.Red);
            return bitmap;
        }

        /// <summary>
        /// Every package gets the content text "&lt;name&gt; content", the data type Loudspeaker
        /// version 2, one tag and one dependency on "base" in the same database. The tests read
        /// these values back. A null flags argument becomes an empty dictionary.
        /// </summary>
        static IRecord Package(IConnectionSettings location, string id, string creator, string name, string version = "1.0",
            string description = "", IDictionary<string, string> flags = null, params IPackageImage[] images)
        {
            return new RecordBuilder(location).BuildRecord(id, new Content(name + " content"), name, version,
                new DataTypeInfo("Loudspeaker", "2", "a box"), creator, description, new[] { "tag-" + name },
                flags ?? new Dictionary<string, string>(), new EntityBase[] { new DependencyReference("base", "Packages", location.DatabaseName) }, images);
        }

        /// <summary>
        /// Runs a fresh insert command through the server client's job runner.
        /// </summary>
        void Insert(IConnectionSettings location, IRecord record)
        {
            server.Client.RunJob(new MongoClientFactory(location).CreateCollectionWriter(), record);
        }

        [Fact]
        public void BuildsPackageAndImageRecords()
        {
            var location = server.Location();
            // A blank name is passed on purpose: the record is expected to report "Nameless" in
            // its place.
            var image = new ImageUploadClient(location).UploadImage(Picture(80, 60), ImageFormat.Png, " ");
            var record = (PackageInfo)Package(location, "acme.horn.1.0", "Acme", "Horn", images: image);

            Assert.Equal("Nameless", image.Name);
            Assert.Equal(80, ((ImageRecord)image).Width);
            // Ratio is width over height, so 80 by 60 gives 1.333…
            Assert.Equal(80f / 60, ((ImageRecord)image).Ratio);
            Assert.Equal("Png", ((ImageRecord)image).Format);
            Assert.Equal("acme.horn.1.0", record.InternalId);
            // ToString is expected to join name, version and id, as in "Horn 1.0 (acme.horn.1.0)".
            Assert.Equal("Horn 1.0 (acme.horn.1.0)", record.ToString());
            // Adding a German translation must not change Name, which keeps returning the base
            // name.
            record.Translations["de"] = new Dictionary<string, string> { { "Name", "Horn DE" } };
            Assert.Equal("Horn", record.Name);
            // Building a record stamps LocalImportDate with the current UTC time.
            Assert.True(DateTime.UtcNow - record.LocalImportDate < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void InsertsUpdatesAndDeletesAPackageWithItsFiles()
        {
            var location = server.Location();
            var factory = new MongoClientFactory(location);
            var repository = new MongoRepository(location);
            // An 8 by 4 picture makes the stored height 4, which is checked after the round trip.
            var record = Package(location, "p1", "Acme", "Horn", images: new ImageUploadClient(location).UploadImage(Picture(8, 4), ImageFormat.Png, "front"));

            server.Client.RunJob(factory.CreateCollectionWriter(), record);
            var stored = server.Client.RunJob(repository.CreateFilteredQuery("p1"));
            Assert.Equal("Horn content", ((Content)stored.Manifest).Text);
            Assert.Equal(4, stored.Images.Single().Image.Height);
            Assert.Equal("base", ((DependencyReference)stored.Dependencies.Single()).Id);
            Assert.Equal("Loudspeaker (2)", ((PackageInfo)stored).DataType.ToString());

            // The changed record has the same id, a new name, version and description, and no
            // images.
            var changed = Package(location, "p1", "Acme", "Big Horn", "1.1", "louder");
            // Here the remover command acts as an update of the stored p1, as the assertions that
            // follow show.
            server.Client.RunJob(factory.CreateCollectionRemover(), changed);
            stored = server.Client.RunJob(repository.CreateFilteredQuery("p1"));
            Assert.Equal("Big Horn", stored.Name);
            Assert.Equal("louder", stored.Description);
            // The stored data file reference still equals the first record's, so the update keeps
            // the file stored with the insert.
            Assert.Equal(record.DataFileReference, stored.DataFileReference);

            // The reader command deletes p1. Afterwards the query returns null and loading its
            // data file throws, so the GridFS file is removed as well.
            server.Client.RunJob(factory.CreateCollectionReader(), record);
            Assert.Null(server.Client.RunJob(repository.CreateFilteredQuery("p1")));
            Assert.Throws<MongoServerException>(() => GridFsStorage.LoadFileBytes(record.DataFileReference, location.ConnectionString, location.DatabaseName));
        }

        [Fact]
        public void CommandsRefuseDuplicatesMissingItemsAndASecondRun()
        {
            var location = server.Location();
            var factory = new MongoClientFactory(location);
            var insert = factory.CreateCollectionWriter();
            insert.ApplyRecord(Package(location, "p1", "Acme", "Horn"));

            // A command object runs only once: applying a second record to the same writer throws.
            Assert.Throws<CommandException>(() => insert.ApplyRecord(Package(location, "p2", "Acme", "Sub")));
            // A new writer with an id that is already stored fails, and the driver's duplicate-key
            // exception is kept as the inner exception.
            var duplicate = Assert.Throws<CommandException>(() => factory.CreateCollectionWriter().ApplyRecord(Package(location, "p1", "Acme", "Horn")));
            Assert.IsType<MongoDB.Driver.MongoDuplicateKeyException>(duplicate.InnerException);
            // The delete and update commands both refuse an id that is not stored.
            Assert.Throws<CommandException>(() => factory.CreateCollectionReader().ApplyRecord(Package(location, "none", "Acme", "Horn")));
            Assert.Throws<CommandException>(() => factory.CreateCollectionRemover().ApplyRecord(Package(location, "none", "Acme", "Horn")));
        }

        /// <summary>
        /// p1 and p3 are imported an hour before p2 and p4, so the newest batch is p2 and p4. The
        /// creators "beta" and "Beta" differ only in case, which tests case folding.
        /// </summary>
        IConnectionSettings Library()
        {
            var location = server.Location();
            var writer = new MongoClientFactory(location);
            var batch = DateTime.UtcNow;
            var items = new[]
            {
                Package(location, "p1", "Acme", "Horn", "1.0", "a loud horn", new Dictionary<string, string> { { "Use", "indoor outdoor" } }),
                Package(location, "p2", "Acme", "Sub", "2.0", "deep bass", new Dictionary<string, string> { { "Use", "indoor" } }),
                Package(location, "p3", "beta", "Array", "1.0", "line array", new Dictionary<string, string> { { "Use", "outdoor" } }),
                Package(location, "p4", "Beta", "Column", "1.0", "slim column", new Dictionary<string, string> { { "Use", "indoor" } }),
            };
            ((PackageInfo)items[0]).LocalImportDate = ((PackageInfo)items[2]).LocalImportDate = batch.AddHours(-1);
            ((PackageInfo)items[3]).LocalImportDate = batch;
            ((PackageInfo)items[1]).LocalImportDate = batch;
            // Each package gets its own writer because a command cannot be run twice.
            foreach (var item in items)
                writer.CreateCollectionWriter().ApplyRecord(item);
            return location;
        }

        static string[] Ids(IEnumerable<IRecord> records) { return records.Select(r => r.Id).ToArray(); }

        [Fact]
        public void QueriesSearchBrowseCountAndLocatePackages()
        {
            var repository = new MongoRepository(Library());
            var none = new Dictionary<string, string>();

            // Search text matches the creator case-insensitively: "acme" finds both Acme packages.
            // Running the query through the client or through Execute gives the same kind of
            // result.
            Assert.Equal(new[] { "p1", "p2" }, Ids(server.Client.RunJob(repository.CreateSetter(none, "acme"))));
            // The creator filter "beta" matches both "beta" and "Beta". The letter "e" then keeps
            // both packages.
            Assert.Equal(new[] { "p4", "p3" }, Ids(repository.CreateSetter(none, "e", new[] { "beta" }).Execute()));
            // Flag values match by case-insensitive substring: "OUT" finds "indoor outdoor" and
            // "outdoor".
            Assert.Equal(new[] { "p1", "p3" }, Ids(repository.CreateSetter(new Dictionary<string, string> { { "Use", "OUT" } }).Execute()));
            Assert.Equal(new[] { "p1" }, Ids(repository.CreateSetter(none, "loud horn").Execute()));
            // Every term must occur in the flag value. p2 and p4 ("indoor") contain "door" but not
            // "out", so only p1 and p3 match. The reverse query returns exactly the other two.
            Assert.Equal(new[] { "p1", "p3" }, Ids(repository.CreateRecordQuery("Use", new[] { "door", "out" }).Execute()));
            Assert.Equal(new[] { "p2", "p4" }, Ids(repository.CreateReverseRecordQuery("Use", new[] { "door", "out" }).Execute()));

            var paged = repository.CreateReader();
            paged.PageSize = 3;
            // With four packages and three per page, page 2 holds only the fourth package in the
            // reader's order, p3.
            paged.PageNumber = 2;
            Assert.Equal(new[] { "p3" }, Ids(paged.Execute()));
            var first = repository.CreateReader();
            first.PageSize = 3;
            Assert.Equal(new[] { "p1", "p2", "p4" }, Ids(first.Execute()));
            var typed = repository.CreateReader();
            // The data type name matches case-insensitively, so "loudspeaker" finds all four
            // "Loudspeaker" packages.
            typed.AddDataType("loudspeaker", "2");
            Assert.Equal(4, typed.Execute().Count());

            var count = repository.CreateUpdater();
            count.SetSearchText("array");
            // The updater counts the packages that match its search text. Only p3's "line array"
            // contains "array".
            Assert.Equal(1, count.Execute());
            Assert.Equal(4, repository.CreateCounter().Execute());

            var newest = repository.CreateRemover();
            // The limit of 5 is above the batch size, yet only the two packages with the newest
            // import time come back. They are sorted here because their order is not checked.
            newest.Limit = 5;
            Assert.Equal(new[] { "p2", "p4" }, Ids(newest.Execute()).OrderBy(x => x));
            // Creators are listed once each with case folded, so "beta" and "Beta" give the single
            // entry "Beta".
            Assert.Equal(new[] { "Acme", "Beta" }, repository.CreateWriter().Execute());
            Assert.Equal(new[] { "Array", "Column", "Horn", "Sub" }, repository.CreateNameLister().Execute());

            Assert.Equal("Sub", repository.CreateFilteredQuery("p2").Execute().Name);
            // The unknown id p9 is dropped, and the result follows the library's order rather than
            // the order of the request.
            Assert.Equal(new[] { "p2", "p3" }, Ids(repository.CreateProjectionQuery(new[] { "p3", "p2", "p9" }).Execute()));
            // The result 2 fits p3 standing fourth in the reader order above, which puts it on the
            // second page of two. When the search text "acme" excludes p3, the result is 0.
            Assert.Equal(2, repository.CreateBatchWriter("p3", 2, none).Execute());
            Assert.Equal(0, repository.CreateBatchWriter("p3", 2, none, "acme").Execute());
        }

        [Fact]
        public void NewestBatchOfAnEmptyLibraryIsAnError()
        {
            var repository = new MongoRepository(server.Location());
            // With no packages there is no newest batch, so that query throws, while the plain
            // reader returns an empty sequence.
            Assert.Throws<InvalidOperationException>(() => repository.CreateRemover().Execute());
            Assert.Empty(repository.CreateReader().Execute());
        }

        [Fact]
        public void StoresLoadsAndDeletesBlobsAndImages()
        {
            var location = server.Location();
            // A few hundred kilobytes in a repeating byte pattern, so any lost or reordered part
            // of the stored file changes the comparison.
            var bytes = Enumerable.Range(0, 600000).Select(i => (byte)(i * 7)).ToArray();

            var blob = GridFsStorage.SaveBytes(bytes, "big.bin", location.ConnectionString, location.DatabaseName);
            Assert.Equal(bytes, GridFsStorage.LoadFileBytes(blob, location.ConnectionString, location.DatabaseName));
            // The file name ends in ".tif" but the image is saved as PNG. The checks that follow
            // only need size and pixel to survive.
            var picture = GridFsStorage.SaveImage(Picture(5, 3), "shot.tif", ImageFormat.Png, location.ConnectionString, location.DatabaseName);
            // The loaded bitmap is disposed by the using block after its size and red pixel are
            // checked.
            using (var loaded = (Bitmap)GridFsStorage.LoadImage(picture, location.ConnectionString, location.DatabaseName))
            {
                Assert.Equal(new Size(5, 3), loaded.Size);
                Assert.Equal(Color.Red.ToArgb(), loaded.GetPixel(1, 1).ToArgb());
            }

            GridFsStorage.DeleteFile(blob, location.ConnectionString, location.DatabaseName);
            // Once deleted, the blob can neither be loaded nor deleted again: both calls throw
            // MongoServerException.
            Assert.Throws<MongoServerException>(() => GridFsStorage.LoadFileBytes(blob, location.ConnectionString, location.DatabaseName));
            Assert.Throws<MongoServerException>(() => GridFsStorage.DeleteFile(blob, location.ConnectionString, location.DatabaseName));
        }

        [Fact]
        public void ImportsFilesAndFoldersWithEvents()
        {
            var location = server.Location();
            var folder = StandIn.NewFolder();
            var names = new[] { "Horn", "Sub" };
            foreach (var name in names)
                File.WriteAllBytes(Path.Combine(folder, name + ".pkg"), BinarySerializer.Serialize(new Content(name)));
            var broken = Path.Combine(StandIn.NewFolder(), "broken.pkg");
            // Three arbitrary bytes that cannot be deserialized. The file sits in a folder of its
            // own so the pipeline only reaches it as a direct file path.
            File.WriteAllBytes(broken, new byte[] { 1, 2, 3 });

            // The factory takes three steps: read a file into an entity, turn the entity into a
            // record, and store the record. The stored packages are counted later.
            var factory = new ImportPipelineFactory(
                path => BinarySerializer.Deserialize<ISaveableEntity>(File.ReadAllBytes(path)),
                content => Package(location, ((Content)content).Text, "Acme", ((Content)content).Text),
                record => server.Client.RunJob(new MongoClientFactory(location).CreateCollectionWriter(), record));
            var pipeline = factory.CreatePipeline(new[] { folder, broken });
            var started = new List<string>();
            var progress = new List<int>();
            var failed = new List<Exception>();
            var finished = 0;
            pipeline.FileImported += started.Add;
            pipeline.ProgressChanged += progress.Add;
            pipeline.ErrorOccurred += failed.Add;
            pipeline.Completed += () => finished++;
            pipeline.Run();

            // The folder expands to its two .pkg files, and the broken file adds one more, giving
            // 3.
            Assert.Equal(3, pipeline.FileCount);
            // Sources are processed in the order given, and FileImported fires for the broken file
            // as well.
            Assert.Equal(broken, started.Last());
            // Progress reports one count per file, 1 to 3, including the one that fails.
            Assert.Equal(new[] { 1, 2, 3 }, progress);
            // The broken file is reported once as an InvalidOperationException, and the run goes
            // on to raise Completed exactly once.
            Assert.IsType<InvalidOperationException>(failed.Single());
            Assert.Equal(1, finished);
            Assert.Equal(2, new MongoRepository(location).CreateCounter().Execute());
            // A path that does not exist is refused when the pipeline is created, before any run.
            Assert.Throws<ArgumentException>(() => factory.CreatePipeline(Path.Combine(folder, "none")));
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(broken), true);
        }
    }

    public class ConversionTests
    {
        [Fact]
        public void EntitiesGoToBytesAndBack()
        {
            var bytes = BinarySerializer.Serialize(new Content("horn settings"));
            Assert.Equal("horn settings", BinarySerializer.Deserialize<Content>(bytes).Text);

            var other = new global::Persistence.DictionaryStore();
            other.WriteValue(new global::Persistence.StorageKey("other"), 1);
            // These bytes come from a plain DictionaryStore rather than a saved Content, so
            // deserializing them as Content throws ArgumentException.
            Assert.Throws<ArgumentException>(() => BinarySerializer.Deserialize<Content>(other.SerializeToBytes(true)));
        }

        [Fact]
        public void ClassifiesServerOutputLines()
        {
            // KeyResolver classifies the server's output lines into a ResolutionState and supplies
            // the Prefix and Suffix texts shown to the user.
            var analyzer = new MongoConfigurationFactory().CreateSettings("/db", "", "/data").KeyResolver;

            // A listening line gives Unset, and a null entry in the lines is accepted.
            Assert.Equal(ResolutionState.Unset, analyzer.Resolve(new[] { "[initandlisten] waiting for connections on port 27072", null }));
            // A bind failure gives Active even when a dbpath error line follows it.
            Assert.Equal(ResolutionState.Active, analyzer.Resolve(new[] { "ERROR: listen(): bind() failed errno:10048 Only one usage", "ERROR: dbpath" }));
            Assert.Equal("The package database server could not be started.", analyzer.Prefix);
            Assert.Equal(ResolutionState.Suspended, analyzer.Resolve(new[] { "ERROR: dbpath (/data) does not exist." }));
            Assert.Equal(ResolutionState.Closed, analyzer.Resolve(new[] { "ERROR: something else" }));
            // The test expects 3379 MB to appear in the suffix as " 4 GB", a whole number above
            // the amount.
            Assert.Equal(ResolutionState.Pending, analyzer.Resolve(new[] { "ERROR: Insufficient free space for journal files", "Please make at least 3379MB available" }));
            Assert.Contains(" 4 GB", analyzer.Suffix);
            Assert.Equal(ResolutionState.Pending, analyzer.Resolve(new[] { "ERROR: Insufficient free space for journal files" }));
            Assert.Equal("Free some disk space on the drive of the data folder and restart the program.", analyzer.Suffix);
            // A null second line gets the same generic suffix as having no amount line at all.
            Assert.Equal(ResolutionState.Pending, analyzer.Resolve(new[] { "ERROR: Insufficient free space for journal files", null }));
        }
    }
}
