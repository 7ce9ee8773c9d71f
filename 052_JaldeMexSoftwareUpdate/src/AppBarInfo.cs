/*
 * Reads where the Windows taskbar sits and the desktop work area through two native calls and
 * keeps them in Edge and WorkArea. GetSystemTaskBarPosition has to run before those properties
 * mean anything, and each call overwrites them. A failed or throwing call leaves Edge Undefined
 * and WorkArea at its last value, which is an empty rectangle before the first success.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Where the Windows taskbar stands and the work area beside it, in device pixels.
    /// </summary>
    public class AppBarInfo
    {
        /// <summary>
        /// The values match the edge codes SHAppBarMessage returns in uEdge, so
        /// GetSystemTaskBarPosition casts that field straight to this enum.
        /// </summary>
        public enum ScreenEdge
        {
            Undefined = -1,
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
        }

        /// <summary>
        /// Sequential layout mirrors the native RECT so it can be passed by reference to
        /// SystemParametersInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left, top, right, bottom;
        }

        /// <summary>
        /// Mirrors the native APPBARDATA; the field order and types must stay as they are for
        /// marshaling to fill it correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        private const int ABM_GETTASKBARPOS = 5;
        private const int SPI_GETWORKAREA = 0x0030;

        [DllImport("shell32.dll")]
        private static extern IntPtr SHAppBarMessage(int dwMessage, ref APPBARDATA pData);

        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(int uiAction, int uiParam, ref RECT pvParam, int fWinIni);

        public ScreenEdge Edge { get; private set; }

        public Rectangle WorkArea { get; private set; }

        /// <summary>
        /// Asks Windows for the taskbar's edge and the work area; an unknown edge when it can't.
        /// </summary>
        public void GetSystemTaskBarPosition()
        {
            Edge = ScreenEdge.Undefined;
            try
            {
                // cbSize must hold the marshaled size of the structure before the call.
                var data = new APPBARDATA { cbSize = Marshal.SizeOf(typeof(APPBARDATA)) };
                // A zero result means the taskbar position could not be read, and Edge stays
                // Undefined.
                if (SHAppBarMessage(ABM_GETTASKBARPOS, ref data) != IntPtr.Zero)
                {
                    Edge = (ScreenEdge)data.uEdge;
                }
                var rect = new RECT();
                // When this call fails, WorkArea keeps its previous value.
                if (SystemParametersInfo(SPI_GETWORKAREA, 0, ref rect, 0))
                {
                    // For example, left 0, top 0, right 1920 and bottom 1040 give a 1920 by 1040
                    // rectangle at the origin.
                    WorkArea = Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the native calls or from marshaling are logged and not rethrown.
                Global.Log.Error("GetSystemTaskBarPosition: exception caught", ex);
            }
        }
    }
}
