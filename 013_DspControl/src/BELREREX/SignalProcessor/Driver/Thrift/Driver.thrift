// The signal-processor driver service that ThriftDspConnection calls (one socket per call; binary,
// compact or JSON protocol by the connection settings). Written from the calls in the client; the
// classes ThriftService, ServerInfo and OperationFailed follow it, and Error in Driver.cs.
include "Schema.thrift"
include "Configuration.thrift"

namespace csharp BELREREX.SignalProcessor.Driver.Thrift

enum Error {
  None = 1, Unknown, SchemaVerificationFailed, InvalidSampleRate, InvalidTapCount, MandatoryBlockMissing,
  UnsupportedBlockPresent, UnsupportedBypassChange,
  CannotCreateNativeHandler, UnsupportedVersion, IllegalHandle, CannotSetConfiguration, TimeOutInAnotherOperation,
  TCPIPFramingError, AffinityConfigurationNotPossible, Other
}

exception OperationFailed {
  1: required Error ErrorType,
  2: required string Details
}

struct ServerInfo {
  1: required string Name,
  2: required string Version,
  3: required i32 ActiveSchemaId
}

service ThriftService {
  list<Schema.DSPSchema> GetSchemas(),
  Configuration.SystemConfiguration GetConfiguration(),
  ServerInfo GetServerInfo(),
  void SetConfiguration(1: Configuration.SystemConfiguration Configuration) throws (1: OperationFailed Failed),
  void SetActiveSchema(1: i32 SchemaId) throws (1: OperationFailed Failed)
}
