// The tests reach the part's internal classes (FilterBank, the operations) directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
