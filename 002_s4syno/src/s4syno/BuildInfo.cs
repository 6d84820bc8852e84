namespace s4syno {
  /// <summary>
  /// The build info.
  /// </summary>
  internal static class BuildInfo {
    /// <summary>
    /// The version number.
    /// </summary>
    internal const string VersionNumber = "0.89.0.224";

    /// <summary>
    /// The release label.
    /// </summary>
    internal const string ReleaseLabel = "";

    /// <summary>
    /// The year.
    /// </summary>
    internal const string YearValue = "2021";

    /// <summary>
    /// Gets the major.
    /// </summary>
    internal const string MajorValue = "5";

    /// <summary>
    /// Gets the minor.
    /// </summary>
    internal const string ReleaseMinor = "5";
  }
}
