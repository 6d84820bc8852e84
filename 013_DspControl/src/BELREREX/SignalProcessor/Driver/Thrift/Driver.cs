/*
 * Declares the shared vocabulary for a Thrift-based DSP driver. It holds the error codes, device
 * and group kinds, block availability and block types, plus build constants. It also declares
 * small interfaces for items that carry a label, an index and a mode, for resolving such an item
 * to a DspConnection, and for opening a Thrift transport. No behaviour lives here.
 */
using System;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;
using SignalFilters;
using BRASATRA.VirtualDSP.Driver;
using Thrift.Transport;

namespace BELREREX.SignalProcessor.Driver.Thrift
{
    /// <summary>
    /// Values start at 1 and rise by one in declaration order, so Unknown is 2 and Other is 16; the
    /// type's default of 0 matches no named member.
    /// </summary>
    public enum Error
    {
        None = 1,
        Unknown,
        SchemaVerificationFailed,
        InvalidSampleRate,
        InvalidTapCount,
        MandatoryBlockMissing,
        UnsupportedBlockPresent,
        UnsupportedBypassChange,
        CannotCreateNativeHandler,
        UnsupportedVersion,
        IllegalHandle,
        CannotSetConfiguration,
        TimeOutInAnotherOperation,
        TCPIPFramingError,
        AffinityConfigurationNotPossible,
        Other
    }
}

namespace BELREREX.SignalProcessor.Driver.Thrift.Configuration
{
    /// <summary>
    /// Like the other enums in these namespaces, numbering starts at 1, so a zero value is not a
    /// named member and such values should not be assumed to sit at zero.
    /// </summary>
    public enum DeviceType
    {
        None = 1,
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

    public enum GroupType
    {
        Array = 1,
        Zone
    }
}

namespace BELREREX.SignalProcessor.Driver.Thrift.Schema
{
    public enum Availability
    {
        AlwaysOn = 1,
        Switchable,
        NotAvailable
    }

    public enum BlockType
    {
        FIR = 1,
        MultiRateFIR,
        Gain,
        Delay,
        PolarityInverter
    }
}

namespace s4vgt
{
    /// <summary>
    /// Identification constants for the build, each kept as a separate string rather than a parsed
    /// number or date.
    /// </summary>
    internal static class BuildInfo
    {
        internal const string Version = "1.10.0.55";
        internal const string VersionSuffix = "";
        internal const string BuildYear = "2021";
        internal const string BuildMonth = "5";
        internal const string BuildDay = "11";
    }
    
    public interface ILabeledItem
    {
        String Label { get; set; }
        int Index { get; set; }
    }

    /// <summary>
    /// The mode is what separates this from a plain labeled item; the second OpenTransport overload
    /// takes it as its options.
    /// </summary>
    public interface IModeledItem : ILabeledItem
    {
        ItemMode Mode { get; set; }
    }

    public interface IProcessorResolver
    {
        DspConnection ResolveProcessor(ILabeledItem item);
    }

    /// <summary>
    /// No explicit values here, so First is 0, unlike the 1-based enums above.
    /// </summary>
    public enum ItemMode
    {
        First,
        Second,
        Third
    }

    /// <summary>
    /// Both overloads report success through the bool result and hand back the transport through
    /// the out parameter.
    /// </summary>
    public interface ITransportOpener
    {
        bool OpenTransport(out TTransport transport);

        bool OpenTransport(
            IModeledItem options,
            out TTransport transport);
    }
}
