/*
 * The program's side of a DSP link: a connection to a signal-processor driver (ThriftDspConnection
 * is the one in this part), the blocks it reports, and the error it raises.
 */
using System;
using System.Collections.Generic;

namespace BRASATRA.VirtualDSP.Driver
{
    /// <summary>
    /// A link to the DSPs of one driver host. Refresh reads what the host offers; GetBlocks and
    /// ApplyConfiguration work on what the last Refresh read.
    /// </summary>
    public interface DspConnection
    {
        void Refresh();

        IEnumerable<DspBlock> GetBlocks();

        void ApplyConfiguration(IList<DspConfigItem> items);

        void SetActiveSchema(int schemaId);
    }

    /// <summary>
    /// A processing unit reported by a driver (S4.VirtualDSP.DeviceProcessor is the one in use).
    /// </summary>
    public abstract class DspBlock
    {
    }

    public enum DspErrorType
    {
        ConnectionError
    }

    public class DspException : Exception
    {
        private readonly DspErrorType errorType;

        public DspException(DspErrorType errorType, string message)
            : base(message)
        {
            this.errorType = errorType;
        }

        public DspErrorType ErrorType
        {
            get { return errorType; }
        }
    }
}
