/*
 * Holds build identification values as string constants, visible only inside this assembly.
 */
namespace MigraDocReporting
{
    internal static class BuildInfo
    {
        internal const string Version = "1.10.0.29";
        internal const string Label = "";
        internal const string Year = "2021";
        internal const string Month = "5";
        internal const string Day = "18";
    }
}
