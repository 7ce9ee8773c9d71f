namespace Bellero.Tests.LanguageTable
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.DataVirtualization;
    using Bellero.Modules.LanguageTable.UndoRedo;
    using Bellero.Modules.LanguageTable.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using Xunit;

    /// <summary>
    /// Texts added to the language table get their text IDs from the language service: a text that comes with the ID of
    /// a text the table holds is refused that ID and gets the next free one, so the table shows each ID once; the undo
    /// and redo of its add bring it back with its own ID.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageTextIdTests
    {
        [Fact]
        public async Task ATextAddedWithTheIdOfAnotherTextGetsTheNextFreeId()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            var service = services.GetInstance<ILanguageService>(project);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var english = new global::Domain.Core.LanguageManagement.LanguageTable { UniqueId = Guid.NewGuid(), Name = "English" };
            await context.AddToUndoStack(new AddCommand<global::Domain.Core.LanguageManagement.LanguageTable>(service, new LanguageTableBackupData<global::Domain.Core.LanguageManagement.LanguageTable>(service, null), new List<global::Domain.Core.LanguageManagement.LanguageTable> { english }));
            var start = new LanguageText();
            start.Texts[english.UniqueId] = "Start";
            await context.AddToUndoStack(new AddCommand<LanguageText>(service, new LanguageTableBackupData<LanguageText>(service, null), new List<LanguageText> { start }));
            var stop = new LanguageText { Id = start.Id };
            stop.Texts[english.UniqueId] = "Stop";

            await context.AddToUndoStack(new AddCommand<LanguageText>(service, new LanguageTableBackupData<LanguageText>(service, null), new List<LanguageText> { stop }));
            await context.Undo();
            await context.Redo();

            var rows = new ItemsSourceProvider<LanguageText, ILanguageService>(project, services, provider.Resolve<IAppEnvService>(), t => new LanguageTextItem(t));
            await rows.RefreshAsync();
            var shown = rows.Items.Cast<LanguageTextItem>().Select(r => $"{r.Id}={r[english.UniqueId.ToString()]}").OrderBy(s => s);
            Assert.Equal(new[] { "1=Start", "2=Stop" }, shown);
        }
    }
}
