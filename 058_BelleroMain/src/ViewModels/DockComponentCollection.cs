/*
 * Keys each ViewInfo in this observable keyed collection by its ViewCompositionKey; a null item
 * gets a null key.
 */
using Bellero.Core.ViewManagement;
using Domain.Core.Common;

namespace Bellero.Main.ViewModels
{
    public class DockComponentCollection : ObservableKeyedCollectionBase<ViewCompositionKey, ViewInfo>
    {
        protected override ViewCompositionKey GetKey(ViewInfo item)
        {
            if (item == null)
                return null;
            return item.ViewCompositionKey;
        }
    }
}
