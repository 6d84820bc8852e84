/*
 * The configuration the program sends to a DSP host: device groups, each with the DSPs it uses;
 * per DSP the channels of one of its blocks (from GetBlocks), and per output channel the FIR or
 * multi-rate FIR taps and the chain of devices (e.g. amplifier, cabinet) it feeds.
 */
using System.Collections.Generic;
using S4.VirtualDSP;
using SignalFilters;

namespace BRASATRA.VirtualDSP.Driver
{
    /// <summary>
    /// A device group (array or zone) and the DSPs configured for it.
    /// </summary>
    public class DspConfigItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public IList<DspProcessorItem> Processors { get; set; } = new List<DspProcessorItem>();
    }

    /// <summary>
    /// One configured DSP: Processor is the block (its Id is the driver's schema id) that it uses.
    /// </summary>
    public class DspProcessorItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DeviceProcessor Processor { get; set; }

        public IList<DspChannelItem> Channels { get; set; } = new List<DspChannelItem>();
    }

    /// <summary>
    /// One channel of the block; the FIR blocks and devices apply to output channels.
    /// </summary>
    public class DspChannelItem
    {
        public Channel Channel { get; set; }

        public IList<DspDeviceItem> Devices { get; set; } = new List<DspDeviceItem>();

        public DspFirBlock Fir { get; set; }

        public DspMultiRateFirBlock MultiRateFir { get; set; }
    }

    /// <summary>
    /// A device and, through Child, the device it feeds in turn.
    /// </summary>
    public class DspDeviceItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DeviceType Type { get; set; }

        public DspDeviceItem Child { get; set; }
    }

    public class DspFirBlock
    {
        public int SchemaId { get; set; }

        public bool Bypass { get; set; }

        public ImpulseResponse Taps { get; set; }
    }

    public class DspMultiRateFirBlock
    {
        public int SchemaId { get; set; }

        public bool Bypass { get; set; }

        public IList<DspFirBlock> Firs { get; set; } = new List<DspFirBlock>();
    }
}
