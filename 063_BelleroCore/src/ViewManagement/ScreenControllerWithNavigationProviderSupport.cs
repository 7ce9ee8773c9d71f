using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// A screen controller that also provides the navigation to the objects it shows: for a navigation request it
    /// selects the matching explorer items, prepares the document that shows them (the one already open, else a new
    /// one) and opens it on the object that the request names.
    /// </summary>
    public abstract class ScreenControllerWithNavigationProviderSupport : ToolScreenControllerBase
    {
        protected ScreenControllerWithNavigationProviderSupport(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
        }

        /// <summary>Shows a tool or region view, not activated by the user.</summary>
        protected void ShowView(ViewCompositionKey viewCompositionKey) => ShowView(viewCompositionKey, false);

        /// <summary>
        /// The view of a key as the dock holds it, or built from the container when it is not open; <see langword="null"/>
        /// for no key.
        /// </summary>
        protected ViewInfo PrepareViewInfo(ViewCompositionKey viewCompositionKey)
        {
            if (viewCompositionKey == null)
            {
                return null;
            }

            return ViewManager.GetViewInfo(viewCompositionKey) ?? CreateViewInfo(viewCompositionKey, UiServiceProvider);
        }

        /// <summary>
        /// Selects the matching items in the explorer, then opens the document of a navigation (when there is one) on
        /// the last object the request names. A navigation to an editor opens the document for good and gives it the
        /// focus (it becomes the current editor); a navigation to an explorer opens it as a preview and leaves the focus
        /// where it is.
        /// </summary>
        /// <param name="explorerItems">The explorer items that match the request (the module checked there is one).</param>
        protected void ShowViews(IList<ExplorerItemBase> explorerItems, ViewInfo documentViewInfo, bool isEditor, NavigateToViewEventArgs arg)
        {
            if (explorerItems == null || explorerItems.Count == 0)
            {
                return;
            }

            explorerItems.Last().Root?.Parent?.SelectItems(explorerItems);
            if (documentViewInfo == null)
            {
                return;
            }

            ViewManager.AddDocumentToDock(documentViewInfo, !isEditor, isEditor, arg?.ObjectsToNavigate.LastOrDefault());
        }
    }
}
