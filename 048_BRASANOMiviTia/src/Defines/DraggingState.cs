/*
 * Drag status: idle, dragging an object, or dragging a handle.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum DraggingState
    {
        NotDragging, Object, Handle
    }
}
