using System;

namespace Bellero.Shared.Helpers
{
    /// <summary>Frees the memory a long operation (a save, a transfer) left behind.</summary>
    public static class MemoryHelper
    {
        public static void PerformGarbageCollection()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
