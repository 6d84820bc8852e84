/*
 * Defines three size steps, Small, Medium and Large, valued 0 to 2 by default.
 */
namespace MigraDocReporting
{
    public enum ElementSize
    {
        Small,
        Medium,
        Large,
    }
}
