/*
 * A handle path that also renders drawing visuals and knows its parent select layer.
 */
using System.Windows.Media;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IHandlePathLayer : IHandlePath
    {
        ISelectLayer ParentSelectLayer { get; }

        DrawingVisual GetDrawingVisual();
        DrawingVisual GetChildDrawingVisual();
    }
}
