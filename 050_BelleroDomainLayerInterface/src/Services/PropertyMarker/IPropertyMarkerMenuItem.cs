/*
 * Declares a WPF menu item for property markers with a name, a type, an accent brush and a
 * command, plus a method that updates its display name.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Bellero.DomainLayer.Interface.Services.PropertyMarker
{
    public interface IPropertyMarkerMenuItem
    {
        Brush AccentBrush { get; }

        string Name { get; }

        ICommand Notified { get; }

        string Type { get; }

        void UpdateDisplayName();
    }
}
