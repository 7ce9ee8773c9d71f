namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.FeedbackZone;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// The feedback zone module starts its screen controller; when a project is created the controller shows its project
    /// view and puts the feedback zone in the views menu, whose entry shows the view again as asked by the user; when
    /// the project is closed the view goes.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class FeedbackZoneModuleTests
    {
        [Fact]
        public void ProjectCreatedShowsTheFeedbackZoneAndRegistersItsMenuEntryProjectClosedRemovesIt()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            var views = new Views();
            provider.RegisterInstance<IViewManager>(views);
            var menu = new Menu();
            provider.RegisterInstance<IGlobalViewNavigationService>(menu);
            provider.RegisterSingleton<FeedbackZoneScreenController>();
            var key = new ViewCompositionKey("FeedbackZoneView", "FeedbackZoneViewModel");
            provider.Resolve<FeedbackZoneScreenController>().ProjectLoadViewCompositionKeys.Add(key);

            new FeedbackZoneModule(provider).OnInitialized(null);
            events.Publish(new ProjectCreatedEventArgs());

            Assert.Equal(new[] { "tool FeedbackZoneView/FeedbackZoneViewModel False" }, views.Calls);
            var entry = menu.Entries[GlobalView.FeedbackZone];
            Assert.Equal("TAB_FEEDBACKZONE_ERROR_LABEL", entry.TitleKey);
            entry.NavigateToGlobalViewCommand.Execute(null);
            events.Publish(new ProjectClosedEventArgs());

            Assert.Equal(new[]
            {
                "tool FeedbackZoneView/FeedbackZoneViewModel False",
                "tool FeedbackZoneView/FeedbackZoneViewModel True",
                "remove FeedbackZoneView/FeedbackZoneViewModel False"
            }, views.Calls);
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

        /// <summary>Records what the controller asks of the dock; every key already has its view.</summary>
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
