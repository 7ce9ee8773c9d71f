/*
 * Immutable value type pairing a path with an incremental flag, used as the SimulateProjectEvent
 * payload; a default instance has a null path and false.
 */
namespace Bellero.Infrastructure.Events
{
    public struct BuildEventArgs
    {
        public BuildEventArgs(string path, bool isIncremental)
        {
            Path = path;
            Incremental = isIncremental;
        }

        public bool Incremental { get; }

        public string Path { get; }
    }
}
