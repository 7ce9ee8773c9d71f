/*
 * Exposes the graphic object view model a selection layer refers to.
 */
namespace BRASANO.MiviTia.Interfaces
{
    public interface IObjectSelectLayer
    {
        // 선택 대상 객체.
        IGraphicObjectViewModel GraphicObject { get; }
    }
}
