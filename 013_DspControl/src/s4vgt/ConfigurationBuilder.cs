/*
 * Builds a Thrift SystemConfiguration from groups of DSP processor items and their schemas.
 * Convert wraps the inputs in a builder and calls Build. Build adds one Group per group and one
 * DSPConfiguration per processor, choosing the processor's schema by id. For each processor,
 * Input-mode channels become input channels and Output-mode channels become output channels
 * carrying FIR blocks and connected devices. Each output channel is then attached to the input
 * whose schema lists its id. Every device seen goes into one Devices list shared across all
 * groups, and each device id is added only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;
using BRASATRA.VirtualDSP.Driver;
using ChannelMode = S4.VirtualDSP.ChannelMode;
using TFIR = BELREREX.SignalProcessor.Driver.Thrift.Configuration.FIR;
using TMultiRateFIR = BELREREX.SignalProcessor.Driver.Thrift.Configuration.MultiRateFIR;

namespace s4vgt
{
    internal class ConfigurationBuilder
    {
        private readonly IEnumerable<DspConfigItem> groups;
        private readonly IEnumerable<DSPSchema> schemas;

        private ConfigurationBuilder(
            IEnumerable<DspConfigItem> groups,
            IEnumerable<DSPSchema> schemas)
        {
            this.groups = groups;
            this.schemas = schemas;
        }

        /// <summary>
        /// Single entry point; the builder instance only carries the two inputs into Build.
        /// </summary>
        public static SystemConfiguration Convert(
            IEnumerable<DspConfigItem> groups,
            IEnumerable<DSPSchema> schemas)
        {
            return new ConfigurationBuilder(groups, schemas).Build();
        }

        private SystemConfiguration Build()
        {
            var configuration = new SystemConfiguration
            {
                Groups = new List<Group>(),
                Devices = new List<Device>(),
                DSPConfigurations = new List<DSPConfiguration>()
            };

            // Materialised once so that the per-processor schema lookup below does not
            // re-enumerate the caller's sequence.
            var schemaArray = this.schemas.ToArray();

            foreach (var deviceGroup in this.groups)
            {
                // Fully qualified because inside this class the name Convert resolves to the
                // static method above; an id that does not fit an int makes ToInt32 throw.
                var groupId = System.Convert.ToInt32(deviceGroup.Id);
                configuration.Groups.Add(new Group(groupId, deviceGroup.Name));

                foreach (var processor in deviceGroup.Processors)
                {
                    configuration.DSPConfigurations.Add(
                        new DSPConfiguration(
                            System.Convert.ToInt32(processor.Id),
                            System.Convert.ToInt32(processor.Processor.Id),
                            processor.Name,
                            this.BuildInputChannels(
                                processor,
                                configuration.Devices,
                                schemaArray.Single(
                                    schema =>
                                        schema.Id == processor.Processor.Id)),
                            new List<int> {groupId}));
                }
            }

            return configuration;
        }

        /// <summary>
        /// Creating the output channels also fills the shared devices list. Each output is then
        /// placed under exactly one input, and Single throws unless exactly one input channel
        /// carries the matching schema id.
        /// </summary>
        private List<InputChannel> BuildInputChannels(
            DspProcessorItem processor,
            ICollection<Device> devices,
            DSPSchema schema)
        {
            var inputChannels = this.CreateInputChannels(processor);

            foreach (var outputChannel in this.CreateOutputChannels(processor, devices))
            {
                var inputChannelSchemaId = this.FindInputChannelSchemaId(schema, outputChannel);

                inputChannels.Single(
                        inputChannel =>
                            inputChannel.InputChannelSchemaId == inputChannelSchemaId)
                    .OutputChannels.Add(outputChannel);
            }

            return inputChannels;
        }

        private List<InputChannel> CreateInputChannels(DspProcessorItem processor)
        {
            return processor.Channels
                .Where(
                    channel =>
                        channel.Channel.Mode == ChannelMode.Input)
                .Select(
                    channel =>
                        new InputChannel
                        {
                            InputChannelSchemaId = channel.Channel.Id,
                            OutputChannels = new List<OutputChannel>()
                        })
                .ToList();
        }

        private List<OutputChannel> CreateOutputChannels(
            DspProcessorItem processor,
            ICollection<Device> devices)
        {
            return processor.Channels
                .Where(
                    channel =>
                        channel.Channel.Mode == ChannelMode.Output)
                .Select(
                    channel =>
                    {
                        // CollectDevices is a lazy iterator, so devices are added to the shared
                        // list only when ToList below enumerates it.
                        var connectedDevices = this.CollectDevices(devices, channel.Devices);

                        return new OutputChannel
                        {
                            OutputChannelSchemaId = channel.Channel.Id,
                            FIRBlock = this.CreateFir(channel.Fir),
                            MultiRateFIRBlock = this.CreateMultiRateFir(channel.MultiRateFir),
                            ConnectedDevices = connectedDevices.ToList()
                        };
                    })
                .ToList();
        }

        /// <summary>
        /// For each item, follows its Child chain. With item A, child B and grandchild C, A gets
        /// parent -1, B gets parent A and C gets parent B, each added only if its id is new. Only
        /// C, the last link, is yielded. An item without a child adds its own device and yields
        /// nothing. If an id already exists, the existing entry stays, so the newly set
        /// ParentDeviceId is not stored for it.
        /// </summary>
        private IEnumerable<Device> CollectDevices(
            ICollection<Device> devices,
            IEnumerable<DspDeviceItem> items)
        {
            foreach (var item in items)
            {
                var device = this.CreateDevice(item);

                if (!devices.Any(
                    existing =>
                        existing.Id == device.Id))
                {
                    devices.Add(device);
                }

                var parentDevice = device;
                var current = item.Child;

                while (current != null)
                {
                    var childDevice = this.CreateDevice(current);

                    childDevice.ParentDeviceId = parentDevice.Id;

                    if (!devices.Any(
                        existing =>
                            existing.Id == childDevice.Id))
                    {
                        devices.Add(childDevice);
                    }

                    if (current.Child == null)
                    {
                        yield return childDevice;
                    }

                    parentDevice = childDevice;
                    current = current.Child;
                }
            }
        }

        /// <summary>
        /// Returns the first input schema whose output list contains the channel's schema id;
        /// throws InvalidOperationException when no input lists it.
        /// </summary>
        private int FindInputChannelSchemaId(
            DSPSchema schema,
            OutputChannel outputChannel)
        {
            foreach (var inputChannelSchema in schema.InputChannels)
            {
                foreach (var outputChannelSchema in inputChannelSchema.OutputChannels)
                {
                    if (outputChannelSchema.Id == outputChannel.OutputChannelSchemaId)
                    {
                        return inputChannelSchema.Id;
                    }
                }
            }

            throw new InvalidOperationException();
        }

        private Device CreateDevice(DspDeviceItem item)
        {
            // ParentDeviceId -1 marks a device with no parent; CollectDevices overwrites it for
            // every link below the top of a chain.
            var device = new Device(
                System.Convert.ToInt32(item.Id),
                item.Name,
                DeviceTypeMap.ToDeviceType(item.Type))
            {
                ParentDeviceId = -1
            };

            return device;
        }

        /// <summary>
        /// A null block maps to null. The enabled flag is the inverse of Bypass, and the sample
        /// rate is taken from the taps' Rate in hertz.
        /// </summary>
        private TFIR CreateFir(DspFirBlock block)
        {
            return block != null
                ? new TFIR(
                    block.SchemaId,
                    !block.Bypass,
                    this.GetCoefficients(block.Taps).ToList(),
                    block.Taps.Rate.Hertz)
                : null;
        }

        /// <summary>
        /// Each sub-block goes through CreateFir, so a null entry in Firs becomes a null entry in
        /// the list.
        /// </summary>
        private TMultiRateFIR CreateMultiRateFir(DspMultiRateFirBlock block)
        {
            return block != null
                ? new TMultiRateFIR(
                    block.SchemaId,
                    !block.Bypass,
                    block.Firs.Select(this.CreateFir).ToList())
                : null;
        }

        /// <summary>
        /// Copies the samples one by one by index up to Length, and the ToList in CreateFir turns
        /// them into the coefficient list.
        /// </summary>
        private IEnumerable<double> GetCoefficients(SignalFilters.ImpulseResponse coefficients)
        {
            for (var index = 0; index < coefficients.Length; ++index)
            {
                yield return coefficients[index];
            }
        }
    }
}
