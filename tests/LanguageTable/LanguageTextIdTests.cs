namespace Bellero.Tests.LanguageTable
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.DataVirtualization;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.ViewManagement;
    using Bellero.Main.Objects;
    using Bellero.Modules.LanguageTable;
    using Bellero.Modules.LanguageTable.UndoRedo;
    using Bellero.Modules.LanguageTable.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using global::Domain.Core.PropertySystem;
    using Xunit;
    using Language = global::Domain.Core.LanguageManagement.LanguageTable;

    /// <summary>
    /// The language table module as the designer's start creates it, from the type register that ships with 058 (its
    /// editor needs WPF, which does not load here: the steps are the ones it makes): a translation in a text's cell of the
    /// second language is stored as an undoable step and shown in the editor's rows; a text that comes with the ID of a
    /// text the table holds is refused that ID and gets the next free one.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageTextIdTests
    {
        [Fact]
        public async Task ATranslationInTheSecondLanguageIsShownAndATextWithAHeldIdGetsTheNextFreeOne()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance<IBindingSelectorDialogManager>(new BindingSelectorDialogManager(null, provider));
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            using (ShippedTypeRegister.InCurrentDirectory("LanguageTable", "LanguageTableTypeRegister.config"))
            {
                new LanguageTableModule(provider).OnInitialized(null);
            }

            Assert.Equal("LanguageTableView", LanguageTableScreenController.Instance.LanguageTableViewKey.ViewKey);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILanguageService>(project);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var english = new Language { UniqueId = Guid.NewGuid(), Name = "English" };
            var german = new Language { UniqueId = Guid.NewGuid(), Name = "German" };
            await context.AddToUndoStack(new AddCommand<Language>(service, new LanguageTableBackupData<Language>(service, null), new List<Language> { english, german }));
            var start = new LanguageText();
            start.Texts[english.UniqueId] = "Start";
            await context.AddToUndoStack(new AddCommand<LanguageText>(service, new LanguageTableBackupData<LanguageText>(service, null), new List<LanguageText> { start }));
            var stop = new LanguageText { Id = start.Id };
            stop.Texts[english.UniqueId] = "Stop";
            await context.AddToUndoStack(new AddCommand<LanguageText>(service, new LanguageTableBackupData<LanguageText>(service, null), new List<LanguageText> { stop }));

            // The cell edit as the editor's SetValue makes it: the cell's column is the language's id.
            var column = german.UniqueId.ToString();
            await context.AddToUndoStack(new UpdateCommand<LanguageText>(ObjectType.LanguageText, service, start.UniqueId,
                new PropertyValueChangedEventArgs(column, string.Empty, "Anfang"), new PatchFactory(), "AddText", start.Id.ToString()));
            var rows = new ItemsSourceProvider<LanguageText, ILanguageService>(project, provider.Resolve<IServiceClientFactory>(), provider.Resolve<IAppEnvService>(), LanguageTableViewModel.CreateLanguageText) { UseOr = true };
            await rows.RefreshAsync();

            Assert.Equal("Anfang", (await service.GetByIdAsync<LanguageText>(start.UniqueId)).Texts[german.UniqueId]);
            var shown = rows.Items.Cast<LanguageTextItem>().Select(r => $"{r.Id}={r[english.UniqueId.ToString()]}/{r[german.UniqueId.ToString()]}");
            Assert.Equal(new[] { "1=Start/Anfang", "2=Stop/" }, shown.OrderBy(s => s));
        }
    }
}
