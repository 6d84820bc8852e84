/*
 * A two-state switch with Off as the default value 0.
 */
namespace MigraDocReporting
{
    public enum ToggleState
    {
        Off,
        On
    } ;
}
