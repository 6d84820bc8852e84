/*
 * Runs the DSP connection stack end to end against a local DriverServer. Each test starts a server
 * on a free port, resolves a ThriftDspConnection through the program's composed
 * IProcessorResolver, and talks to it over the network. Refresh pulls schemas, processors,
 * channels and the stored configuration, and most queries here follow a Refresh. Configuration
 * builds one group tree from a refreshed processor block, ApplyConfiguration sends it, and a
 * second Refresh reads back what the server kept. Server refusals, unknown schemas and a closed
 * port are all expected to surface as DspException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BRASATRA.VirtualDSP.Driver;
using BRASATRA.VirtualDSP.Schema;
using DspControl.Thrift;
using DspServer;
using S4.VirtualDSP;
using s4vgt;
using SignalFilters;
using Xunit;

namespace Tests.DspControl
{
    public class DspControlTests
    {
        /// <summary>
        /// An ILabeledItem that carries only host and port, with no protocol mode, to see which
        /// protocol the resolver picks when none is given.
        /// </summary>
        sealed class Endpoint : ILabeledItem
        {
            public string Label { get; set; }
            public int Index { get; set; }
        }

        // The stand-in DSP host on 127.0.0.1, on a free port; stopped when the test is done.
        static DriverServer StartServer()
        {
            // Port 0 leaves the choice of a free port to the system, and tests read the chosen
            // port back from Port.
            var server = new DriverServer(new DriverService(), 0);
            server.Start();
            return server;
        }

        // The program's container (App's start) holds ConnectionFactory as IProcessorResolver.
        static readonly Lazy<CompositionContainer> Program = new Lazy<CompositionContainer>(global::App.Program.Compose);

        /// <summary>
        /// The container behind this is composed once, on first use through the Lazy, and is shared
        /// by every test.
        /// </summary>
        static IProcessorResolver Resolver()
        {
            return Program.Value.GetExportedValue<IProcessorResolver>();
        }

        static ThriftDspConnection Connect(DriverServer server, ItemMode mode = ItemMode.First)
        {
            // Label carries the host and Index the port. Mode picks the protocol and defaults to
            // First.
            var settings = new ConnectionSettings { Label = "127.0.0.1", Index = server.Port, Mode = mode };
            return (ThriftDspConnection)Resolver().ResolveProcessor(settings);
        }

        static DspFirBlock Fir(int taps, double rate, double value = 0.25)
        {
            // Every tap gets the same value, so a test can check any single tap. SchemaId 5 is
            // used for each FIR block built here.
            return new DspFirBlock { SchemaId = 5, Taps = new ImpulseResponse(new SampleRate(rate), Enumerable.Repeat(value, taps).ToList()) };
        }

        // Group 7 using DSP 3 on schema 1: input 1, output 11 (FIR, amplifier -> cabinet), output 12 (multi-rate FIR).
        static List<DspConfigItem> Configuration(DeviceProcessor block, DspFirBlock fir)
        {
            // Single throws if the refreshed block lacks a channel id or lists it twice, so this
            // layout depends on the server's channel set.
            Channel Find(int id) => block.Channels.Single(c => c.Id == id);
            var cabinet = new DspDeviceItem { Id = 101, Name = "Cabinet L", Type = S4.VirtualDSP.DeviceType.Cabinet };
            // The amplifier holds the cabinet as its Child. The server is expected to store this
            // as a two-device chain with the cabinet last.
            var amplifier = new DspDeviceItem { Id = 100, Name = "Amp 1", Type = S4.VirtualDSP.DeviceType.AudioAmplifier, Child = cabinet };
            var processor = new DspProcessorItem { Id = 3, Name = "Rack DSP", Processor = block };
            processor.Channels.Add(new DspChannelItem { Channel = Find(1) });
            processor.Channels.Add(new DspChannelItem { Channel = Find(11), Fir = fir, Devices = { amplifier } });
            processor.Channels.Add(new DspChannelItem
            {
                Channel = Find(12),
                MultiRateFir = new DspMultiRateFirBlock { SchemaId = 6, Bypass = true, Firs = { Fir(256, 48000), Fir(512, 96000) } }
            });
            var group = new DspConfigItem { Id = 7, Name = "Left array" };
            group.Processors.Add(processor);
            return new List<DspConfigItem> { group };
        }

        [Theory]
        [InlineData(ItemMode.First)]
        [InlineData(ItemMode.Second)]
        [InlineData(ItemMode.Third)]
        public void ResolvedConnectionSpeaksTheChosenProtocol(ItemMode mode)
        {
            // All three modes must give the same answers from one server, so each protocol has to
            // reach the same service.
            using (var server = StartServer())
            {
                var connection = Connect(server, mode);
                connection.Refresh();

                Assert.Equal(new[] { 1, 2 }, connection.Schemas.Select(s => s.Id));
                Assert.Empty(connection.Configuration.DSPConfigurations);
                Assert.Equal("Stand-in DSP driver", connection.GetServerInfo().Name);
            }
        }

        [Fact]
        public void ItemWithoutModeAndDefaultConnectionUseBinary()
        {
            using (var server = StartServer())
            {
                var factory = (ConnectionFactory)Resolver();
                // An endpoint with no mode still connects, and localhost works as well as the
                // literal address.
                Assert.NotNull(((ThriftDspConnection)factory.ResolveProcessor(new Endpoint { Label = "localhost", Index = server.Port })).GetServerInfo());

                // CreateDefaultConnection connects to the item assigned to Connection.
                factory.Connection = new Endpoint { Label = "127.0.0.1", Index = server.Port };
                Assert.NotNull(((ThriftDspConnection)factory.CreateDefaultConnection()).GetServerInfo());
            }
        }

        [Fact]
        public void RefreshListsProcessorsChannelsAndFirLimits()
        {
            using (var server = StartServer())
            {
                var connection = Connect(server);
                connection.Refresh();
                var blocks = connection.GetBlocks().Cast<DeviceProcessor>().ToList();

                Assert.Equal(new[] { 1, 2 }, blocks.Select(b => b.Id));
                var dsp = blocks[0];
                Assert.Equal(4, dsp.OutputCount);
                // Channels are listed outputs first, then inputs, and the first block has four
                // outputs.
                Assert.Equal(new[] { 11, 12, 21, 22, 1, 2 }, dsp.Channels.Select(c => c.Id));
                Assert.All(dsp.Channels.Take(4), c => Assert.Equal(ChannelMode.Output, c.Mode));

                var output = dsp.Channels.Single(c => c.Id == 12);
                Assert.Equal(new[] { 48000.0, 96000.0 }, output.SampleRates.Select(r => r.Hertz));
                // The single FIR of output 12 carries a list of limits. Its second entry allows
                // only 1024 or 2048 taps, with tap magnitudes up to 4.0.
                var limits = output.Firs.Single().Limits;
                Assert.Equal(new[] { 1024, 2048 }, limits[1].ValidTapCounts);
                Assert.Equal(4.0, limits[1].AbsMaxTapValue);
                Assert.Equal(BlockAvailability.Switchable, output.Firs[0].Availability);
                Assert.Equal(2, output.MultiRateFirs.Single().Firs.Count);

                var input = dsp.Channels.Single(c => c.Id == 1 && c.Mode == ChannelMode.Input);
                Assert.Equal(new[] { 48000.0 }, input.SampleRates.Select(r => r.Hertz));
                Assert.Empty(dsp.Channels.Single(c => c.Id == 21).MultiRateFirs);
                // The second block's FIR cannot be switched off, which AlwaysOnFirCannotBeBypassed
                // relies on.
                Assert.Equal(BlockAvailability.AlwaysOn, blocks[1].Channels[0].Firs[0].Availability);
            }
        }

        [Fact]
        public void AppliedConfigurationIsReadBack()
        {
            using (var server = StartServer())
            {
                var connection = Connect(server, ItemMode.Third);
                connection.Refresh();
                var block = connection.GetBlocks().Cast<DeviceProcessor>().First();

                // Applying and then refreshing makes the read-back come from the server's stored
                // configuration, not from the objects just sent.
                connection.ApplyConfiguration(Configuration(block, Fir(512, 48000)));
                connection.Refresh();
                var sent = connection.Configuration;

                Assert.Equal(7, sent.Groups.Single().Id);
                Assert.Equal("Left array", sent.Groups[0].Name);
                var dsp = sent.DSPConfigurations.Single();
                Assert.Equal(new object[] { 3, 1, "Rack DSP" }, new object[] { dsp.Id, dsp.SchemaId, dsp.Name });
                Assert.Equal(new[] { 7 }, dsp.GroupIds);
                // Outputs are read under input 1, in the order the channels were added.
                var outputs = dsp.InputChannels.Single(i => i.InputChannelSchemaId == 1).OutputChannels;
                Assert.Equal(new[] { 11, 12 }, outputs.Select(o => o.OutputChannelSchemaId));

                var fir = outputs[0].FIRBlock;
                Assert.Equal(512, fir.Taps.Count);
                Assert.Equal(0.25, fir.Taps[511]);
                Assert.Equal(48000.0, fir.SampleRate);
                // Bypass left at false reads back as Enabled true. The bypassed multi-rate block
                // below reads back as Enabled false.
                Assert.True(fir.Enabled);
                Assert.Null(outputs[0].MultiRateFIRBlock);

                var multiRate = outputs[1].MultiRateFIRBlock;
                Assert.False(multiRate.Enabled);
                Assert.Equal(new[] { 96000.0 }, multiRate.FIRs.Skip(1).Select(f => f.SampleRate));

                // The amplifier heads the chain; only the last device of a chain is connected to the output.
                Assert.Equal(new[] { 100, 101 }, sent.Devices.Select(d => d.Id));
                // -1 stands in ParentDeviceId where a device has no parent, and the cabinet names
                // the amplifier as its parent.
                Assert.Equal(new[] { -1, 100 }, sent.Devices.Select(d => d.ParentDeviceId));
                Assert.Equal(BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.AudioAmplifier, sent.Devices[0].Type);
                Assert.Equal(new[] { 101 }, outputs[0].ConnectedDevices.Select(d => d.Id));
            }
        }

        [Theory]
        [InlineData(300, 48000.0, 0.25, "tap count 300")]
        [InlineData(512, 44100.0, 0.25, "sample rate 44100")]
        [InlineData(512, 48000.0, 5.0, "tap value")]
        public void RefusedConfigurationGivesDspException(int taps, double rate, double value, string reason)
        {
            // Each case breaks one rule while the rest stays valid: 300 taps, a 44100 Hz rate, or
            // a tap value of 5.0 with the 512 taps at 48000 Hz that are otherwise accepted.
            using (var server = StartServer())
            {
                var connection = Connect(server, ItemMode.Second);
                connection.Refresh();
                var block = connection.GetBlocks().Cast<DeviceProcessor>().First();

                // A refusal comes back as ConnectionError carrying the server's reason. The
                // following Refresh shows nothing was stored, so a refused configuration is
                // dropped whole.
                var error = Assert.Throws<DspException>(() => connection.ApplyConfiguration(Configuration(block, Fir(taps, rate, value))));
                Assert.Equal(DspErrorType.ConnectionError, error.ErrorType);
                Assert.Contains(reason, error.Message);
                connection.Refresh();
                Assert.Empty(connection.Configuration.DSPConfigurations);
            }
        }

        [Fact]
        public void AlwaysOnFirCannotBeBypassed()
        {
            using (var server = StartServer())
            {
                var connection = Connect(server);
                connection.Refresh();
                var block = connection.GetBlocks().Cast<DeviceProcessor>().Single(b => b.Id == 2);
                var processor = new DspProcessorItem { Id = 4, Name = "Fill", Processor = block };
                processor.Channels.Add(new DspChannelItem { Channel = block.Channels.Single(c => c.Mode == ChannelMode.Input) });
                var fir = Fir(256, 48000);
                processor.Channels.Add(new DspChannelItem { Channel = block.Channels[0], Fir = fir });
                var group = new DspConfigItem { Id = 1, Name = "Fill", Processors = { processor } };

                connection.ApplyConfiguration(new List<DspConfigItem> { group });
                // The same FIR object is switched to bypass after the first apply succeeds, so
                // only the bypass flag differs between the two sends.
                fir.Bypass = true;
                var error = Assert.Throws<DspException>(() => connection.ApplyConfiguration(new List<DspConfigItem> { group }));
                Assert.Contains("always on", error.Message);
            }
        }

        [Fact]
        public void ActiveSchemaSwitchesAndUnknownSchemaIsRefused()
        {
            using (var server = StartServer())
            {
                var connection = Connect(server);
                // GetServerInfo works without a prior Refresh, and the server starts on schema 1.
                Assert.Equal(1, connection.GetServerInfo().ActiveSchemaId);

                connection.SetActiveSchema(2);
                Assert.Equal(2, connection.GetServerInfo().ActiveSchemaId);

                // An unknown id is refused and leaves the active schema at 2.
                var error = Assert.Throws<DspException>(() => connection.SetActiveSchema(9));
                Assert.Contains("Unknown schema id 9", error.Message);
                Assert.Equal(2, connection.GetServerInfo().ActiveSchemaId);
            }
        }

        [Fact]
        public void ServerThatIsNotThereGivesConnectionError()
        {
            // Binding to port 0 and stopping at once yields a port on which nothing listens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var connection = (ThriftDspConnection)Resolver().ResolveProcessor(new ConnectionSettings { Label = "127.0.0.1", Index = port });

            var error = Assert.Throws<DspException>(() => connection.Refresh());
            Assert.Equal(DspErrorType.ConnectionError, error.ErrorType);
            Assert.Equal("Connection could not be opened.", error.Message);
            Assert.Throws<DspException>(() => connection.GetServerInfo());
            // A failed Refresh leaves Schemas null rather than empty.
            Assert.Null(connection.Schemas);
        }
    }
}
