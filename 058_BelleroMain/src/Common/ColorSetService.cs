using Domain.Core.ScreenDesign;

namespace Bellero.Main.Common
{
    /// <summary>The colour set service that the domain services hand out (no caller asks more of it yet).</summary>
    public class ColorSetService : IColorSetService
    {
    }
}
