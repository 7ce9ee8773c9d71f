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
    }
}
