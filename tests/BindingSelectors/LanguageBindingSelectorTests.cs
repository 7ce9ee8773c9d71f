/*
 * Drives LanguageBindingSelectorViewModel against a started designer with an open project and two
 * language tables stored through ILanguageService. The first test switches to the second table and
 * edits the text of ID 1. It then checks both stored translations and the binding that OK hands
 * back. The second test checks that switching tables shows that table's own stored text. NoDialogs
 * answers every IApplicationService member with null.
 */
namespace Bellero.Tests.BindingSelectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Modules.LanguageTable.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using Xunit;
    using Language = global::Domain.Core.LanguageManagement.LanguageTable;

    /// <summary>
    /// The language binding selector as the binding selector dialog opens it (the options handed over before it shows):
    /// the text of an ID changed in the second language changes only that translation, and OK hands back the language
    /// binding "ID:text".
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageBindingSelectorTests
    {
        [Fact]
        public async Task ATextChangedInTheSecondLanguageKeepsTheFirstAndIsHandedBackAsTheBinding()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            // Registered on the provider before the project is opened and the selector is built
            // from it.
            provider.RegisterInstance<IApplicationService>(new NoDialogs());
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILanguageService>(project);
            var english = new Language { UniqueId = Guid.NewGuid(), Name = "English" };
            var german = new Language { UniqueId = Guid.NewGuid(), Name = "German" };
            // The tables are stored first, because a text's translations are keyed by each table's
            // UniqueId.
            await service.AddRangeAsync(new List<Language> { english, german }, new AddOperationOptions());
            var start = new LanguageText { Id = 1 };
            // Only the English translation is set, so German starts with no text for ID 1.
            start.Texts[english.UniqueId] = "Start";
            await service.AddRangeAsync(new List<LanguageText> { start }, new AddOperationOptions());

            var selector = new LanguageBindingSelectorViewModel(provider, provider.Resolve<IServiceClientFactory>());
            // Right after initializing, the selector shows the English text "Start".
            await selector.InitializeAsync(new BindingSelectorDialogOptions(BindingType.Language, project));
            Assert.Equal("Start", selector.LanguageText);
            selector.SelectedTable = selector.LanguageTables.Single(t => t.Name == "German");
            selector.LanguageText = "Anfang";
            // After this the store still holds a single LanguageText for ID 1, now carrying both
            // translations rather than a new record.
            selector.AddOrUpdateCommand.Execute(null);

            var text = Assert.Single(await service.GetByFilterAsync<LanguageText>().ToListAsync());
            Assert.Equal(new[] { "Start", "Anfang" }, new[] { text.Texts[english.UniqueId], text.Texts[german.UniqueId] });
            // The expected result "1:Anfang" joins the text's Id 1 with the text of the selected
            // German table.
            selector.BindingText = selector.CreateBindingText(new LanguageTextItem(text, true));
            selector.OkCommand.Execute(null);
            // The result is read from DialogContext as a BindingDialogResult after OK.
            var binding = ((BindingDialogResult)selector.DialogContext).BindingValue;
            Assert.Equal((BindingType.Language, "1:Anfang"), (binding.BindingType, binding.BindingText));
        }

        [Fact]
        public async Task AnotherTableShowsItsOwnTextOfTheId()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            provider.RegisterInstance<IApplicationService>(new NoDialogs());
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILanguageService>(project);
            var english = new Language { UniqueId = Guid.NewGuid(), Name = "English" };
            var german = new Language { UniqueId = Guid.NewGuid(), Name = "German" };
            await service.AddRangeAsync(new List<Language> { english, german }, new AddOperationOptions());
            var start = new LanguageText { Id = 1 };
            start.Texts[english.UniqueId] = "Start";
            // Here German already has its own translation, so no edit is needed for it to show.
            start.Texts[german.UniqueId] = "Anfang";
            await service.AddRangeAsync(new List<LanguageText> { start }, new AddOperationOptions());

            var selector = new LanguageBindingSelectorViewModel(provider, provider.Resolve<IServiceClientFactory>());
            await selector.InitializeAsync(new BindingSelectorDialogOptions(BindingType.Language, project));
            Assert.Equal("Start", selector.LanguageText);
            selector.SelectedTable = selector.LanguageTables.Single(t => t.Name == "German");

            // Selecting the German table alone swaps the shown text from "Start" to "Anfang".
            Assert.Equal("Anfang", selector.LanguageText);
        }

        /// <summary>The application's services without its WPF dialogs, which do not load here (none is shown on this path).</summary>
        private sealed class NoDialogs : IApplicationService
        {
            /// <summary>
            /// Every member returns null; none of them is reached on the paths these tests take.
            /// </summary>
            public IApplicationInfo ApplicationInfo => null;

            public IAboutBoxService AboutBoxService => null;

            public IStatusNotificationService StatusNotificationService => null;

            public Bellero.Core.CutCopyPaste.IClipboardService ClipboardService => null;

            public IDialogService DialogService => null;

            public IMessageDialogService MessageDialogService => null;

            public IProgressService ProgressService => null;

            public IAppSettings AppSettings => null;
        }
    }
}
