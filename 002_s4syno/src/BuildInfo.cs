/// <summary>
/// Holds constant strings that identify this build of the assembly.
/// </summary>
internal static class BuildInfo
{
	internal const string Version = "0.89.0.224";
	internal const string Tag = "";
	internal const string Year = "2021";
	internal const string Major = "5";
	internal const string Minor = "5";
}
