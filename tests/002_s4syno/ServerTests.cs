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

            Assert.Equal("--smallfiles --dbpath \"/var/data\" --port 27072 --bind_ip 127.0.0.1", settings.ServerAddress);
            Assert.Equal("/opt/db/BELREREXDatabaseUtility.exe", settings.Password);
            Assert.Equal("/var/data/KeepAlive", settings.UserName);
            Assert.Equal(27072, new MongoConfiguration("/opt/db", "x", "/var/data", 70000).RetryCount);
        }

        [Fact]
        public void StartsPingsRunsJobsAndStops()
        {
            var data = StandIn.NewFolder();
            var port = StandIn.FreePort();
            var client = new MongoServerFactory().BuildStore(StandIn.Settings(data, port));
            try
            {
                Assert.True(client.IsRunning);
                Assert.True(client.IsServerAvailable());
                Assert.Equal("mongodb://localhost:" + port, client.ConnectionString);
                Assert.Null(client.StatusMessage);

                var location = new StorageLocation(client.ConnectionString, "jobs", "Packages");
                var completed = 0;
                client.Completed += () => completed++;
                var record = new RecordBuilder(location).BuildRecord("p1", new Content("x"), "Horn", "1.0", null, "Acme", "", new string[0],
                    new System.Collections.Generic.Dictionary<string, string>(), new EntityBase[0], new IPackageImage[0]);
                client.RunJob(new MongoClientFactory(location).CreateCollectionWriter(), record);
                Assert.Equal(1, completed);
                Assert.Equal(1, client.RunJob(new MongoRepository(location).CreateUpdater()));
            }
            finally
            {
                client.Dispose();
            }
            Assert.False(MongoConnection.IsServerAlive("mongodb://localhost:" + port));
            Directory.Delete(data, true);
        }
    }
}
