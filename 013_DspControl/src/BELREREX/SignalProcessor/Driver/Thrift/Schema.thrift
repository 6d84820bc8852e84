// What a DSP can do: its input channels, the output channels each feeds, and the FIR and multi-rate
// FIR blocks on them with the sample rates and tap counts they accept. Written from the members the
// client reads (SystemConfigurationAccessor.cs); the classes in Schema/ follow it.
namespace csharp BELREREX.SignalProcessor.Driver.Thrift.Schema

enum Availability { AlwaysOn = 1, Switchable, NotAvailable }

enum BlockType { FIR = 1, MultiRateFIR, Gain, Delay, PolarityInverter }

struct FIRLimits {
  1: required double SampleRate,
  2: required list<i32> ValidTapCounts,
  3: required double UnitTapValue,
  4: required double AbsMaxTapValue
}

struct FIRSchema {
  1: required list<FIRLimits> Limits,
  2: required Availability BlockAvailable
}

struct MultiRateFIRSchema {
  1: required list<FIRSchema> FIRSchemas,
  2: required Availability BlockAvailable
}

struct OutputChannelSchema {
  1: required i32 Id,
  2: optional FIRSchema FIR,
  3: optional MultiRateFIRSchema MultiRateFIR
}

struct InputChannelSchema {
  1: required i32 Id,
  2: required list<OutputChannelSchema> OutputChannels,
  3: optional FIRSchema FIR,
  4: optional MultiRateFIRSchema MultiRateFIR
}

struct DSPSchema {
  1: required i32 Id,
  2: required list<InputChannelSchema> InputChannels
}
