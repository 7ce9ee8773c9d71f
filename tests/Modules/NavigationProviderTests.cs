namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core.Events;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.ViewManagement;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// A navigation request, as the screen controllers of the modules answer it (find the matching explorer item,
    /// prepare the container view, show it): the explorer shows first, then the document opens on the
    /// object the request names; an editor opens for good with the focus, an explorer as a preview without it; a key no module supports opens nothing.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class NavigationProviderTests
    {
        [Fact]
        public void ANavigationOpensTheExplorerThenTheDocumentOnTheObjectItNames()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            var dock = new Dock();
            var controller = new ThingScreenController(provider, dock);
            controller.Initialize();
            var explorer = new Explorer(provider);
            explorer.ExplorerItemViewModels.Add(controller.Things);

            var toEditor = new NavigateToViewEventArgs("ThingEditor");
            var thing = new NavigationObjectIdentifier(ObjectType.User);
            toEditor.ObjectsToNavigate.Add(thing);
            events.Publish(toEditor);
            events.Publish(new NavigateToViewEventArgs("ThingExplorer"));
            events.Publish(new NavigateToViewEventArgs("OtherEditor"));

            Assert.Equal(new[]
            {
                "tool Explorer/ExplorerViewModel True",
                "document ThingView/ThingViewModel preview=False activate=True",
                "tool Explorer/ExplorerViewModel True",
                "document ThingView/ThingViewModel preview=True activate=False"
            }, dock.Calls);
            Assert.Same(thing, dock.Navigated[0]);
            Assert.Same(controller.Things.Children[0], Assert.Single(explorer.SelectedItems));
            Assert.Same(controller.Things, explorer.SelectedExplorerItemViewModel);
        }

        [Fact]
        public void AChangedItemIsSelectedAndOpensItsViewOnceUnlessForced()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            var navigations = new List<string>();
            events.Subscribe<NavigateToViewEventArgs>(arg => navigations.Add(arg.ViewKey));
            var things = new ThingExplorer(provider);
            var explorer = new Explorer(provider);
            explorer.ExplorerItemViewModels.Add(things);

            explorer.NavigateToExplorerItemOnObjectModified(things.Children[0]);
            explorer.NavigateToExplorerItemOnObjectModified(things.Children[0]);
            explorer.NavigateToExplorerItemOnObjectModified(things.Children[0], true);

            Assert.Equal(new[] { "ThingExplorer", "ThingExplorer" }, navigations);
            Assert.Same(things.Children[0], Assert.Single(explorer.SelectedItems));
        }

        private sealed class ThingScreenController : ScreenControllerWithNavigationProviderSupport
        {

            public ThingScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
                : base(uiServiceProvider, viewManager)
            {
                Things = new ThingExplorer(uiServiceProvider);
            }

            public ThingExplorer Things { get; }

            public override void StoreViewCompositionKeysForSharing() =>
                OnDemandLoadViewCompositionKeys.Add(new ViewCompositionKey("ThingView", "ThingViewModel"));

            protected override string GetViewKeyFromObjectType(ObjectType type, string subType) => type == ObjectType.User ? "ThingEditor" : null;

            protected override bool IsViewKeySupported(string viewKey) => viewKey == "ThingEditor" || viewKey == "ThingExplorer";

            protected override ViewCompositionKey GetExplorerViewKey() => new ViewCompositionKey("Explorer", "ExplorerViewModel");

            protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
            {
                var items = await Things.GetMatchingExplorerItems(arg).ConfigureAwait(true);
                var view = PrepareViewInfo(OnDemandLoadViewCompositionKeys[0]);
                ShowViews(items, view, arg.ViewKey == "ThingEditor", arg);
            }
        }

        private sealed class ThingExplorer : ExplorerItemViewModelBase
        {
            private readonly List<ExplorerItemBase> _children = new List<ExplorerItemBase>();

            public ThingExplorer(IUIServiceProvider uiServiceProvider)
                : base(uiServiceProvider)
            {
                _children.Add(new Thing(this));
            }

            public override string DisplayName => "Things";

            public override string IconName => "Thing";

            public override IList<ExplorerItemBase> Children => _children;

            public override StoreInfo StoreInfo => null;

            public override Task LoadData() => Task.CompletedTask;

            protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem) => new NavigateToViewEventArgs("ThingExplorer");

            protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg) =>
                Task.FromResult<IList<ExplorerItemBase>>(new List<ExplorerItemBase> { _children[0] });

            public override bool CanDelete() => false;

            public override Task Delete(Core.UndoRedo.UndoableAction undoableAction, System.Threading.CancellationToken cancellationToken = default) => Task.CompletedTask;

            public override bool CanCopy() => false;

            public override Task<Core.CutCopyPaste.BackupData> Copy(Core.UndoRedo.UndoableAction undoableAction, System.Threading.CancellationToken cancellationToken = default) =>
                Task.FromResult<Core.CutCopyPaste.BackupData>(null);

            public override bool CanPaste(Core.CutCopyPaste.ClipboardInfo clipboardInfo) => false;

            public override bool BeforePaste(Core.CutCopyPaste.ClipboardInfo clipboardInfo) => false;

            public override Task Paste(Core.CutCopyPaste.ClipboardInfo clipboardInfo, System.Threading.CancellationToken cancellationToken = default) => Task.CompletedTask;
        }

        private sealed class Explorer : ExplorerItemViewModelManagerBase
        {
            public Explorer(IUIServiceProvider uiServiceProvider)
                : base(uiServiceProvider)
            {
            }

            public override ViewCompositionKey ExplorerViewCompositionKey => null;

            public override StoreInfo StoreInfo => null;
        }

        private sealed class Thing : ExplorerItemBase
        {
            public Thing(ExplorerItemViewModelBase root)
                : base(root, root)
            {
            }

            public override string DisplayName => "Thing";

            public override string IconName => "Thing";
        }

        /// <summary>Records what the controller asks of the dock; every key already has its view (WPF views are not built here).</summary>
        private sealed class Dock : IViewManager
        {
            public List<string> Calls { get; } = new List<string>();

            public List<NavigationObjectIdentifier> Navigated { get; } = new List<NavigationObjectIdentifier>();

            public IList<ViewInfo> Documents { get; } = new List<ViewInfo>();

            public void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false) =>
                Calls.Add($"tool {toolViewInfo.ViewCompositionKey} {userActivated}");

            public void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null)
            {
                Calls.Add($"document {documentViewInfo.ViewCompositionKey} preview={inPreviewMode} activate={activate}");
                Navigated.Add(navigationParameter);
            }

            public void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null) =>
                Calls.Add($"region {regionViewInfo.ViewCompositionKey}");

            public ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey) => new ViewInfo { ViewCompositionKey = viewCompositionKey };

            public void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true)
            {
            }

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
