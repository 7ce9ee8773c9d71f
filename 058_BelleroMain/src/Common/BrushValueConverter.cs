using Domain.Core.ScreenDesign;

namespace Bellero.Main.Common
{
    /// <summary>The brush value converter that the domain services hand out (no caller asks more of it yet).</summary>
    public class BrushValueConverter : IBrushValueConverter
    {
    }
}
