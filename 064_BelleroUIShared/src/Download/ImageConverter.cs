using Domain.Core.Helpers;

namespace Bellero.UI.Shared.Download
{
    /// <summary>Converts the project's images for the panel on download (no caller asks more of it yet).</summary>
    public class ImageConverter : IImageConverter
    {
    }
}
