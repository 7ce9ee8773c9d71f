using System;
using System.Runtime.InteropServices;

namespace Bellero.Main
{
    /// <summary>
    /// The native WINDOWPLACEMENT that <see cref="WindowPlacement"/> reads and writes, over this namespace's point and
    /// rectangle; the field order and layout must stay as they are.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct ShellWindowPlacement
    {
        public int length;
        public int flags;
        public int showCmd;
        public PlacementPoint minPosition;
        public PlacementPoint maxPosition;
        public PlacementRectangle normalPosition;
    }
}
