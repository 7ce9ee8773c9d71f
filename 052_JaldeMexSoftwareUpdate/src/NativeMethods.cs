/*
 * Declares P/Invoke signatures for kernel32 and user32 calls that read the user's geographic
 * location ID, default locale ID and geo information text, and the keyboard layout of a thread.
 * The user32 calls chain: the foreground window handle gives its thread ID, and that thread ID
 * gives the keyboard layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Windows functions the data collector asks about the user's location and keyboard.
    /// </summary>
    internal static class NativeMethods
    {
        public enum GeoClass
        {
            Nation = 16,
            Region = 14,
        }

        [DllImport("kernel32.dll")]
        public static extern int GetUserGeoID(GeoClass geoClass);

        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// CharSet.Unicode marshals the StringBuilder as a wide-character buffer, and cchData gives
        /// its capacity in characters.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetGeoInfo(int geoId, int geoType, StringBuilder lpGeoData, int cchData, int langId);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Returns the ID of the thread that owns the window, which is the value GetKeyboardLayout
        /// takes.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern IntPtr GetKeyboardLayout(uint idThread);
    }
}
