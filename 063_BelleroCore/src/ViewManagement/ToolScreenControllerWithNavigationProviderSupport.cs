using Bellero.UI.Shared.Common;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// A screen controller with tool views (registered in the global navigation: menu entries, side tabs) that also
    /// provides the navigation to the objects it shows.
    /// </summary>
    public abstract class ToolScreenControllerWithNavigationProviderSupport : ScreenControllerWithNavigationProviderSupport
    {
        protected ToolScreenControllerWithNavigationProviderSupport(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
        }
    }
}
