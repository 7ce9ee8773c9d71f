using System;
using System.Drawing;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    /// <summary>
    /// Holds an image resource, so callers must dispose it.
    /// </summary>
    public interface IImage : IDisposable
    {
        object GetImage();
        Size GetImageSize(string path);
        Size getSize();
        /// <summary>
        /// Loads an image from a file and returns an int status.
        /// </summary>
        int SetImageFile(string path);
    }
}
