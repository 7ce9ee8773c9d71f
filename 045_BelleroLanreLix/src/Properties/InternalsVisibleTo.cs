using System.Runtime.CompilerServices;

// The migration tests drive the internal property migrators.
[assembly: InternalsVisibleTo("Bellero.Tests")]
