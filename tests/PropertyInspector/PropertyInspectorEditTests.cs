/*
 * Each test gets its own designer, with the property-editor builder registered, an application
 * context, and recorders for selection and modification events. The constructor adds the project's
 * property definitions and makes the project explorer the current editor, with the
 * project-settings branch selected. InspectSelectionAsync goes from the selection context through
 * the current editor to the builder and flattens the result. The tests then edit a built editor
 * and watch the settings object, the undo stack, the published events and, for a refused edit, a
 * recording property-change listener.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.Project.ViewModels;
using Bellero.Tests.DomainLayer;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using Bellero.Core.UndoRedo;
using Xunit;

namespace Bellero.Tests.PropertyInspector
{
    /// <summary>
    /// The property inspector's jobs as its view model runs them (the view model itself needs WPF's
    /// CollectionViewSource, which Mono lacks): the project explorer's selection reaches the application's selection
    /// context, the inspector reads the current objects and the editor's own editors from the current editor
    /// (UpdateSelectionAsync), builds the editors with the property-editor builder and makes one tab per first-level
    /// category (PrepareTabInfo); an edit goes through the application context's ApplyPatchAsync as one undoable step.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class PropertyInspectorEditTests
    {
        private readonly IUIServiceProvider _provider;
        private readonly ApplicationContext _context;
        private readonly ProjectSettings _settings;
        private readonly List<SelectionContextChangedEventArgs> _selectionChanges = new List<SelectionContextChangedEventArgs>();
        private readonly List<ObjectModifiedEventArgs> _modifications = new List<ObjectModifiedEventArgs>();

        public PropertyInspectorEditTests()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            // The recorders are subscribed before the designer starts, so every event raised
            // afterwards during selection and editing is captured.
            events.Subscribe<SelectionContextChangedEventArgs>(_selectionChanges.Add);
            events.Subscribe<ObjectModifiedEventArgs>(_modifications.Add);
            _provider = DomainServicesTests.StartDesigner(events);
            _provider.Register<IPropertyEditorBuilder, PropertyEditorBuilder>();
            _context = new ApplicationContext(events);
            var services = _provider.Resolve<IServiceClientFactory>();
            // The settings instance the selection is expected to resolve to; the first test checks
            // it is the same object, not an equal copy.
            _settings = services.GetInstance<IProjectService>().GetProjectSettings();

            // The definitions of the settings' properties: the password on the Basic tab, the script settings on the
            // Advanced tab.
            var store = (PropertyDefinitionStore)_provider.Resolve<IDomainServiceProvider>().GetService<IPropertyDefinitionStore>();
            // PasswordHint lands on the Basic tab and Scripts on Advanced; the two children get no
            // category of their own, which is why the tab check filters out None.
            store.AddPropertyDefinition(ObjectType.Project, null, new PropertyDefinition { PropertyName = "PasswordHint", FirstLevelCategory = FirstLevelCategory.Basic });
            var scripts = new PropertyDefinition { PropertyName = "Scripts", FirstLevelCategory = FirstLevelCategory.Advanced };
            scripts.AddChild(new PropertyDefinition { PropertyName = "ScriptMode" });
            scripts.AddChild(new PropertyDefinition { PropertyName = "FontSize" });
            store.AddPropertyDefinition(ObjectType.Project, null, scripts);

            // The user selects the project in the project explorer, which is the current editor.
            var explorer = new ProjectExplorerViewModel();
            // The project-settings branch is both the selected explorer item and the item wrapped
            // into SelectedItems.
            var branch = new ProjectSettingExplorerItemViewModel(_provider, services);
            explorer.SelectedExplorerItemViewModel = branch;
            explorer.SelectedItems.Add(new ProjectExplorerItem(branch, branch));
            // The explorer becomes the current editor first; the activation notification then
            // publishes its selection, and the tests expect a recorded selection change and the
            // settings in the selection context.
            _context.SetCurrentEditor(explorer);
            explorer.OnUserActivatedNotification();
        }

        /// <summary>The editors of the selection, as UpdateSelectionAsync builds them.</summary>
        private async Task<FlatPropertyEditorItemCollection> InspectSelectionAsync()
        {
            var editor = AppContextProvider.CurrentEditor;
            // Only the type, subtype and id of each selected object go to the editor, which turns
            // them back into property objects.
            var infos = AppContextProvider.SelectionContext.SelectedObjects.Select(o => new ObjectInfo(o.Type, o.SubType, o.UniqueId)).ToList();
            var objects = await editor.GetPropertyObjectsAsync(infos);
            // The custom editor provider comes from the current editor; with it,
            // Scripts.ScriptMode is expected to be built as a ScriptModePropertyEditorItem.
            var context = new PropertyEditorContext(objects, _context.CurrentStoreInfo, null, LocalizationTextProvider.Default)
            {
                CustomEditorProvider = editor.GetPropertyEditorProvider()
            };
            var result = await _provider.Resolve<IPropertyEditorBuilder>().BuildAsync(context);
            var editors = new FlatPropertyEditorItemCollection();
            // Each top-level item is followed by what GetChildren returns, giving the order
            // PasswordHint, Scripts, Scripts.ScriptMode, Scripts.FontSize.
            foreach (var item in result.PropertyEditorItems.SelectMany(e => new[] { e }.Concat(e.GetChildren())))
            {
                editors.Add(item);
            }

            return editors;
        }

        private static PropertyEditorItem Editor(FlatPropertyEditorItemCollection editors, string fullName) =>
            editors.TryGetValue(fullName, out var editor) ? editor : throw new KeyNotFoundException(fullName);

        [Fact]
        public async Task TheProjectExplorersSelectionFillsTheInspectorWithTheSettingsOnTheirTabs()
        {

            var editors = await InspectSelectionAsync();

            Assert.NotEmpty(_selectionChanges);
            Assert.Same(_settings, Assert.Single(AppContextProvider.SelectionContext.SelectedObjects));
            Assert.Equal(new[] { "PasswordHint", "Scripts", "Scripts.ScriptMode", "Scripts.FontSize" }, editors.Select(e => e.FullName));
            Assert.IsType<ScriptModePropertyEditorItem>(Editor(editors, "Scripts.ScriptMode"));
            Assert.Equal(new[] { FirstLevelCategory.Basic, FirstLevelCategory.Advanced }, editors.Select(e => e.FirstLevelCategory).Where(c => c != FirstLevelCategory.None).Distinct().ToArray());
            Assert.Same(Editor(editors, "Scripts"), Editor(editors, "Scripts.FontSize").Parent);
        }

        [Fact]
        public async Task AnEditWritesTheValueBackAsOneUndoableStep()
        {
            var fontSize = Editor(await InspectSelectionAsync(), "Scripts.FontSize");

            // The write-back runs asynchronously; Task.Yield gives it a turn before the checks.
            fontSize.Value = 14;
            await Task.Yield();

            Assert.Equal(14, _settings.Scripts.FontSize);
            Assert.Single(_context.UndoStackItems);
            // Undo restores the value from before the edit, 0 for the unset FontSize.
            await _context.Undo();
            Assert.Equal(0, _settings.Scripts.FontSize);

            // The undo is published as the change the inspector reads the settings again on (IsSameTypeModified, HasAnyPropertyChange).
            var undone = _modifications.Last();
            Assert.Equal(_context.CurrentStoreInfo, undone.StoreInfo);
            Assert.Contains(ObjectType.Project, undone.ObjectTypes);
            Assert.Contains("Scripts.FontSize", Assert.Single(undone.ChangeInfo.GetChanges(ChangeType.AnyProperty), c => c.ObjectId == _settings.UniqueId).PropertyFullNames);
        }

        [Fact]
        public async Task AnEditTheCurrentEditorRefusesLeavesTheObjectAndTheEditorAtTheirValue()
        {
            var store = (PropertyDefinitionStore)_provider.Resolve<IDomainServiceProvider>().GetService<IPropertyDefinitionStore>();
            // Only Name is defined for users, so the builder yields exactly one editor.
            store.AddPropertyDefinition(ObjectType.User, null, new PropertyDefinition { PropertyName = "Name" });
            var user = new User { UniqueId = System.Guid.NewGuid(), Type = ObjectType.User, Name = "Ann" };
            var inspector = new Inspector();
            // The recording listener is set on the application context before the edit, so it
            // hears both the begin and the completion notice.
            _context.SetCurrentPropertyChangeListener(inspector);
            var context = new PropertyEditorContext(new List<PropertyObject> { user }, _context.CurrentStoreInfo, null, LocalizationTextProvider.Default);
            var name = Assert.Single((await _provider.Resolve<IPropertyEditorBuilder>().BuildAsync(context)).PropertyEditorItems);

            name.Value = "Bob";
            await Task.Yield();

            // The refused edit leaves the user's Name, the editor's Value and the undo stack
            // untouched, yet the listener still hears a begin, followed by a completion carrying
            // null change info.
            Assert.Equal("Ann", user.Name);
            Assert.Equal("Ann", name.Value);
            Assert.Empty(_context.UndoStackItems);
            Assert.Equal(new object[] { "begin", null }, inspector.Calls);
        }

        /// <summary>Records what the application context tells the inspector (the view model reverts a name on a refused edit).</summary>
        private sealed class Inspector : IPropertyChangeListener
        {
            /// <summary>
            /// Holds "begin" for each begin notice and the PropertyChangeInfo of each completion,
            /// in call order.
            /// </summary>
            public List<object> Calls { get; } = new List<object>();

            public void NotifyBeginChanges(PropertyChangeInfo propertyChangeInfo) => Calls.Add("begin");

            public Task NotifyCompleteChangesAsync(PropertyChangeInfo propertyChangeInfo)
            {
                Calls.Add(propertyChangeInfo);
                return Task.CompletedTask;
            }
        }
    }
}
