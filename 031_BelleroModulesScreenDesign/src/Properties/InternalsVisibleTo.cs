using System.Runtime.CompilerServices;

// The paste checks of the module are internal; the tests run them directly.
[assembly: InternalsVisibleTo("Bellero.Tests")]
