using System;
using System.Collections.Generic;
using System.Linq;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;
using s4vd;
using TFIR = BELREREX.SignalProcessor.Driver.Thrift.Configuration.FIR;
using TMultiRateFIR = BELREREX.SignalProcessor.Driver.Thrift.Configuration.MultiRateFIR;

namespace s4vgt
{
    internal class ConfigurationBuilder
    {
        private readonly IEnumerable<lbqb> groups;
        private readonly IEnumerable<DSPSchema> schemas;

        private ConfigurationBuilder(
            IEnumerable<lbqb> groups,
            IEnumerable<DSPSchema> schemas)
        {
            this.groups = groups;
            this.schemas = schemas;
        }

        public static SystemConfiguration Convert(
            IEnumerable<lbqb> groups,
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

            var schemaArray = this.schemas.ToArray();

            foreach (var deviceGroup in this.groups)
            {
                var groupId = System.Convert.ToInt32(deviceGroup.uwqj);
                configuration.Groups.Add(new Group(groupId, deviceGroup.uwqj));

                foreach (var processor in deviceGroup.uwqj)
                {
                    configuration.DSPConfigurations.Add(
                        new DSPConfiguration(
                            System.Convert.ToInt32(processor.emfy.ufqg),
                            System.Convert.ToInt32(processor.emfy.odfq),
                            processor.emfy,
                            this.BuildInputChannels(
                                processor,
                                configuration.Devices,
                                schemaArray.Single(
                                    schema =>
                                        schema.Id == processor.emfy.odfq)),
                            new List<int> {groupId}));
                }
            }

            return configuration;
        }

        private List<InputChannel> BuildInputChannels(
            lbqa processor,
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

        private List<InputChannel> CreateInputChannels(lbqa processor)
        {
            return processor.emfy
                .Where(
                    channel =>
                        channel.lnyi.wnwf == lbpc.wslq)
                .Select(
                    channel =>
                        new InputChannel
                        {
                            InputChannelSchemaId = channel.lnyi.wnwg,
                            OutputChannels = new List<OutputChannel>()
                        })
                .ToList();
        }

        private List<OutputChannel> CreateOutputChannels(
            lbqa processor,
            ICollection<Device> devices)
        {
            return processor.emfy
                .Where(
                    channel =>
                        channel.lnyi.wnwf == lbpc.sxmp)
                .Select(
                    channel =>
                    {
                        var connectedDevices = this.CollectDevices(devices, channel.lnyi);

                        return new OutputChannel
                        {
                            OutputChannelSchemaId = channel.lnyi.wnwg,
                            FIRBlock = this.CreateFir(channel.lnyi),
                            MultiRateFIRBlock = this.CreateMultiRateFir(channel.lnyi),
                            ConnectedDevices = connectedDevices.ToList()
                        };
                    })
                .ToList();
        }

        private IEnumerable<Device> CollectDevices(
            ICollection<Device> devices,
            IEnumerable<lbpw> items)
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
                var current = item.cpbk;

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

                    if (current.cpbk == null)
                    {
                        yield return childDevice;
                    }

                    parentDevice = childDevice;
                    current = current.cpbk;
                }
            }
        }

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

        private Device CreateDevice(lbpw item)
        {
            var device = new Device(
                System.Convert.ToInt32(item.cpbk),
                item.cpbk,
                DeviceTypeMap.ToDeviceType(item.cpbk))
            {
                ParentDeviceId = -1
            };

            return device;
        }

        private TFIR CreateFir(lbpx block)
        {
            return block != null
                ? new TFIR(
                    block.meuj.Id.ufqg,
                    !block.meuj,
                    this.GetCoefficients(block.meuj).ToList(),
                    block.meuj.mxge.tity)
                : null;
        }

        private TMultiRateFIR CreateMultiRateFir(lbpy block)
        {
            return block != null
                ? new TMultiRateFIR(
                    block.inen.Id.ufqg,
                    !block.inen,
                    block.inen.Select(this.CreateFir).ToList())
                : null;
        }

        private IEnumerable<double> GetCoefficients(s4si.rixh coefficients)
        {
            for (var index = 0; index < coefficients.mxge; ++index)
            {
                yield return coefficients[index];
            }
        }
    }
}
