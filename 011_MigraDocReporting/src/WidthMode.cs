namespace MigraDocReporting
{
    /// <summary>
    /// This enumeration indicates which width measurement shall be used for tables in the
    /// generated PDF.
    /// </summary>
    public enum WidthMode
    {
        /// <summary>
        /// Auto sizes columns from the measured text. Fixed scales the total width by the table's
        /// Width.
        /// </summary>
        Auto = 0,

        Fixed = 1,
    }
}
