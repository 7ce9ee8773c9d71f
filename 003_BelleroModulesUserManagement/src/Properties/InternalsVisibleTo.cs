using System.Runtime.CompilerServices;

// The module's validation and undo helpers are internal; the tests run them directly.
[assembly: InternalsVisibleTo("Bellero.Tests")]
