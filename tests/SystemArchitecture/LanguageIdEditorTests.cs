/*
 * Starts a designer with an open project and registers a FontNameList enum definition in the
 * domain enum store that maps 1 to Standard and 2 to Gothic. It then stores two language tables
 * whose FontType values are those numbers. A LanguageIdPropertyEditorItem is built over a settings
 * object that holds the second table's id. Its Tables list fills in asynchronously, so the test
 * waits for it before it checks each name with its resolved font and the shown value.
 */
namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.PropertyInspector;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.LanguageManagement;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// A setting that names a language (by its table's id) is edited by choosing among the project's language tables,
    /// each shown with the font of the FontNameList it is written in; the stored id shows as its table.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LanguageIdEditorTests
    {
        [Fact]
        public async Task TheEditorOffersTheLanguagesWithTheirFontsAndShowsTheStoredOne()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            ((EnumDefinitionStore)provider.GetDomainService<IEnumDefinitionStore>()).AddEnumDefinition(new EnumDefinition("FontNameList", new[]
            {
                new EnumValueDefinition { Value = 1, Name = "Standard" },
                new EnumValueDefinition { Value = 2, Name = "Gothic" },
            }));
            var english = new LanguageTable { UniqueId = Guid.NewGuid(), Name = "English", FontType = 1 };
            var japanese = new LanguageTable { UniqueId = Guid.NewGuid(), Name = "Japanese", FontType = 2 };
            await provider.Resolve<IServiceClientFactory>().GetInstance<ILanguageService>(project).AddRangeAsync(new List<LanguageTable> { english, japanese }, new AddOperationOptions());
            // LanguageId holds the stored table's Id, a long, and not its UniqueId, which matches
            // the Int64 type given in the editor context.
            var settings = new Settings { LanguageId = japanese.Id };

            var editor = new LanguageIdPropertyEditorItem(new PropertyEditorItemContext("LanguageId", "LanguageId", "Int64", new List<PropertyObject> { settings }));
            // Polls at most 100 times, 20 ms apart, which is about two seconds, until the editor
            // has loaded its tables.
            for (var i = 0; i < 100 && editor.Tables == null; i++)
            {
                await Task.Delay(20);
            }

            Assert.Equal(new[] { "English Standard", "Japanese Gothic" }, editor.Tables.Select(t => t.Name + " " + t.Font));
            Assert.Equal("Japanese", Assert.IsType<LanguageIdPropertyEditorItem.LanguageTableItem>(editor.Value).Name);
            Assert.True(editor.IsEditable);
        }

        private sealed class Settings : PropertyObject
        {
            public long LanguageId { get; set; }
        }
    }
}
