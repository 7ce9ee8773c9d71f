using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// A screen controller whose views dock as tools or sit in regions: it keeps its module's view keys by when they
    /// load (with the application, with a project, in a region, on demand, per object), shows and removes those views
    /// through the view manager, and answers the navigation requests for the view keys it supports.
    /// </summary>
    public abstract class ToolScreenControllerBase : ScreenControllerBase
    {
        protected ToolScreenControllerBase(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
            EventManager?.Subscribe<NavigateToViewEventArgs>(OnNavigateToView);
        }

        /// <summary>The views shown when the application starts.</summary>
        public IList<ViewCompositionKey> ApplicationLoadViewCompositionKeys { get; } = new List<ViewCompositionKey>();

        /// <summary>The views shown when a project is created or opened.</summary>
        public IList<ViewCompositionKey> ProjectLoadViewCompositionKeys { get; } = new List<ViewCompositionKey>();

        /// <summary>The views placed in the shell's regions.</summary>
        public IList<RegionViewCompositionKey> RegionLoadViewCompositionKeys { get; } = new List<RegionViewCompositionKey>();

        /// <summary>The views shown only when asked for.</summary>
        public IList<ViewCompositionKey> OnDemandLoadViewCompositionKeys { get; } = new List<ViewCompositionKey>();

        /// <summary>The views created per object.</summary>
        public IList<DynamicViewCompositionKey> DynamicLoadViewCompositionKeys { get; } = new List<DynamicViewCompositionKey>();

        /// <summary>Adds the view keys that the module's type register lists, each to the list it names.</summary>
        internal void AddViewCompositionKeys(IEnumerable<(string List, string ViewKey, string ViewModelKey, string RegionName)> viewCompositionKeys)
        {
            foreach (var (list, viewKey, viewModelKey, regionName) in viewCompositionKeys)
            {
                switch (list)
                {
                    case "ApplicationLoad":
                        ApplicationLoadViewCompositionKeys.Add(new ViewCompositionKey(viewKey, viewModelKey));
                        break;
                    case "ProjectLoad":
                        ProjectLoadViewCompositionKeys.Add(new ViewCompositionKey(viewKey, viewModelKey));
                        break;
                    case "RegionLoad":
                        RegionLoadViewCompositionKeys.Add(new RegionViewCompositionKey(viewKey, viewModelKey, regionName));
                        break;
                    case "OnDemandLoad":
                        OnDemandLoadViewCompositionKeys.Add(new ViewCompositionKey(viewKey, viewModelKey));
                        break;
                    case "DynamicLoad":
                        DynamicLoadViewCompositionKeys.Add(new DynamicViewCompositionKey(viewKey, viewModelKey));
                        break;
                    default:
                        throw new InvalidOperationException($"The view key {viewKey}/{viewModelKey} names no list of view keys: '{list}'.");
                }
            }
        }

        /// <summary>Shows the views that load with the application.</summary>
        public virtual void ShowApplicationViews()
        {
            foreach (var viewCompositionKey in ApplicationLoadViewCompositionKeys)
            {
                ShowView(viewCompositionKey, false);
            }
        }

        /// <summary>Shows the views that load with a project.</summary>
        protected void ShowProjectViews()
        {
            foreach (var viewCompositionKey in ProjectLoadViewCompositionKeys)
            {
                ShowView(viewCompositionKey, false);
            }
        }

        /// <summary>
        /// Shows the view of a key: a region key goes to its region, any other docks as a tool. A view already shown is
        /// shown again, not created anew. Gives the view shown.
        /// </summary>
        protected ViewInfo ShowView(ViewCompositionKey viewCompositionKey, bool userActivated)
        {
            var viewInfo = ViewManager.GetViewInfo(viewCompositionKey) ?? CreateViewInfo(viewCompositionKey, UiServiceProvider);
            if (viewCompositionKey is RegionViewCompositionKey)
            {
                ViewManager.AddViewToRegion(viewInfo);
            }
            else
            {
                ViewManager.AddToolToDock(viewInfo, userActivated);
            }

            return viewInfo;
        }

        protected void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed)
        {
            ViewManager.RemoveDocument(viewCompositionKey, isClosed);
        }

        protected virtual void RegisterGlobalNavigationViews()
        {
        }

        /// <summary>The view key that shows objects of a type (and sub-type), or <see langword="null"/>.</summary>
        protected abstract string GetViewKeyFromObjectType(ObjectType type, string subType);

        protected abstract bool IsViewKeySupported(string viewKey);

        /// <summary>The view key that shows the object of a navigation, by its type (and sub-type).</summary>
        protected virtual string GetViewKey(NavigationObjectIdentifier identifier) =>
            GetViewKeyFromObjectType(identifier.ObjectType, identifier.SubType);

        /// <summary>The explorer shown before a supported view is navigated to, or <see langword="null"/>.</summary>
        protected abstract ViewCompositionKey GetExplorerViewKey();

        protected abstract Task NavigateToViewAsync(NavigateToViewEventArgs arg);

        private async void OnNavigateToView(NavigateToViewEventArgs arg)
        {
            if (arg == null || !IsViewKeySupported(arg.ViewKey))
            {
                return;
            }

            var explorerViewKey = GetExplorerViewKey();
            if (explorerViewKey != null)
            {
                ShowView(explorerViewKey, true);
            }

            await NavigateToViewAsync(arg).ConfigureAwait(true);
        }
    }
}
