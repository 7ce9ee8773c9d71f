using System.Runtime.CompilerServices;

// The domain tests drive the internal compatibility migrators and database helpers.
[assembly: InternalsVisibleTo("Bellero.Tests")]
