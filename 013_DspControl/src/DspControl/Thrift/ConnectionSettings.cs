/*
 * Plain mutable settings read by ThriftDspConnection, which uses Label as the socket host, Index
 * as the port and Mode to pick the Thrift protocol.
 */
using System;
using s4vgt;

namespace DspControl.Thrift {
    public class ConnectionSettings : IModeledItem, ILabeledItem {
        private string label;
        private ItemMode mode;
        private int index;

        public string Label {
            get {
                return label;
            }

            set {
                label = value;
            }
        }

        /// <summary>
        /// CreateProtocol maps this to binary, compact or JSON encoding.
        /// </summary>
        public ItemMode Mode {
            get {
                return mode;
            }

            set {
                mode = value;
            }
        }

        public int Index {
            get {
                return index;
            }

            set {
                index = value;
            }
        }
    }
}
