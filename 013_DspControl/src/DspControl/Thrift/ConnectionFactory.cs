/*
 * MEF-exported resolver that turns connection settings into ThriftDspConnection instances, with a
 * default of host localHost, port 9090 and the binary protocol.
 */
using System.ComponentModel.Composition;
using BRASATRA.VirtualDSP.Driver;
using s4vgt;

namespace DspControl.Thrift {
    [Export(typeof(IProcessorResolver))]
    public class ConnectionFactory : IProcessorResolver {
        private ILabeledItem connection;

        public ConnectionFactory() {
            Connection = new ConnectionSettings {
                Label = "localHost",
                Index = 9090,
                Mode = ItemMode.First
            };
        }

        public ILabeledItem Connection {
            get {
                return connection;
            }

            set {
                connection = value;
            }
        }

        public DspConnection ResolveProcessor(ILabeledItem item) {
            // Items without a mode are copied into new ConnectionSettings using the binary
            // protocol, which leaves the caller's object unchanged; a null item fails with
            // NullReferenceException when Label is read.
            if (!(item is IModeledItem)) {
                item = new ConnectionSettings {
                    Label = item.Label,
                    Index = item.Index,
                    Mode = ItemMode.First
                };
            }
            return new ThriftDspConnection((IModeledItem) item);
        }

        public DspConnection CreateDefaultConnection() {
            // Uses whatever Connection holds at call time, so assigning the property changes all
            // later default connections.
            return ResolveProcessor(Connection);
        }
    }
}
