/*
 * Indicator for one object: position, visibility, read-only flag and value, refreshed by Update
 * with a rectangle and scale.
 */
using System.Windows;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IIndicatorControlViewModel
    {
        bool IsReadOnly { get; }
        bool IsVisible { get; }
        int Left { get; }
        IGraphicObjectViewModel ObjectVM { get; set; }
        int Top { get; }
        object Value { get; set; }

        void Update(Rect rect, double scale);
    }
}
