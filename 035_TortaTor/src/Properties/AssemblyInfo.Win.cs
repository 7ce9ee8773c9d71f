using System.Runtime.CompilerServices;

// The tests follow the editor's jobs through its ProjectManager.
[assembly: InternalsVisibleTo("Bellero.Tests")]
