/*
 * Converts a window's native placement (position, size and show state) to an XML string and back,
 * so it can be kept as text and later applied again. GetPlacement reads the placement through
 * user32, serializes the struct with one shared XmlSerializer, and returns the XML. SetPlacement
 * parses that XML, adjusts a few fields, and hands the struct back to user32. The structs at the
 * end mirror the Win32 POINT, RECT and WINDOWPLACEMENT layouts, and their public fields set the
 * XML element names.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;

namespace Bellero.Main.MainWindowPlacement
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Both imports pass the struct by reference, so its field order has to match the native
        /// layout.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool GetWindowPlacement(IntPtr windowHandle, out ShellWindowPlacement windowPlacement);

        [DllImport("user32.dll")]
        internal static extern bool SetWindowPlacement(IntPtr windowHandle, [In] ref ShellWindowPlacement windowPlacement);
    }

    /// <summary>
    /// Helper class containing methods to retrieve/store a window's WINDOWPLACEMENT.
    /// </summary>
    public static class WindowPlacement
    {
        private static Encoding encoding = new UTF8Encoding();
        /// <summary>
        /// Built once for the struct type and used by both directions, so the XML written and the
        /// XML read share one schema.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(ShellWindowPlacement));

        /// <summary>
        /// Win32 show-state values used to map a stored minimized state back to a normal one.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        /// <summary>
        /// Gets the window placement for the given window.
        /// </summary>
        /// <returns>For a failure case or an early-out the method returns an empty string, otherwise it return a string containing the window placement details as an XML string.</returns>
        public static string GetPlacement(IntPtr windowHandle)
        {
            string placementXml = string.Empty;

            ShellWindowPlacement placement;
            placement = new ShellWindowPlacement();
            // The out parameter replaces the struct created just above.
            NativeMethods.GetWindowPlacement(windowHandle, out placement);

            XmlTextWriter xmlTextWriter = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                // The struct's public fields become child elements named after them, so renaming a
                // field makes earlier stored strings unreadable.
                serializer.Serialize(xmlTextWriter, placement);
                byte[] xmlBytes = memoryStream.ToArray();
                // The serialized UTF-8 bytes are decoded into a string, which is the text the
                // caller stores.
                placementXml = encoding.GetString(xmlBytes);
            }
            finally
            {
                if (xmlTextWriter != null)
                {
                    xmlTextWriter.Dispose();
                }
            }

            return placementXml;
        }

        /// <summary>
        /// Takes a window placement XML string as returned by GetPlacement() and re-applies the placement to the given window
        /// provided that the XML is valid.
        /// </summary>
        public static void SetPlacement(IntPtr windowHandle, string placementString)
        {
            // A null or empty string, such as nothing stored yet, leaves the window unchanged.
            if (string.IsNullOrEmpty(placementString))
            {
                return;
            }

            ShellWindowPlacement placement;
            byte[] XMLbytes = encoding.GetBytes(placementString);
            try
            {
                // DTD processing is prohibited and no resolver is set, so the reader will not
                // fetch external content.
                using (MemoryStream memoryStream = new MemoryStream(XMLbytes))
                using (XmlReader xmlReader = XmlReader.Create(memoryStream,
                    new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // XmlSerializer reports parse and type errors as InvalidOperationException,
                    // which the catch below handles by leaving the window unchanged.
                    placement = (ShellWindowPlacement)serializer.Deserialize(xmlReader);
                }
                // user32 expects length to hold the struct's byte size, whatever value the XML
                // carried.
                placement.length = Marshal.SizeOf(typeof(ShellWindowPlacement));
                placement.flags = 0;
                // A placement saved while minimized comes back as normal, so the window does not
                // reopen minimized; every other show state is kept.
                placement.showCmd = (placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd);
                NativeMethods.SetWindowPlacement(windowHandle, ref placement);
            }
            catch (InvalidOperationException)
            {
                // Most likely the XML is not valid.
            }
        }
    }

    #region Native structure and call representations

    /// <summary>
    /// Two ints in the same order as the native POINT.
    /// </summary>
    [Serializable]
    public struct PlacementPoint
    {
        public int X_Coordinate;
        public int Y_Coordinate;

        public PlacementPoint(int horizontalAxis, int verticalAxis)
        {
            X_Coordinate = horizontalAxis;
            Y_Coordinate = verticalAxis;
        }
    }
    
    /// <summary>
    /// Four ints in the same order as the native RECT: left, top, right, bottom.
    /// </summary>
    [Serializable]
    public struct PlacementRectangle
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public PlacementRectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
    
    /// <summary>
    /// Field order follows WINDOWPLACEMENT: length, flags and show command, then minimized
    /// position, maximized position and normal rectangle.
    /// </summary>
    [Serializable]
    public struct ShellWindowPlacement
    {
        public int length;
        public int flags;
        public int showCmd;
        public PlacementPoint minPosition;
        public PlacementPoint maxPosition;
        public PlacementRectangle normalPosition;
    }
    #endregion
}
