/*
 * Provides shared test support for the server and library tests. Content is a minimal saveable
 * entity that stores one text and is registered with LoadSaveManager under its own label. StandIn
 * finds the stub server executable, picks a free port, makes a temporary folder and builds
 * settings from them. ServerFixture starts one server for the collection, hands out a fresh
 * database name for each call and stops the server before deleting its folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Core;
using Persistence;
using s4lo;
using s4sy;
using s4syno;
using Xunit;

namespace Tests.s4syno
{
    // A package's content: saves and loads one text through 010.
    sealed class Content : ISaveableEntity
    {
        /// <summary>
        /// The creator delegate that LoadSaveManager calls to make an empty Content before filling
        /// it.
        /// </summary>
        internal static readonly SessionFactory Create = () => new Content();

        static Content()
        {
            // The label and version given here match Label and Metadata, so saved bytes find this
            // creator when they are loaded. The static constructor runs before the first Content
            // is made.
            LoadSaveManager.RegisterCreator("Tests.s4syno.Content", new ByteRange(1, 0), Create);
        }

        public Content(string text = "") { Text = text; }

        /// <summary>
        /// Each instance gets a new UniqueId.
        /// </summary>
        public UniqueId Id { get; } = new UniqueId();
        public string Label => "Tests.s4syno.Content";
        public ByteRange Metadata => new ByteRange(1, 0);
        public string Text;

        /// <summary>
        /// Writes Text under the key pos + "Text".
        /// </summary>
        public void Read(ValueCodecBase codec, StorageKey pos, SaveContext context) { codec.WriteValue(pos + "Text", Text); }
        /// <summary>
        /// Reads Text back from the same key, using "" as the default.
        /// </summary>
        public void Push(ValueCodecBase codec, StorageKey pos, ValueStore store) { codec.ExchangePrimitive(pos + "Text", out Text, ""); }
    }

    // The stand-in database server (stubs/MongoServer), started through the part's own settings.
    static class StandIn
    {
        internal static string Folder
        {
            get
            {
                // Walks up from the test binaries' folder until a stubs/MongoServer folder holding
                // the executable is found. This is done again on each access.
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    var path = Path.Combine(dir.FullName, "stubs", "MongoServer");
                    if (File.Exists(Path.Combine(path, Executable))) return path;
                }
                // No ancestor folder has the stub, so the tests that start a server fail here.
                throw new DirectoryNotFoundException("stubs/MongoServer");
            }
        }

        internal const string Executable = "BELREREXDatabaseService.exe";

        internal static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the server to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static string NewFolder()
        {
            // A GUID without dashes makes the folder name unique under the temp path.
            var path = Path.Combine(Path.GetTempPath(), "s4syno-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        internal static MongoConfiguration Settings(string dataFolder, int port)
        {
            return new MongoConfiguration(Folder, Executable, dataFolder, port);
        }
    }

    // One stand-in server for the storage and query tests; each test uses a database of its own.
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            DataFolder = StandIn.NewFolder();
            Client = new MongoServerFactory().BuildStore(StandIn.Settings(DataFolder, StandIn.FreePort()));
        }

        public string DataFolder { get; }
        public IStorageClient Client { get; }

        public StorageLocation Location()
        {
            // Each call names a new database, "db" plus 8 hex characters, with the collection
            // "Packages", so tests share the server but not data.
            return new StorageLocation(Client.ConnectionString, "db" + Guid.NewGuid().ToString("N").Substring(0, 8), "Packages");
        }

        public void Dispose()
        {
            // The server is stopped before its data folder is deleted.
            Client.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// This name must match the Collection attribute on LibraryTests for the fixture to be shared.
    /// </summary>
    [CollectionDefinition("002 stand-in server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
