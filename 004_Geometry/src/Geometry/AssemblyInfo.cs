// The tests reach the internal intersection helpers (OverlapTester) directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
