using System.ComponentModel;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The delete command of the active editor.
    /// </summary>
    public interface IDeleteGroup : INotifyPropertyChanged
    {
        bool CanDelete { get; }

        void CanExecuteChanged();

        void Delete();

        void SetActive(IDelete stack);
    }
}
