/*
 * Contract for a tab: its localization key, display name, image source and the property view
 * models it shows.
 */
using System.Collections.ObjectModel;

namespace Bellero.PropertyInspector.ViewModels.TabInfo
{
    public interface ITabInfo
    {
        string LocalizationKey { get; set; }
        string DisplayName { get; }
        string ImageSource { get; set; }
        ObservableCollection<AbstractPropertyViewModel> UIProperties { get; set; }
    }
}
