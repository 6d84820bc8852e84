/*
 * Exposes compile-time string constants identifying the build: version, suffix, and year, month
 * and day.
 */
using System;

namespace SignalFilters
{
    internal static class BuildInfo
    {
        internal const string Version = "1.22.1.91";
        internal const string Suffix = "";

        internal const string Year = "2021";
        internal const string Month = "5";
        internal const string Day = "18";
    }
}
