/*
 * The program's DSP model as a driver reports it (DspMapper fills it from the driver's schemas): a
 * processor with its channels, and per channel the sample rates it runs at and its FIR and
 * multi-rate FIR blocks with their limits.
 */
using System.Collections.Generic;
using BRASATRA.VirtualDSP.Driver;
using BRASATRA.VirtualDSP.Schema;
using SignalFilters;

namespace S4.VirtualDSP
{
    public class DeviceProcessor : DspBlock
    {
        public DeviceProcessor(int id, int outputCount, Channel[] channels, string name, string[] tags)
        {
            Id = id;
            OutputCount = outputCount;
            Channels = channels;
            Name = name;
            Tags = tags;
        }

        public int Id { get; }

        /// <summary>
        /// The first OutputCount entries of Channels are the outputs.
        /// </summary>
        public int OutputCount { get; }

        public IList<Channel> Channels { get; }

        public string Name { get; }

        public IList<string> Tags { get; }
    }

    public enum ChannelMode
    {
        Input,
        Output
    }

    public class Channel
    {
        public Channel(
            int id,
            ChannelMode mode,
            SampleRate[] sampleRates,
            int sampleRateIndex,
            List<FIRSchema> firs,
            List<MultiRateFIRSchema> multiRateFirs,
            List<Router> routers)
        {
            Id = id;
            Mode = mode;
            SampleRates = sampleRates;
            SampleRateIndex = sampleRateIndex;
            Firs = firs;
            MultiRateFirs = multiRateFirs;
            Routers = routers;
        }

        public int Id { get; }

        public ChannelMode Mode { get; }

        public IList<SampleRate> SampleRates { get; }

        /// <summary>
        /// The entry of SampleRates the channel runs at.
        /// </summary>
        public int SampleRateIndex { get; }

        public IList<FIRSchema> Firs { get; }

        public IList<MultiRateFIRSchema> MultiRateFirs { get; }

        public IList<Router> Routers { get; }
    }

    /// <summary>
    /// A signal route from a channel; the driver reports none.
    /// </summary>
    public class Router
    {
    }

    public class ProcessorType
    {
        private ProcessorType(string kind, int index)
        {
            Kind = kind;
            Index = index;
        }

        public string Kind { get; }

        public int Index { get; }

        public static ProcessorType Fir()
        {
            return new ProcessorType("FIR", 0);
        }

        public static ProcessorType Generic(int index)
        {
            return new ProcessorType("Generic", index);
        }
    }

    /// <summary>
    /// What an FIR accepts at one sample rate: the tap counts, and the tap values' unit and largest
    /// magnitude.
    /// </summary>
    public class FIRLimits
    {
        public FIRLimits(SampleRate sampleRate, IList<int> validTapCounts)
        {
            SampleRate = sampleRate;
            ValidTapCounts = validTapCounts;
        }

        public SampleRate SampleRate { get; }

        public IList<int> ValidTapCounts { get; }

        public double UnitTapValue { get; set; }

        public double AbsMaxTapValue { get; set; }
    }

    public class FIRSchema
    {
        public FIRSchema(ProcessorType type, BlockAvailability availability, List<FIRLimits> limits)
        {
            Type = type;
            Availability = availability;
            Limits = limits;
        }

        public ProcessorType Type { get; }

        public BlockAvailability Availability { get; }

        public IList<FIRLimits> Limits { get; }
    }

    public class MultiRateFIRSchema
    {
        public MultiRateFIRSchema(ProcessorType type, BlockAvailability availability, List<FIRSchema> firs)
        {
            Type = type;
            Availability = availability;
            Firs = firs;
        }

        public ProcessorType Type { get; }

        public BlockAvailability Availability { get; }

        public IList<FIRSchema> Firs { get; }
    }

    /// <summary>
    /// The kinds of device a DSP output can feed (the driver's DeviceType has the same values).
    /// </summary>
    public enum DeviceType
    {
        None,
        Speaker,
        LineArray,
        Cluster,
        Cabinet,
        Input,
        Output,
        DSP,
        MixingConsole,
        Computer,
        AudioAmplifier,
        Other
    }
}
