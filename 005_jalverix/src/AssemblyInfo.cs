// The tests reach the optimiser's internal stages and objective terms directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
