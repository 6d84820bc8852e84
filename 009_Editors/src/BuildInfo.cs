/*
 * Exposes the program's version string, an empty suffix and the build year, month and day as
 * internal compile-time string constants.
 */
namespace Editors {

        /// <summary>
        /// Provides access to the version information.
        /// </summary>
        internal static class BuildInfo {
                internal const string Version = "3.1.310.3249";
                internal const string VersionSuffix = "";
                internal const string Year = "2025";
                internal const string Month = "11";
                internal const string Day = "25";
        }

}
