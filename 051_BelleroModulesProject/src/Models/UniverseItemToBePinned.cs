using Bellero.Infrastructure.Universe;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Project.Models
{
    /// <summary>
    /// Pairs a universe item with a pin flag chosen by the user. Only IsPinned notifies; replacing
    /// UniverseItem raises no change event.
    /// </summary>
    public class UniverseItemToBePinned : BindableBase
    {
        bool isPinned;

        Infrastructure.Universe.IUniverseItemViewModel universeItem;

        /// <summary>
        /// Gets or sets the is pinned value based on user selection
        /// </summary>
        public bool IsPinned
        {
            get { return isPinned; }
            set
            {
                // Assigned directly, so PropertyChanged fires even when the value is unchanged,
                // unlike SetProperty.
                isPinned = value;
                OnPropertyChanged("IsPinned");
            }
        }

        /// <summary>
        /// Gets or sets the universe item
        /// </summary>
        public Infrastructure.Universe.IUniverseItemViewModel UniverseItem
        {
            get { return universeItem; }
            set { universeItem = value; }
        }
    }
}
