using System.Runtime.CompilerServices;

// The symbol-link toolbar and its helper are internal; the tests make the calls the toolbar makes.
[assembly: InternalsVisibleTo("Bellero.Tests")]
