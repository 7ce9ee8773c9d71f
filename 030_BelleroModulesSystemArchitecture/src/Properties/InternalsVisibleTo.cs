using System.Runtime.CompilerServices;

// The module's undo commands and limit handlers are internal; the tests run them directly.
[assembly: InternalsVisibleTo("Bellero.Tests")]
