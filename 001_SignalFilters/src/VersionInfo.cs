/*
 * Holds build identification constants as compile-time strings: a version number, a label, and the
 * build year, month and day.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

internal static class VersionInfo
{
	internal const string VersionNumber = "1.22.1.91";
    internal const string Label = "";
    internal const string BuildYear = "2021";
    internal const string BuildMonth = "5";
    internal const string BuildDay = "18";
}
