/*
 * Wraps a Thrift client so that each public call opens a fresh socket to the host and port in the
 * settings, makes its RPCs and then closes the socket. Refresh must run before GetBlocks or
 * ApplyConfiguration, because both read the cached schema list, which is null until then.
 * ApplyConfiguration builds a SystemConfiguration from those schemas before sending it.
 * OperationFailed replies from SetConfiguration and SetActiveSchema are rethrown as DspException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELREREX.SignalProcessor.Driver.Thrift;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;
using BRASATRA.VirtualDSP.Driver;
using s4vgt;
using Thrift.Protocol;
using Thrift.Transport;

namespace DspControl.Thrift {
    public sealed class ThriftDspConnection : DspConnection, IDisposable {
        /// <summary>
        /// Label, Index and Mode are read again each time OpenTransport builds a socket, so later
        /// changes to the settings apply to the next call.
        /// </summary>
        private readonly IModeledItem settings;
        private ThriftService.Client client;
        private TBufferedTransport transport;
        /// <summary>
        /// Both cached values are filled only by Refresh and stay null until it has run once.
        /// </summary>
        private SystemConfiguration configuration;
        private IEnumerable<DSPSchema> schemas;

        public ThriftDspConnection(IModeledItem connectionSettings) {
            if (connectionSettings == null) {
                throw new ArgumentNullException(nameof(connectionSettings));
            }
            settings = connectionSettings;
        }

        public SystemConfiguration Configuration {
            get {
                return configuration;
            }

            private set {
                configuration = value;
            }
        }

        public IEnumerable<DSPSchema> Schemas {
            get {
                return schemas;
            }

            private set {
                schemas = value;
            }
        }

        public IEnumerable<DspBlock> GetBlocks() {
            // Select captures the schema list held now, and the mapping runs each time the result
            // is enumerated.
            return Schemas.Select(DspMapper.MapDsp);
        }

        public void ApplyConfiguration(IList<DspConfigItem> items) {
            // The conversion runs before any socket is opened, so an error thrown here never
            // leaves a connection open.
            var converted = ConfigurationBuilder.Convert(items, Schemas);
            SendConfiguration(converted);
        }

        public void Dispose() {
        }

        /// <summary>
        /// Both First and any value not listed fall back to binary; the server has to use the same
        /// protocol for calls to decode.
        /// </summary>
        private TProtocol CreateProtocol(ItemMode mode, TTransport baseTransport) {
            switch (mode) {
                case ItemMode.First:
                    return new TBinaryProtocol(baseTransport);
                case ItemMode.Second:
                    return new TCompactProtocol(baseTransport);
                case ItemMode.Third:
                    return new TJSONProtocol(baseTransport);
            }
            return new TBinaryProtocol(baseTransport);
        }

        private bool OpenTransport() {
            // A new transport and client replace the previous ones on every call, so nothing is
            // reused between operations.
            transport = new TBufferedTransport(new TSocket(settings.Label, settings.Index));
            var protocol = CreateProtocol(settings.Mode, transport);
            client = new ThriftService.Client(protocol);

            try {
                transport.Open();
            }
            catch (Exception) {
                return false;
            }
            return true;
        }

        private void CloseTransport() {
            transport.Close();
        }

        public void Refresh() {
            EnsureOpen();

            try {
                var loadedSchemas = client.GetSchemas();
                // Schemas is stored before the configuration call, so if GetConfiguration throws,
                // Schemas already holds the new list while Configuration keeps the old one.
                Schemas = loadedSchemas;

                Configuration = client.GetConfiguration();
            }
            finally {
                CloseTransport();
            }
        }

        public ServerInfo GetServerInfo() {
            EnsureOpen();

            ServerInfo info = null;
            try {
                info = client.GetServerInfo();
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
            finally {
                CloseTransport();
            }

            return info;
        }

        private void SendConfiguration(SystemConfiguration systemConfiguration) {
            EnsureOpen();

            try {
                client.SetConfiguration(systemConfiguration);
            }
            catch (OperationFailed e) {
                throw new DspException(ToErrorType(e.ErrorType), e.Details);
            }
            finally {
                CloseTransport();
            }
        }

        private void EnsureOpen() {
            if (!OpenTransport()) {
                throw new DspException(DspErrorType.ConnectionError, "Connection could not be opened.");
            }
        }

        /// <summary>
        /// Every listed service error becomes ConnectionError, so callers cannot tell, for example,
        /// a version mismatch from a timeout.
        /// </summary>
        private DspErrorType ToErrorType(Error error) {
            switch (error) {
                case Error.CannotCreateNativeHandler:
                case Error.UnsupportedVersion:
                case Error.IllegalHandle:
                case Error.CannotSetConfiguration:
                case Error.TimeOutInAnotherOperation:
                case Error.TCPIPFramingError:
                case Error.AffinityConfigurationNotPossible:
                case Error.Other:
                    return DspErrorType.ConnectionError;
            }
            throw new Exception("Unsupported error occurred on thrift transfer: " + error);
        }

        public void SetActiveSchema(int schemaId) {
            EnsureOpen();

            try {
                client.SetActiveSchema(schemaId);
            }
            catch (OperationFailed e) {
                // The same mapping as SendConfiguration, with the socket closed in finally whether
                // or not the call succeeds.
                throw new DspException(ToErrorType(e.ErrorType), e.Details);
            }
            finally {
                CloseTransport();
            }
        }
    }
}
