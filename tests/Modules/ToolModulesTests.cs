/*
 * Starts the cross reference and download modules on a bare Unity container that holds only the UI
 * service provider, an event manager and a recording view manager, then drives the modules with
 * project events. The cross reference test adds a menu fake and registers its controller as a
 * singleton, so the key it adds is on the instance later resolved from the provider. The download
 * test reads the shipped type register while the module starts, then checks where the download
 * view lands and what its controller holds.
 */
namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using System.Linq;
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
            // As a singleton, every later resolve of the controller from this provider returns the
            // instance the test fills on the next lines.
            provider.RegisterSingleton<CrossReferenceScreenController>();
            var key = new ViewCompositionKey("CrossReferenceView", "CrossReferenceViewModel");
            provider.Resolve<CrossReferenceScreenController>().ProjectLoadViewCompositionKeys.Add(key);

            new CrossReferenceModule(provider).OnInitialized(null);
            // These three events, in this order, give the three expected calls: the created
            // project docks the tool, the menu command docks it user-activated, and closing the
            // project removes it.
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

            using (ShippedTypeRegister.InCurrentDirectory("Download", "DownloadTypeRegister.config"))
            {
                new DownloadModule(provider).OnInitialized(null);
            }

            // Starting the module shows nothing; only the created project puts the download view
            // into its region.
            Assert.Empty(views.Calls);
            events.Publish(new ProjectCreatedEventArgs());

            Assert.Equal(new[] { "region DownloadView/DownloadViewModel" }, views.Calls);
            // The controller is checked after the project event: it holds exactly one region key,
            // for DownloadRegion, and an authentication key for AuthenticationView.
            Assert.Equal("DownloadRegion", controller.RegionLoadViewCompositionKeys.Single().RegionName);
            Assert.Equal("AuthenticationView", controller.AuthenticationViewModelCompositionKey.ViewKey);
        }

        private static (IUIServiceProvider, EventManagerImpl, Views) Start()
        {
            var container = new UnityContainer();
            // Initialize prepares the container so that IUIServiceProvider can be resolved from it
            // on the next line; only the event manager and the view manager are then added.
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            var views = new Views();
            provider.RegisterInstance<IViewManager>(views);
            return (provider, events, views);
        }
    }
}
