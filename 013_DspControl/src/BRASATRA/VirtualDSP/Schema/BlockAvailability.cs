namespace BRASATRA.VirtualDSP.Schema
{
    /// <summary>
    /// Whether a DSP block is always on, can be switched on and off, or is not there.
    /// </summary>
    public enum BlockAvailability
    {
        AlwaysOn,
        NotAvailable,
        Switchable
    }
}
