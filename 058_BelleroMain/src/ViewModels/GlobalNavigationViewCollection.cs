/*
 * Keys a collection of navigation entries by each entry's global view.
 */
using Bellero.Core.ViewManagement;
using Domain.Core.Common;

namespace Bellero.Main.ViewModels
{
    public class GlobalNavigationViewCollection
        : ObservableKeyedCollectionBase<GlobalView, GlobalViewNavigationInfo>
    {
        /// <summary>
        /// A null entry, or one without a view, is keyed as GlobalView.Empty.
        /// </summary>
        protected override GlobalView GetKey(GlobalViewNavigationInfo item)
            => item?.GlobalView ?? GlobalView.Empty;
    }
}
