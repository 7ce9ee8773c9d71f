/*
 * Exposes z-order flags for binding and hands each command on to the IFrontBack last given to
 * SetActive.
 */
using System.ComponentModel;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The z-order commands of the active editor.
    /// </summary>
    public interface IFrontBackGroup : INotifyPropertyChanged
    {
        bool CanObjectBack { get; }

        bool CanObjectFront { get; }

        bool CanObjectScreenBottom { get; }

        bool CanObjectScreenTop { get; }

        void CanExecuteChanged();

        /// <summary>
        /// orderType is an ObjectOrder name as text, such as "BringFront".
        /// </summary>
        void ObjectZOrder(string orderType);

        void SetActive(IFrontBack frontBack);
    }
}
