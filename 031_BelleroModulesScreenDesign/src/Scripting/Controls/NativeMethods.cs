using System.Runtime.InteropServices;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>The Windows calls of the block editor.</summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(out NativePoint point);

        /// <summary>The mouse position on the screen, in pixels; it can be read off the UI thread.</summary>
        internal static Point GetMousePosition()
        {
            GetCursorPos(out var point);
            return new Point(point.X, point.Y);
        }
    }
}
