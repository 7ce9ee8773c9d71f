using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Bellero.Tests")]
