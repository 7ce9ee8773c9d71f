using System.ComponentModel;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The group and ungroup commands of the active editor.
    /// </summary>
    public interface IGroupingGroup : INotifyPropertyChanged
    {
        bool CanGroup { get; }

        bool CanUngroup { get; }

        void CanExecuteChanged();

        void Group();

        void SetActive(IGrouping stack);

        void Ungroup();
    }
}
