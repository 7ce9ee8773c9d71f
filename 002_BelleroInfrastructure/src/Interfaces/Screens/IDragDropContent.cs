/*
 * Gives drag-and-drop content a desired width and height and an untyped object to draw it with.
 */
namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IDragDropContent
    {
        #region Properties

        double DesiredHeight { get; }

        double DesiredWidth { get; }

        #endregion

        #region Methods

        object GetDrawingObject();

        #endregion
    }
}
