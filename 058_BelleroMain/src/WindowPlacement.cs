/*
 * Captures and restores a WPF window's position, size and state through the Win32
 * GetWindowPlacement and SetWindowPlacement calls. GetPlacement reads the native placement for a
 * window's handle and converts it into this class's plain properties. Those properties can be
 * stored and later applied with SetPlacement to the same window or another one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Bellero.Core.Annotations;

namespace Bellero.Main
{
    public class WindowPlacement
    {
        internal static class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern bool GetWindowPlacement(IntPtr windowHandle, out ShellWindowPlacement windowPlacement);

            [DllImport("user32.dll")]
            internal static extern bool SetWindowPlacement(IntPtr windowHandle, [In] ref ShellWindowPlacement windowPlacement);
        }

        /// <summary>
        /// Win32 showCmd values used when restoring.
        /// </summary>
        const int SW_SHOWNORMAL = 1;
        const int SW_SHOWMAXIMIZED = 3;

        public WindowState? State { get; set; }
        public int MaxX { get; set; }
        public int MaxY { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public static WindowPlacement GetPlacement([NotNull] Window window)
        {
            if (window is null)
            {
                throw new ArgumentNullException(nameof(window));
            }

            var windowInteropHelper = new WindowInteropHelper(window);
            // Win32 reports the normal position even while the window is maximized, so the stored
            // bounds are the un-maximized ones.
            NativeMethods.GetWindowPlacement(windowInteropHelper.Handle, out ShellWindowPlacement placement);
            return ToWindowPlacement(window, placement);
        }

        private static WindowPlacement ToWindowPlacement(Window window, ShellWindowPlacement windowPlacement)
        {
            // Width and height are clamped to the window's minimum sizes; for example, a 300-wide
            // normal rectangle with MinWidth 400 is stored as 400.
            var wp = new WindowPlacement
                {
                    X = windowPlacement.normalPosition.Left,
                    Y = windowPlacement.normalPosition.Top,
                    Width = Math.Max((int)window.MinWidth,
                        windowPlacement.normalPosition.Right - windowPlacement.normalPosition.Left),
                    Height = Math.Max((int)window.MinHeight,
                        windowPlacement.normalPosition.Bottom - windowPlacement.normalPosition.Top),
                    MaxX = windowPlacement.maxPosition.X_Coordinate,
                    MaxY = windowPlacement.maxPosition.Y_Coordinate,
                    State = window.WindowState
                };

            return wp;
        }

        public void SetPlacement([NotNull] Window window)
        {
            // Any InvalidOperationException raised here is swallowed, and the window keeps its
            // current placement.
            try
            {

                // Minimized and Normal both restore as normal; any other state, including null,
                // restores as maximized. Win32 requires length to equal the struct size.
                var placement = new ShellWindowPlacement
                    {
                        length = Marshal.SizeOf(typeof(ShellWindowPlacement)),
                        flags = 0,
                        maxPosition = new PlacementPoint(MaxX, MaxY),
                        normalPosition = new PlacementRectangle(X, Y, X + Width, Y + Height),
                        showCmd = (State == WindowState.Minimized || State == WindowState.Normal)
                            ? SW_SHOWNORMAL
                            : SW_SHOWMAXIMIZED
                    };

                var windowInteropHelper = new WindowInteropHelper(window);
                NativeMethods.SetWindowPlacement(windowInteropHelper.Handle, ref placement);
            }
            catch(InvalidOperationException)
            {

            }
        }
    }

}
