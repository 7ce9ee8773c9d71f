/*
 * Contract for objects that expose an observable list of property view models.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Bellero.PropertyInspector.ViewModels.TabInfo;

namespace Bellero.PropertyInspector.ViewModels
{
    public interface IPropertyViewModelCollection
    {
        ObservableCollection<AbstractPropertyViewModel> Items { get; }
    }
}
