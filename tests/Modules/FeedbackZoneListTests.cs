/*
 * Fills a ValidationDataProviderService directly with one error and one warning, then creates
 * FeedbackZoneViewModel and publishes AfterProjectCreatedEventArgs, after which the counts and
 * page items must be in place. The filter step clears two level checks and runs FilterCommand,
 * which leaves only the warning. Menu is registered for both navigation interfaces and does
 * nothing on any call.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Linq;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.FeedbackZone.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ValidationSystem;
    using Xunit;

    /// <summary>
    /// The feedback zone lists the validation findings of the open project as the validation data source holds them: once
    /// the project is ready it counts them by level and lists them, and its level filter keeps the checked levels only.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class FeedbackZoneListTests
    {
        [Fact]
        public void AValidationErrorOfAnObjectShowsInTheListAndTheWarningFilterLeavesItOut()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            provider.RegisterInstance<IJumpToObjectNavigationManager>(new Menu());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            var domain = provider.Resolve<IDomainServiceProvider>();
            var alarmId = Guid.NewGuid();
            // Only the error carries an object type and the id passed as the affected object; the
            // warning has neither.
            var error = new ValidationModel(alarmId, "VariableName", ErrorLevel.Error, "The variable Motor1 does not exist.") { ObjectType = ObjectType.BoolAlarm };
            var warning = new ValidationModel(Guid.NewGuid(), "Name", ErrorLevel.Warning, "The name is long.");
            ((ValidationDataProviderService)domain.GetService<IValidationDataProviderService>()).SetValidationData(project, new[] { alarmId }, new[] { error, warning }, false);
            var feedbackZone = new FeedbackZoneViewModel(provider, domain);

            // The view model exists before this event, and the counts and items are expected only
            // once it has been published.
            events.Publish(new AfterProjectCreatedEventArgs());

            Assert.Equal(new[] { 1, 1 }, new[] { feedbackZone.ErrorCount, feedbackZone.WarningCount });
            Assert.Equal(new object[] { error, warning }, feedbackZone.PageSource.Items);
            // Clearing the error and security-warning checks leaves the warning level checked, so
            // after FilterCommand the warning is the single item.
            feedbackZone.IsErrorSelected = false;
            feedbackZone.IsSecurityWarningSelected = false;
            feedbackZone.FilterCommand.Execute(null);
            Assert.Same(warning, feedbackZone.PageSource.Items.Single());
        }

        private sealed class Menu : IGlobalViewNavigationService, IJumpToObjectNavigationManager
        {
            public void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo)
            {
            }

            public void RemoveAllGlobalViewNavigation(GlobalView defaultView)
            {
            }

            public void ShowGlobalView(GlobalView view)
            {
            }

            public void NavigateToObject(NavigationObjectIdentifier objectIdentifier)
            {
            }
        }
    }
}
