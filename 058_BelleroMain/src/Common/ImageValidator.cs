using Domain.Core.Helpers;

namespace Bellero.Main.Common
{
    /// <summary>The image validator that the domain services hand out (no caller asks more of it yet).</summary>
    public class ImageValidator : IImageValidator
    {
    }
}
