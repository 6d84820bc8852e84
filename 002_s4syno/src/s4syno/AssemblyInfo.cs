// The tests reach the part's internal classes (file store, import pipeline, serializer) directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
