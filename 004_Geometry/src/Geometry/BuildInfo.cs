/*
 * Holds version, year, build and patch text as internal compile-time string constants.
 */
namespace Geometry
{
    internal static class BuildInfo
    {
        internal const string VersionText = "1.27.0.132";
        internal const string Label = "";
        internal const string YearStamp = "2021";
        internal const string BuildNumber = "5";
        internal const string PatchNumber = "5";
    }
}
