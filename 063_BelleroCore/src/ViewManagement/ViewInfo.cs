using Domain.Core.Common;

namespace Bellero.Core.ViewManagement
{
    /// <summary>A view that is shown, with its view model and the key it was built from.</summary>
    public class ViewInfo
    {
        public virtual object View { get; set; }

        public virtual object ViewModel { get; set; }

        public virtual ViewCompositionKey ViewCompositionKey { get; set; }

        /// <summary>The store that the view edits, when it edits one.</summary>
        public StoreInfo StoreInfo { get; set; }
    }
}
