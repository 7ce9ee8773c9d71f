/*
 * Contract for the surface hosting objects. It exposes the editor, screen offsets, grid
 * positioning of points, a drag-over hit-test callback and per-object handle helper parameters.
 */
using System.Windows;
using System.Windows.Media;
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IHostContainer
    {
        IScreenEditorViewModel Editor { get; }
        int ScreenX { get; }
        int ScreenY { get; }

        HitTestResultBehavior DragOverCallback(HitTestResult result);
        Point GetGridPosition(Point orgPoint);
        ObjectHandleHelperParameters GetHostContainerState(IGraphicObjectViewModel obj);
    }
}
