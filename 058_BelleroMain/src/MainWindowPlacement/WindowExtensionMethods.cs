using System.Windows;
using System.Windows.Interop;

namespace Bellero.Main.MainWindowPlacement
{
    /// <summary>
    /// Extension methods for the Window class.
    /// </summary>
    public static class WindowExtensionMethods
    {
        /// <summary>
        /// Gets the window placement for the given window.
        /// </summary>
        /// <param name="window">The window whose placement needs to be retrieved.</param>
        /// <returns>For a failure case or an early-out the method returns an empty string, otherwise it return a string containing the window placement details as an XML string.</returns>
        public static string GetPlacement(this Window window)
        {
            // The handle is zero until the window's HWND exists, so call this only after the
            // window has been shown or loaded.
            return WindowPlacement.GetPlacement(new WindowInteropHelper(window).Handle);
        }

        /// <summary>
        /// Takes a window placement XML string as returned by GetPlacement() and re-applies the placement to the given window
        ///     provided that the XML is valid.
        /// </summary>
        /// <param name="window">The window to set the placement to.</param>
        /// <param name="placementXml">The window placement XML data.</param>
        public static void SetPlacement(this Window window, string placementXml)
        {
            // The window needs its HWND before the saved placement can take effect, typically from
            // SourceInitialized onward.
            WindowPlacement.SetPlacement(new WindowInteropHelper(window).Handle, placementXml);
        }
    }
}
