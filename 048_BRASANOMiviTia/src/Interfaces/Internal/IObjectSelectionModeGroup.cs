/*
 * Contract for the observable current selection mode and placement parts. The two SetSelectionMode
 * overloads differ only in whether parts are supplied.
 */
using System.ComponentModel;
using Bellero.SharedInterfaces.Defines;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IObjectSelectionModeGroup : INotifyPropertyChanged
    {
        object CurrentPlaceParts { get; }
        ObjectSelectionMode CurrentSelectionMode { get; }

        void CanExecuteChanged();
        void SetPlaceParts(object parts);
        void SetSelectionMode(ObjectSelectionMode mode, object parts);
        void SetSelectionMode(ObjectSelectionMode mode);
    }
}
