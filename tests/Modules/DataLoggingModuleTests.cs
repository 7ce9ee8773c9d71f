namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.DataLogging;
    using Bellero.Modules.DataLogging.UndoCommands;
    using Bellero.Modules.DataLogging.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.DataLoggingManagement;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// The data logging module as the designer's start creates it, from the type register that ships with 058; a logging
    /// group gets a record on a variable as an undoable step and is renamed as another. (The module's explorer branch,
    /// which adds the group from the toolbar, asks for the message dialog service at its creation: WPF, which does not
    /// load here.)
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DataLoggingModuleTests
    {
        [Fact]
        public async Task ALoggingGroupWithARecordOnAVariableIsAddedAndRenamed()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            using (ShippedTypeRegister.InCurrentDirectory("DataLogging", "DataLoggingTypeRegister.config"))
            {
                new DataLoggingModule(provider).OnInitialized(null);
            }

            var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILoggingService>(project);
            var group = new LoggingGroup { UniqueId = Guid.NewGuid(), Name = "LoggingGroup1" };
            await service.AddRangeAsync(new[] { group }, new AddOperationOptions());
            var record = new LoggingRecord { UniqueId = Guid.NewGuid(), VariableName = "Speed", LoggingGroupId = group.UniqueId };
            await context.AddToUndoStack(new AddLoggingRecordWithBackupCommand(service, new[] { record }, group.UniqueId, new LoggingBackupData(service, new[] { record.UniqueId }, ObjectType.LoggingRecord)));
            var patches = new List<PatchInfo> { PatchInfo.Create(group, nameof(LoggingGroup.Name), "Line1") };
            await context.AddToUndoStack(new LoggingGroupUpdateByPatchCommand(service, nameof(LoggingGroup.Name), group, patches, new PatchFactory()));

            Assert.Equal("Line1", Assert.Single(await service.GetByFilterAsync<LoggingGroup>().ToListAsync()).Name);
            Assert.Equal("Speed", Assert.Single(await service.GetByFilterAsync<LoggingRecord>(r => r.LoggingGroupId == group.UniqueId).ToListAsync()).VariableName);
            Assert.Equal("LoggingRecordEditorView", DataLoggingScreenController.LoggingRecordViewCompositionKey.ViewKey);
            Assert.Equal("MainToolBarRegion", Assert.IsType<RegionViewCompositionKey>(DataLoggingScreenController.LoggingToolBarViewCompositionKey).RegionName);
        }
    }
}
