namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.CrossReference;
    using Bellero.Modules.Download;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// The cross reference and download modules, as the module catalog starts them: with a project, the cross
    /// references open as a tool and get their entry in the views menu, and the download view goes to its region.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ToolModulesTests
    {
        [Fact]
        public void CrossReferencesOpenWithAProjectFromTheirMenuEntryAndCloseWithIt()
        {
            var (provider, events, views) = Start();
            var menu = new Menu();
            provider.RegisterInstance<IGlobalViewNavigationService>(menu);
            provider.RegisterSingleton<CrossReferenceScreenController>();
            var key = new ViewCompositionKey("CrossReferenceView", "CrossReferenceViewModel");
            provider.Resolve<CrossReferenceScreenController>().ProjectLoadViewCompositionKeys.Add(key);

            new CrossReferenceModule(provider).OnInitialized(null);
            events.Publish(new ProjectCreatedEventArgs());
            var entry = menu.Entries[GlobalView.CrossReference];
            entry.NavigateToGlobalViewCommand.Execute(null);
            events.Publish(new ProjectClosedEventArgs());

            Assert.Equal("TAB_CROSSREFERENCE_TITLE", entry.TitleKey);
            Assert.Equal(new[]
            {
                "tool CrossReferenceView/CrossReferenceViewModel False",
                "tool CrossReferenceView/CrossReferenceViewModel True",
                "remove CrossReferenceView/CrossReferenceViewModel False"
            }, views.Calls);
        }

        [Fact]
        public void TheDownloadViewGoesToItsRegionWhenAProjectIsCreated()
        {
            var (provider, events, views) = Start();
            provider.RegisterSingleton<DownloadScreenController>();
            var controller = provider.Resolve<DownloadScreenController>();
            controller.RegionLoadViewCompositionKeys.Add(new RegionViewCompositionKey("DownloadView", "DownloadViewModel", "StatusBarRegion"));
            controller.OnDemandLoadViewCompositionKeys.Add(new ViewCompositionKey("AuthenticationView", "AuthenticationViewModel"));

            new DownloadModule(provider).OnInitialized(null);
            Assert.Empty(views.Calls);
            events.Publish(new ProjectCreatedEventArgs());

            Assert.Equal(new[] { "region DownloadView/DownloadViewModel" }, views.Calls);
            Assert.Equal("AuthenticationView", controller.AuthenticationViewModelCompositionKey.ViewKey);
        }

        private static (IUIServiceProvider, EventManagerImpl, Views) Start()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            var views = new Views();
            provider.RegisterInstance<IViewManager>(views);
            return (provider, events, views);
        }

        private sealed class Menu : IGlobalViewNavigationService
        {
            public Dictionary<GlobalView, GlobalViewNavigationInfo> Entries { get; } = new Dictionary<GlobalView, GlobalViewNavigationInfo>();

            public void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo) =>
                Entries[globalView] = globalViewNavigationInfo;

            public void RemoveAllGlobalViewNavigation(GlobalView defaultView) => Entries.Clear();

            public void ShowGlobalView(GlobalView view)
            {
            }
        }

        /// <summary>Records what the controllers ask of the dock; every key already has its view.</summary>
        private sealed class Views : IViewManager
        {
            public List<string> Calls { get; } = new List<string>();

            public IList<ViewInfo> Documents { get; } = new List<ViewInfo>();

            public void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false) =>
                Calls.Add($"tool {toolViewInfo.ViewCompositionKey} {userActivated}");

            public void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null) =>
                Calls.Add($"document {documentViewInfo.ViewCompositionKey}");

            public void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null) =>
                Calls.Add($"region {regionViewInfo.ViewCompositionKey}");

            public ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey) => new ViewInfo { ViewCompositionKey = viewCompositionKey };

            public void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true) =>
                Calls.Add($"remove {viewCompositionKey} {isClosed}");

            public void RemoveTool(ViewCompositionKey viewCompositionKey)
            {
            }

            public void RemoveViewInRegion(RegionViewCompositionKey regionViewCompositionKey)
            {
            }

            public void RemoveViewInRegion(string regionName)
            {
            }

            public void RefreshApplicableTools()
            {
            }

            public void ClearViews()
            {
            }
        }
    }
}
