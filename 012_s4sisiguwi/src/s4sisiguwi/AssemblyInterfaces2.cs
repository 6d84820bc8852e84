/*
 * Hashes strings with 32-bit FNV-1a and holds fixed build constants as compile-time strings.
 */
namespace s4sisiguwi {

	#region Properties

	internal static class FnvHasher {
		internal static uint ComputeHash(string text) {
			// Each UTF-16 char, not byte, is XORed in before the multiply, which wraps modulo
			// 2^32; null yields 0.
			uint b = default; if (text != null) { b = 2166136261u; for (int c = 0; c < text.Length; c++) { b = (text[c] ^ b) * 16777619u; } }
			return b;
		}
	}

	internal static class BuildInfo {
		internal const string Version = "1.33.0.209";
		internal const string Channel = "";
		internal const string Year = "2021";
		internal const string Month = "5";
		internal const string Day = "10";
	}

	#endregion
}
