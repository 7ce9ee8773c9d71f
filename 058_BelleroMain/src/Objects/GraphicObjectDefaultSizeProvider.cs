using Domain.Core.ScreenDesign;

namespace Bellero.Main.Objects
{
    /// <summary>The default sizes of new graphic objects that the domain services hand out (no caller asks more of it yet).</summary>
    public class GraphicObjectDefaultSizeProvider : IGraphicObjectDefaultSizeProvider
    {
    }
}
