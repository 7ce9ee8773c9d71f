/*
 * Holds one image file decoded into a WPF BitmapImage at the pixel size fixed at construction.
 * SetImageFile loads a path and returns 0 on success or 1 on failure, switching to placeholder.png
 * under the application's Resources folder when the path is empty or has no file name. getSize
 * reports the pixel size of the loaded file as read again from disk, not of the decoded bitmap,
 * and 0 by 0 when nothing is loaded.
 */
using Bellero.Logging.Services;
using BRASANO.GalbeNor.Interfaces.Models;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace BRASANO.GalbeNor.Models
{
    public class Image : IImage, IDisposable
    {
        /// <summary>
        /// Decode sizes applied to every bitmap this instance loads.
        /// </summary>
        private readonly int decodePixelHeight;
        private readonly int decodePixelWidth;
        private BitmapImage bi;
        private bool disposedValue = false;

        public Image(int width, int height)
        {
            decodePixelWidth = width;
            decodePixelHeight = height;
        }

        private string ResourcesPath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public object GetImage()
        {
            return bi;
        }

        /// <summary>
        /// Opens the file with System.Drawing only to read its dimensions. A missing file gives 0
        /// by 0 without logging, while an invalid path or unreadable image is logged and also gives
        /// 0 by 0.
        /// </summary>
        public System.Drawing.Size GetImageSize(string path)
        {
            try
            {
                var fullPath = Path.GetFullPath(path);
                if (!File.Exists(fullPath))
                {
                    return new System.Drawing.Size(0, 0);
                }

                using (var bitmap = new System.Drawing.Bitmap(fullPath))
                {
                    return new System.Drawing.Size(bitmap.Width, bitmap.Height);
                }
            }
            catch (Exception ex)
            {
                LogService.LogError(LogService.GetExceptionMessage(ex));
            }

            return new System.Drawing.Size(0, 0);
        }

        public System.Drawing.Size getSize()
        {
            if (bi == null || bi.UriSource == null)
            {
                // With no image loaded, the empty path makes GetFullPath throw, so the result is a
                // logged error and 0 by 0.
                return GetImageSize(string.Empty);
            }
            return GetImageSize(bi.UriSource.LocalPath);
        }

        public int SetImageFile(string path)
        {
            // A path ending in a directory separator has no file name, so it also takes the
            // placeholder.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(System.IO.Path.GetFileName(path)))
            {
                return this.SetPlaceHolder();
            }

            return this.SetImage(path);
        }

        /// <summary>
        /// BitmapImage is not IDisposable, so releasing it means only dropping the reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.bi = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// OnLoad reads the whole file during EndInit, so the file is not held open afterward. Any
        /// failure, including a missing file, clears the previous bitmap and returns 1.
        /// </summary>
        private int SetImage(string path)
        {
            try
            {
                var fullPath = System.IO.Path.GetFullPath(path);
                if (System.IO.File.Exists(fullPath))
                {
                    bi = new BitmapImage();
                    bi.BeginInit();
                    bi.UriSource = new Uri(fullPath);
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.DecodePixelWidth = decodePixelWidth;
                    bi.DecodePixelHeight = decodePixelHeight;
                    bi.EndInit();

                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogService.LogError(LogService.GetExceptionMessage(ex));
            }

            bi = null;

            return 1;
        }

        /// <summary>
        /// If the placeholder is also missing, the result is 1 and no image is held.
        /// </summary>
        private int SetPlaceHolder()
        {
            var path = Path.Combine(ResourcesPath, "placeholder.png");
            return SetImage(path);
        }
    }
}
