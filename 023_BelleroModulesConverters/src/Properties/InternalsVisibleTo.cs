using System.Runtime.CompilerServices;

// The undo commands of the module are internal; the tests run them directly.
[assembly: InternalsVisibleTo("Bellero.Tests")]
