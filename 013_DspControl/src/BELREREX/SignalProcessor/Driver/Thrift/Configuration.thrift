// A whole system as the client sends it (ConfigurationBuilder.cs): groups, the device tree, and per
// DSP its input channels with their output channels, FIR taps and connected devices. FIR and
// SystemConfiguration are the generated classes that came with the code; the others follow this file.
namespace csharp BELREREX.SignalProcessor.Driver.Thrift.Configuration

enum DeviceType { None = 1, Speaker, LineArray, Cluster, Cabinet, Input, Output, DSP, MixingConsole, Computer,
  AudioAmplifier, Other }

enum GroupType { Array = 1, Zone }

struct FIR {
  1: required i32 FIRSchemaId,
  2: required bool Enabled,
  3: required list<double> Taps,
  4: required double SampleRate
}

struct MultiRateFIR {
  1: required i32 MultiRateFIRSchemaId,
  2: required bool Enabled,
  3: required list<FIR> FIRs
}

struct Device {
  1: required i32 Id,
  2: required string Name,
  3: required DeviceType Type,
  4: optional i32 ParentDeviceId
}

struct OutputChannel {
  1: required i32 OutputChannelSchemaId,
  2: optional FIR FIRBlock,
  3: optional MultiRateFIR MultiRateFIRBlock,
  4: required list<Device> ConnectedDevices
}

struct InputChannel {
  1: required i32 InputChannelSchemaId,
  2: required list<OutputChannel> OutputChannels
}

struct Group {
  1: required i32 Id,
  2: required string Name
}

struct DSPConfiguration {
  1: required i32 Id,
  2: required i32 SchemaId,
  3: required string Name,
  4: required list<InputChannel> InputChannels,
  5: required list<i32> GroupIds
}

struct SystemConfiguration {
  1: required list<DSPConfiguration> DSPConfigurations,
  2: required list<Group> Groups,
  3: required list<Device> Devices
}
