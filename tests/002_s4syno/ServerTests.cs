using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using s4sy;
using s4syno;
using Xunit;

namespace Tests.s4syno
{
    public class ServerTests
    {
        [Fact]
        public void SettingsNameTheServerArgumentsAndFiles()
        {
            var settings = new MongoConfigurationFactory().CreateSettings("/opt/db", null, "/var/data");

            // ServerAddress holds the command-line arguments: the data folder in quotes, the
            // default port 27072 and the loopback address.
            Assert.Equal("--smallfiles --dbpath \"/var/data\" --port 27072 --bind_ip 127.0.0.1", settings.ServerAddress);
            // Password holds the executable's path under the install folder.
            Assert.Equal("/opt/db/BELREREXDatabaseUtility.exe", settings.Password);
            // UserName holds the path of the KeepAlive file inside the data folder.
            Assert.Equal("/var/data/KeepAlive", settings.UserName);
            // A port of 70000 lies outside the TCP range, and the test expects 27072 to be
            // reported instead.
            Assert.Equal(27072, new MongoConfiguration("/opt/db", "x", "/var/data", 70000).RetryCount);
        }

        [Fact]
        public void StartsPingsRunsJobsAndStops()
        {
            var data = StandIn.NewFolder();
            var port = StandIn.FreePort();
            // BuildStore starts the server before it returns, so IsRunning and the ping are
            // already true on the next lines.
            var client = new MongoServerFactory().BuildStore(StandIn.Settings(data, port));
            try
            {
                Assert.True(client.IsRunning);
                Assert.True(client.IsServerAvailable());
                Assert.Equal("mongodb://localhost:" + port, client.ConnectionString);
                // A successful start leaves StatusMessage null.
                Assert.Null(client.StatusMessage);

                var location = new StorageLocation(client.ConnectionString, "jobs", "Packages");
                var completed = 0;
                // Completed fires once for each job the client runs.
                client.Completed += () => completed++;
                // The data type argument may be null here.
                var record = new RecordBuilder(location).BuildRecord("p1", new Content("x"), "Horn", "1.0", null, "Acme", "", new string[0],
                    new System.Collections.Generic.Dictionary<string, string>(), new EntityBase[0], new IPackageImage[0]);
                client.RunJob(new MongoClientFactory(location).CreateCollectionWriter(), record);
                Assert.Equal(1, completed);
                // An updater with no search text counts every package, and only p1 is stored.
                Assert.Equal(1, client.RunJob(new MongoRepository(location).CreateUpdater()));
            }
            finally
            {
                // Dispose stops the server: afterwards nothing answers on the port, and the data
                // folder can be deleted.
                client.Dispose();
            }
            Assert.False(MongoConnection.IsServerAlive("mongodb://localhost:" + port));
            Directory.Delete(data, true);
        }
    }
}

namespace Tests.s4syno
{
    public class ServerStartRuleTests
    {
        [Fact]
        public void KeepAliveFileLetsASecondClientAttachToTheRunningServer()
        {
            var data = StandIn.NewFolder();
            var first = new MongoServerFactory().BuildStore(StandIn.Settings(data, StandIn.FreePort()));
            // The second client is given a different port but the same data folder.
            var second = new MongoServerFactory().BuildStore(StandIn.Settings(data, StandIn.FreePort()));
            try
            {
                // The first KeepAlive line holds '|'-separated fields, and the third field is the
                // running server's port.
                var entry = File.ReadAllLines(Path.Combine(data, "KeepAlive")).First().Split('|');
                Assert.Equal(first.Port.ToString(), entry[2]);
                // The second client attaches to the first one's server instead of using its own
                // port.
                Assert.Equal(first.Port, second.Port);
                Assert.True(second.IsServerAvailable());
                Assert.Equal(((MongoServer2)first).SessionCount, ((MongoServer2)second).SessionCount);
            }
            finally
            {
                // The second client is disposed first, and the KeepAlive file disappears only
                // after the last client is gone.
                second.Dispose();
                first.Dispose();
            }
            Assert.False(File.Exists(Path.Combine(data, "KeepAlive")));
            Directory.Delete(data, true);
        }

        [Fact]
        public void ATakenPortMakesItStartOnTheNextOne()
        {
            var data = StandIn.NewFolder();
            // The port's holder answers no protocol: it closes each connection it takes.
            var taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            var port = ((IPEndPoint)taken.LocalEndpoint).Port;
            // A background thread, so it cannot keep the test process alive. Stopping the listener
            // makes AcceptTcpClient throw, and the catch ends the loop.
            new System.Threading.Thread(() => { try { while (true) taken.AcceptTcpClient().Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
            var client = new MongoServerFactory().BuildStore(StandIn.Settings(data, port));
            try
            {
                // The port counts as taken, so the server starts on the next port, port + 1.
                Assert.Equal(port + 1, client.Port);
                Assert.True(client.IsServerAvailable());
            }
            finally
            {
                client.Dispose();
                taken.Stop();
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void MissingFilesOnlySetTheStatusTexts()
        {
            var data = StandIn.NewFolder();
            // The executable name does not exist in the stub folder, so the server cannot start.
            var client = new MongoServerFactory().BuildStore(new MongoConfiguration(StandIn.Folder, "missing.exe", data, StandIn.FreePort()));

            Assert.False(client.IsRunning);
            Assert.Equal("The package database could not be found.", client.StatusMessage);
            // Dispose is still called on a client whose server never started.
            Assert.NotEmpty(client.StatusDetail);
            client.Dispose();
            Directory.Delete(data, true);
        }
    }
}
