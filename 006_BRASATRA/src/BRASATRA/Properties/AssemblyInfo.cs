using System.Runtime.CompilerServices;

// The tests reach the internal views (FirCoefficientLauncherControl, MessagesListView, ...).
[assembly: InternalsVisibleTo("Tests")]
