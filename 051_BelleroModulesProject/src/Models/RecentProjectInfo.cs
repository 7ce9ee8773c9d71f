/*
 * Holds one recent project's name and location plus a pin flag. Only IsPinned raises
 * PropertyChanged, so bindings refresh when the pin state changes but not when the name or
 * location change.
 */
using System;
using System.ComponentModel;

namespace Bellero.Modules.Project.Models
{
    [Serializable]
    public class RecentProjectInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public string ProjectName { get; set; } = null!;
        public string ProjectLocation { get; set; } = null!;
        private bool _isPinned;

        #region Properties

        public bool IsPinned
        {
            get => _isPinned;
            set
            {
                // The event fires on every assignment, even when the value is unchanged, because
                // there is no equality check.
                _isPinned = value;
                OnPropertyChanged(nameof(IsPinned));
            }
        }

        #endregion Properties

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
