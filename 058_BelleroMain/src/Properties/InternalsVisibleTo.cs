using System.Runtime.CompilerServices;

// The start's argument parser is internal; the tests read it directly.
[assembly: InternalsVisibleTo("Bellero.Tests")]
