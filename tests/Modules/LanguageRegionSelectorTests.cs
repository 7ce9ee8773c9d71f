/*
 * Fills the language service with two tables, creates the selector and publishes
 * ProjectCreatedEventArgs. It then polls with SpinWait, because the selector's loading and
 * announcing are not awaited here. Each SelectedLanguageChangedArgs is added to a list under a
 * lock, and Count reads the list under the same lock, so the test thread and the publishing side
 * never touch it at the same moment.
 */
namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Modules.LanguageTable.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using Xunit;

    /// <summary>
    /// The language selector of the toolbar loads the project's languages when the project is created and shows the
    /// default one (the first while none is stored); the language the user picks becomes the project's default and is
    /// announced by its id.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageRegionSelectorTests
    {
        [Fact]
        public async Task TheLanguageTheUserPicksBecomesTheDefaultAndIsAnnounced()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var announced = new List<SelectedLanguageChangedArgs>();
            events.Subscribe<SelectedLanguageChangedArgs>(e => { lock (announced) { announced.Add(e); } });
            var provider = DomainServicesTests.StartDesigner(events);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILanguageService>(DomainServicesTests.OpenProject(provider));
            await service.AddRangeAsync(new List<LanguageTable> { new LanguageTable { Id = 1, Name = "English" }, new LanguageTable { Id = 2, Name = "German" } }, new AddOperationOptions());
            var selector = new LanguageRegionSelectorViewModel(provider);

            events.Publish(new ProjectCreatedEventArgs());
            // Waits up to five seconds for the selector to be enabled with exactly one
            // announcement, the one made on load. That first announcement is not flagged as coming
            // from a table selection.
            Assert.True(SpinWait.SpinUntil(() => selector.IsEnabled && Count(announced) == 1, 5000));
            Assert.Equal(1, selector.SelectedTable.Id);

            // Picking index 1, German, stores table id 2 as the default and causes the second
            // announcement, which is flagged as coming from the selection.
            selector.SelectedTable = selector.LanguageTables[1];

            Assert.True(SpinWait.SpinUntil(() => Count(announced) == 2, 5000));
            Assert.Equal(2, await service.GetDefaultTableIdAsync());
            Assert.Equal(2, announced[1].LanguageTableId);
            Assert.True(announced[1].IsInvokedByLanguageTableSelection);
            Assert.False(announced[0].IsInvokedByLanguageTableSelection);
        }

        private static int Count(List<SelectedLanguageChangedArgs> announced)
        {
            lock (announced)
            {
                return announced.Count;
            }
        }
    }
}
