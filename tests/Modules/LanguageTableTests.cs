/*
 * Adds two LanguageTable rows and then a LanguageText through AddCommand on the application
 * context's undo stack, giving each command a LanguageTableBackupData for the same service. An
 * ItemsSourceProvider then pages the texts as LanguageTextItem rows, filtered on the German
 * column. Finally Undo removes the text, and Redo restores it with its original UniqueId and
 * translations.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.DataVirtualization;
    using Bellero.Modules.LanguageTable.UndoRedo;
    using Bellero.Modules.LanguageTable.ViewModels;
    using Bellero.Shared.Extensions;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using Xunit;

    /// <summary>
    /// Two languages and a text with its translation in the second are added as undoable steps; the table's rows, filtered
    /// in the second language's column as the table's search does, show the translation; the text's add is undone and
    /// redone from its backup with the translation.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageTableTests
    {
        [Fact]
        public async Task ATranslationInASecondLanguageIsShownInItsColumnAndComesBackWithARedo()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            var service = services.GetInstance<ILanguageService>(project);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var english = new LanguageTable { UniqueId = Guid.NewGuid(), Name = "English" };
            var german = new LanguageTable { UniqueId = Guid.NewGuid(), Name = "German" };
            // Both languages go in one command, so they form a single undo step. The UniqueIds set
            // above are the keys the text's translations use below.
            await context.AddToUndoStack(new AddCommand<LanguageTable>(service, new LanguageTableBackupData<LanguageTable>(service, null), new List<LanguageTable> { english, german }));
            var text = new LanguageText { Name = "TXT_START" };
            // Texts is keyed by language UniqueId, so each entry fills that language's column.
            text.Texts[english.UniqueId] = "Start";
            text.Texts[german.UniqueId] = "Anfang";

            await context.AddToUndoStack(new AddCommand<LanguageText>(service, new LanguageTableBackupData<LanguageText>(service, null), new List<LanguageText> { text }));

            var rows = new ItemsSourceProvider<LanguageText, ILanguageService>(project, services, provider.Resolve<IAppEnvService>(), t => new LanguageTextItem(t));
            // The column name is the German language's UniqueId in upper case inside brackets.
            // "anf" is passed through ToWildCharFilterString, and the row with "Anfang" is still
            // expected to match.
            rows.AddAdditionalFilter(new PageFilterItem($"[{german.UniqueId.ToString().ToUpperInvariant()}]", new List<string> { "anf".ToWildCharFilterString() }));
            await rows.RefreshAsync();
            var row = Assert.IsType<LanguageTextItem>(Assert.Single(rows.Items));
            // The row indexer takes the language id in the default Guid text form, which is lower
            // case, unlike the upper-case id in the filter's column name.
            Assert.Equal("Anfang", row[german.UniqueId.ToString()]);

            await context.Undo();
            // Only the last command is undone, so the count of texts drops to zero.
            Assert.Equal(0, await service.GetAllCountAsync<LanguageText>());
            await context.Redo();

            // Redo rebuilds the text from its backup, so the same UniqueId and the German
            // translation come back.
            var restored = Assert.Single(await service.GetByFilterAsync<LanguageText>().ToListAsync());
            Assert.Equal(text.UniqueId, restored.UniqueId);
            Assert.Equal("Anfang", restored.Texts[german.UniqueId]);
        }
    }
}
