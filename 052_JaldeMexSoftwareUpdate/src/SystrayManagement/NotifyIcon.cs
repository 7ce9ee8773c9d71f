/*
 * Wraps a Windows Forms tray icon so WPF code can drive it with WPF types. Setting Icon converts
 * the BitmapFrame to a System.Drawing icon through a PNG round trip. Text is trimmed to the
 * tooltip limit, and IconVisibility maps to the Visible flag. Mouse-up events from the tray icon
 * are routed by button: the left button raises MouseLeftButtonUp, and the right button opens the
 * WPF ContextMenu at the pointer.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace JaldeMex.SoftwareUpdate.SystrayManagement
{
    /// <summary>
    /// Two states that mirror the Windows Forms Visible flag; IconVisibility sets and reads them.
    /// </summary>
    public enum NotifyIconVisibility
    {
        Visible,
        Collapsed,
    }

    /// <summary>
    /// The program's icon in the notification area, with a WPF image, tooltip text and WPF context
    /// menu (opened by the right mouse button).
    /// </summary>
    public class NotifyIcon : IDisposable
    {
        // Windows Forms cuts the tray tooltip at this length on .NET Framework.
        private const int MaxTextLength = 63;

        /// <summary>
        /// The underlying tray icon. It is created together with this object and released only in
        /// Dispose.
        /// </summary>
        private readonly System.Windows.Forms.NotifyIcon _trayIcon = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// Kept so the getter returns the WPF frame that was set, because the tray icon holds only
        /// the converted copy.
        /// </summary>
        private BitmapFrame _icon;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        public NotifyIcon()
        {
            _trayIcon.MouseUp += HandlerMouseUp;
        }

        public BitmapFrame Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                _trayIcon.Icon = value == null ? null : ToDrawingIcon(value);
            }
        }

        public string Text
        {
            get { return _trayIcon.Text; }
            // Example: a 70-character string keeps its first 63 characters, while null and shorter
            // strings pass through unchanged.
            set { _trayIcon.Text = value != null && value.Length > MaxTextLength ? value.Substring(0, MaxTextLength) : value; }
        }

        public ContextMenu ContextMenu { get; set; }

        public NotifyIconVisibility IconVisibility
        {
            get { return _trayIcon.Visible ? NotifyIconVisibility.Visible : NotifyIconVisibility.Collapsed; }
            set { _trayIcon.Visible = value == NotifyIconVisibility.Visible; }
        }

        private void HandlerMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                var handler = MouseLeftButtonUp;
                if (handler != null)
                {
                    // The event args are null because the Windows Forms mouse event has no WPF
                    // MouseButtonEventArgs, so handlers must not read them.
                    handler(this, null);
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
            {
                // MousePoint places the menu at the cursor, because the menu has no WPF element to
                // attach to here.
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Encodes the image as PNG in memory, reloads it as a GDI+ bitmap, and creates the icon
        /// from that bitmap's HICON before the bitmap is disposed.
        /// </summary>
        private static System.Drawing.Icon ToDrawingIcon(BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // Rewinds the stream so the Bitmap reads the PNG from its start.
                stream.Position = 0;
                using (var bitmap = new System.Drawing.Bitmap(stream))
                {
                    return System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }

        public void Dispose()
        {
            _trayIcon.Dispose();
        }
    }
}
