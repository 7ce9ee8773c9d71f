using System.Runtime.CompilerServices;

// The converter's test drives Converter.Convert.
[assembly: InternalsVisibleTo("Bellero.Tests")]
