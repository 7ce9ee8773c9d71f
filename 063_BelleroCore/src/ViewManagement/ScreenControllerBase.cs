using System;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// A module's controller of its views: started once by its module, it creates its commands, subscribes to the
    /// application events and keeps the view keys it shares with the other parts.
    /// </summary>
    public abstract class ScreenControllerBase
    {
        protected ScreenControllerBase(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
        {
            UiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            ViewManager = viewManager;
            EventManager = uiServiceProvider.Resolve<IEventManager>();
        }

        protected IUIServiceProvider UiServiceProvider { get; }

        protected IViewManager ViewManager { get; }

        protected IEventManager EventManager { get; }

        /// <summary>Called by the module once its dependencies are resolved.</summary>
        public void Initialize()
        {
            InitializeCommands();
            SubscribeEvents();
            StoreViewCompositionKeysForSharing();
        }

        public abstract void StoreViewCompositionKeysForSharing();

        /// <summary>Disposes the view model and the view of a closed view, the view model first.</summary>
        public static void DisposeViewInfo(ViewInfo viewInfo)
        {
            if (viewInfo == null)
            {
                return;
            }

            (viewInfo.ViewModel as IDisposable)?.Dispose();
            (viewInfo.View as IDisposable)?.Dispose();
            viewInfo.ViewModel = null;
            viewInfo.View = null;
        }

        protected virtual void InitializeCommands()
        {
        }

        protected virtual void SubscribeEvents()
        {
        }
    }
}
