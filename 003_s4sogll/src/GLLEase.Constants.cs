/// <summary>
/// Build identification values, held as compile-time string constants.
/// </summary>
internal static class BuildInfo
{
    internal const string Version = "1.18.0.117";
    internal const string Suffix = "";
    internal const string Year = "2021";
    internal const string Month = "5";
    internal const string Day = "11";
}
