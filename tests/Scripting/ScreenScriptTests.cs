namespace Bellero.Tests.Scripting
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
    using Bellero.Modules.ScreenDesign.ViewModels;
    using Bellero.Tests.Catalogue;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using global::Domain.Core.Scripting;
    using Xunit;
    using GestureTypes = Bellero.DomainLayer.Interface.GestureTypes;

    /// <summary>
    /// A screen's block script through 066's script service as 031 reaches it (the domain's IScriptBlockServiceFactory, which
    /// the events view takes from the service client factory and the block editor from the domain services), on a project from
    /// the shipped template with a screen and a pipe placed in its root container. The events view is made; where it and the
    /// block editor's commands open the block editor (ScreenDesignContext, which needs WPF), the tests make the calls they make.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ScreenScriptTests
    {
        private readonly List<ObjectModifiedEventArgs> _modified = new List<ObjectModifiedEventArgs>();
        private IUIServiceProvider _provider;
        private StoreInfo _store;
        private Guid _screenId;
        private GraphicObject _pipe;
        private EventsViewModel _events;

        [Fact]
        public async Task TheEventsViewAddsATouchEventToThePipeAndCountsIt()
        {
            var service = await OpenScreenAsync();
            var onClick = _events.EventCollection.First();

            var (trigger, source) = await AddEventAsync(service, onClick);
            await UpdateCountAsync(service);

            var section = Assert.Single(await service.GetSectionsAsync());
            Assert.Same(trigger, section.Trigger);
            Assert.Equal(new object[] { "Touch", GestureTypes.Click, false }, new[] { trigger.ScriptTypeName, trigger.GetValue("TouchType"), trigger.GetValue("EnableDelay") });
            var connection = Assert.Single(trigger.Connections);
            Assert.Equal(new object[] { source.UniqueId, 0, "Source" }, new object[] { connection.Target, connection.Point, connection.Part });
            Assert.Equal("$GraphicObject.Pipe1", ((BindingValue)source.GetValue("Value")).BindingText);
            Assert.Equal(new[] { 1 }.Concat(Enumerable.Repeat(0, _events.EventCollection.Count - 1)), _events.EventCollection.Select(e => e.Count));
        }

        /// <summary>
        /// The events view's count on two objects whose names share a start: a touch event whose screen-object source the
        /// property inspector binds to "Pipe10" is not one of Pipe1's events.
        /// </summary>
        [Fact]
        public async Task ATouchEventOfAnObjectWhoseNameStartsWithThePipesIsNotCountedForThePipe()
        {
            var service = await OpenScreenAsync();
            var (_, source) = await AddEventAsync(service, _events.EventCollection.First());

            var patch = _provider.GetDomainService<IPatchFactory>().CreatePatch<ScriptBlock>(source.UniqueId);
            await service.ApplyPatchAsync(patch.Replace("Value", new BindingValue(BindingType.Expression, BindingConstants.GraphicObjectKey + "Pipe10")));
            await UpdateCountAsync(service);

            Assert.Equal(0, _events.EventCollection.First().Count);
        }

        [Fact]
        public async Task AnUndoneTouchEventComesBackFromTheBackupOnRedoWithItsGestureAndIsCountedAgain()
        {
            var service = await OpenScreenAsync();
            var (trigger, source) = await AddEventAsync(service, _events.EventCollection.First());
            var ids = new List<Guid> { trigger.UniqueId, source.UniqueId };
            var backup = new BackupProvider(new BlockBackupData(service, ids));

            // ScriptBlocksAddCommand's undo (BackupAndDeleteAsync): the backup of the blocks, then their delete.
            await backup.CreateBackup();
            await service.DeleteAsync(ids);
            await UpdateCountAsync(service);
            Assert.Equal(0, _events.EventCollection.First().Count);

            // Its redo (RestoreAsync, AddImplAsync): the blocks read back and added with their ids in a new section.
            var blocks = await backup.DeserializePropertyObjectsAsync<ScriptBlock>().ToListAsync();
            await service.AddRangeAsync(blocks, new BlockAddOptions(await service.AddSectionAsync(new BlockAddOptions(-1))) { AssignNewIds = false });
            await UpdateCountAsync(service);

            Assert.Equal(new object[] { GestureTypes.Click, "$GraphicObject.Pipe1" }, new[] { blocks[0].GetValue("TouchType"), ((BindingValue)blocks[1].GetValue("Value")).BindingText });
            Assert.Equal(1, _events.EventCollection.First().Count);
            backup.CleanUp();
        }

        [Fact]
        public async Task AnIfIsConnectedBelowTheTriggerAndTheUndoOfAPropertyChangeTakesItBack()
        {
            var service = await OpenScreenAsync();
            var (trigger, source) = await AddEventAsync(service, _events.EventCollection.First());

            // The block editor's IntelliSense at the trigger's bottom point offers If; inserting it adds and connects it (ScriptBlocksAddAndConnectCommand).
            var offered = service.GetConnectableTypes(new ScriptBlockCompletionRequest(trigger, 0, string.Empty)).First(i => i.Definition.Name == "If");
            var ifBlock = _provider.GetDomainService<IPropertyObjectFactory>().CreateScriptObject(offered.Definition.Type, offered.Definition.Name);
            await service.AddRangeAsync(new[] { ifBlock }, new BlockAddOptions(0, false));
            Assert.True(await service.ConnectAsync(ifBlock, trigger, new ConnectionData(offered.PointIndex, 0, offered.PartName, string.Empty)));

            // The property inspector's change of the trigger's touch type: ScriptBlockPatchCommand's redo patches the new value, its undo the old one.
            var patchFactory = _provider.GetDomainService<IPatchFactory>();
            var oldValue = trigger.GetValue("TouchType");
            await service.ApplyPatchAsync(patchFactory.CreatePatch<ScriptBlock>(trigger.UniqueId).Replace("TouchType", GestureTypes.Press));
            Assert.Equal(GestureTypes.Press, (await service.GetByIdAsync(trigger.UniqueId)).GetValue("TouchType"));
            Assert.Equal(new[] { "TouchType" }, _modified.Last().ChangeInfo.Single().PropertyFullNames);
            await service.ApplyPatchAsync(patchFactory.CreatePatch<ScriptBlock>(trigger.UniqueId).Replace("TouchType", oldValue));

            Assert.Equal(GestureTypes.Click, trigger.GetValue("TouchType"));
            Assert.Equal(new[] { trigger, source, ifBlock }, await service.GetSectionAsync(0));
            Assert.Equal(trigger.UniqueId, ifBlock.Connections.GetByPointIndex(0).Target);
            Assert.Contains(trigger.Connections, c => c.Target == ifBlock.UniqueId && c.Point == 0 && c.Part == string.Empty);
        }

        [Fact]
        public async Task TheScriptIsThereWhenTheSavedProjectIsOpenedAgainAndADeletedSectionComesBackOnUndo()
        {
            var service = await OpenScreenAsync();
            var (trigger, source) = await AddEventAsync(service, _events.EventCollection.First());
            var projects = _provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + _provider.Resolve<IAppEnvService>().ProjectFileExtension);
            await projects.SaveProjectAsync(path, false);
            await projects.CloseProjectAsync();
            await projects.OpenProjectAsync(path, null, null, null, false);

            service = _provider.Resolve<IServiceClientFactory>().GetInstance<IScriptBlockServiceFactory>().GetService(_screenId, DomainServicesTests.OpenProject(_provider));
            var opened = Assert.Single(await service.GetSectionsAsync()).ToList();
            Assert.Equal(new[] { trigger.UniqueId, source.UniqueId }, opened.Select(b => b.UniqueId));
            Assert.Equal(new object[] { GestureTypes.Click, false, "$GraphicObject.Pipe1" }, new[] { opened[0].GetValue("TouchType"), opened[0].GetValue("EnableDelay"), ((BindingValue)opened[1].GetValue("Value")).BindingText });
            Assert.Equal(source.UniqueId, Assert.Single(opened[0].Connections).Target);
            Assert.Equal(trigger.UniqueId, Assert.Single(opened[1].Connections).Target);

            // The events view's delete (DeleteSectionsCommand): its backup of the sections, the delete; then the save; then its undo.
            var sections = new HashSet<int> { 0 };
            var backupFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            await ScriptBlockUndoHelper.Backup(service, sections).TakeBackUpAsync(backupFolder);
            await service.DeleteSectionAsync(sections);
            await projects.SaveProjectAsync(path, false);
            Assert.Empty(await service.GetSectionsAsync());
            await service.RestoreSectionsAsync(Path.Combine(backupFolder, SectionBackUpData.SectionFileName), new SectionRestoreOptions(sections) { AssignNewIds = false });

            var restored = Assert.Single(await service.GetSectionsAsync());
            Assert.Equal(new[] { trigger.UniqueId, source.UniqueId }, restored.Select(b => b.UniqueId));
            Assert.Equal(GestureTypes.Click, restored.Trigger.GetValue("TouchType"));
            Assert.Equal(source.UniqueId, Assert.Single(restored.Trigger.Connections).Target);
            await projects.CloseProjectAsync();
            await projects.OpenProjectAsync(path, null, null, null, false);
            Assert.Empty(await _provider.Resolve<IServiceClientFactory>().GetInstance<IScriptBlockServiceFactory>().GetService(_screenId, DomainServicesTests.OpenProject(_provider)).GetSectionsAsync());
            projects.UnlockFile();
            File.Delete(path);
            Directory.Delete(backupFolder, true);
        }

        [Fact]
        public async Task BlocksThatCannotConnectAreRefusedAndNothingChanges()
        {
            var service = await OpenScreenAsync();
            var (trigger, _) = await AddEventAsync(service, _events.EventCollection.First());
            var value = _provider.GetDomainService<IPropertyObjectFactory>().CreateScriptObject(ScriptBlockType.Value, "Value.Constant");
            await service.AddRangeAsync(new[] { value }, new BlockAddOptions(0, false));
            var published = _modified.Count;

            // A value's point plugs in from the left; the trigger's bottom point plugs into the block below it too.
            var connection = new ConnectionData(0, 0, string.Empty, string.Empty);
            Assert.False(await service.CanConnectAsync(value, trigger, connection));
            Assert.False(await service.ConnectAsync(value, trigger, connection));

            Assert.Empty(value.Connections);
            Assert.Single(trigger.Connections);
            Assert.Equal(published, _modified.Count);
        }

        private Task UpdateCountAsync(IScriptService service) =>
            (Task)typeof(EventsViewModel).GetMethod("UpdateCountAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_events, new object[] { service });

        /// <summary>The designer's start, a project from the shipped template, a screen with a pipe in its root container, the pipe selected in the events view.</summary>
        private async Task<IScriptService> OpenScreenAsync()
        {
            (_provider, _) = await NewProjectTests.CreateFromTemplate();
            var events = _provider.Resolve<IEventManager>();
            events.Subscribe<ObjectModifiedEventArgs>(_modified.Add);
            _store = DomainServicesTests.OpenProject(_provider);
            var factory = _provider.Resolve<IServiceClientFactory>();
            _screenId = (await factory.GetInstance<IScreenDesignService>(_store).AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single().UniqueId;
            var screens = factory.GetInstance<IScreenService>(_store, _screenId);
            var root = (await screens.GetScreenAsync(new ScreenOpenOptions { ForEdit = true })).Children[0];
            _pipe = _provider.GetDomainService<IPropertyObjectFactory>().CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "Pipe");
            _pipe.Name = "Pipe1";
            _pipe.Parent = root;
            root.Children.Add(_pipe);
            await screens.NotifyAddRangeAsync(new PropertyObject[] { _pipe });

            // The events view hears the selection on an event manager of its own: its handler of object changes needs WPF.
            var viewEvents = new EventManagerImpl(new Prism.Events.EventAggregator());
            _provider.RegisterInstance<IEventManager>(viewEvents);
            _events = new EventsViewModel(_provider);
            new ApplicationContext(viewEvents).SelectionContext.Select(new SelectedObjectArgs { SelectedObjects = { _pipe }, ScreenId = _screenId });
            return factory.GetInstance<IScriptBlockServiceFactory>().GetService(_screenId, _store);
        }

        /// <summary>
        /// The events view's add in block mode: the block editor makes the trigger with the event's gesture and the screen-object
        /// source bound to the pipe, and its add-and-connect command adds both in a new section and plugs the source into the
        /// trigger's Source part (ScriptBlocksAddDeleteCommand.AddImplAsync, then ConnectAsync).
        /// </summary>
        private async Task<(ScriptBlock Trigger, ScriptBlock Source)> AddEventAsync(IScriptService service, EventObjectModel eventObject)
        {
            var blocks = _provider.GetDomainService<IPropertyObjectFactory>();
            var trigger = blocks.CreateScriptObject(ScriptBlockType.Trigger, eventObject.TriggerObject.BlockName);
            trigger.SetValue(eventObject.TriggerObject.PropertyName, eventObject.TriggerObject.GestureTypes);
            trigger.SetValue("EnableDelay", eventObject.TriggerObject.EnableDelay);
            var source = blocks.CreateScriptObject(ScriptBlockType.Source, "ScreenObject");
            source.SetValue("Value", new BindingValue(BindingType.Expression, BindingConstants.GraphicObjectKey + _pipe.Name));

            var sectionIndex = await service.AddSectionAsync(new BlockAddOptions(-1));
            Assert.Empty(await service.GetSectionAsync(sectionIndex));
            await service.AddRangeAsync(new[] { trigger, source }, new BlockAddOptions(sectionIndex) { AssignNewIds = false });
            Assert.True(await service.ConnectAsync(source, trigger, new ConnectionData(0, 0, string.Empty, "Source")));
            return (trigger, source);
        }

        /// <summary>031's ScriptBlockBackupData without the block editor: the blocks with the ids, from the script service.</summary>
        private sealed class BlockBackupData : PropertyObjectBackupData
        {
            private readonly IScriptService _service;

            public BlockBackupData(IScriptService service, IList<Guid> ids)
            {
                _service = service;
                Ids = ids;
            }

            public override ObjectType ObjectType { get; set; } = ObjectType.Block;

            public override Dictionary<string, string> Metadata { get; set; }

            public override async IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
            {
                foreach (var block in await _service.GetByIdsAsync(Ids, cancellationToken))
                {
                    yield return block;
                }
            }
        }
    }
}
