namespace Bellero.Tests.Variables
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.Variables;
    using Bellero.Modules.Variables.Shared;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// Job 1 of the variables module: the structure editor adds a structure, the array editor an array type of the
    /// chosen element type, each as an undoable step; a variable is added by its name as the binding selector adds it,
    /// and then its name is refused for another variable, as is a name that breaks the naming rules.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableAddTests
    {
        [Fact]
        public async Task AStructureAnArrayAndAVariableAreAddedAndATakenNameIsRefused()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var domain = provider.Resolve<IDomainServiceProvider>();
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
            var types = new VariableTypeProvider(provider);

            var structures = new StructureEditorViewModel(provider, domain, types);
            var arrays = new ArrayEditorViewModel(provider, domain, types);
            structures.Activate(project);
            arrays.Activate(project);
            structures.AddStructureCommand.Execute(null);
            arrays.AddCommand.Execute("INT");

            Assert.True(SpinWait.SpinUntil(() => service.GetAllUdtCountAsync().Result == 2, 5000));
            var udts = await service.GetByFilterAsync<VariableType>().ToListAsync();
            Assert.Equal("Structure", Assert.Single(udts, t => t.IsUdtStructure).ElementTypeName);
            var array = Assert.Single(udts, t => t.IsUdtArray);
            Assert.Equal(new[] { "INT", "3" }, new[] { array.ElementTypeName, array.Dimension });

            Assert.Null(await VariableAddAction.CanCreateVariableAsync(service, "Speed"));
            var speed = VariableAddAction.CreateNewItemToAdd(domain.GetService<IPropertyObjectFactory>(), "Speed", "DINT");
            await context.AddToUndoStack(new VariablePasteCommand(service, new[] { speed }, new VariableBackupData(service, null), null, UndoableAction.Add, false));

            var added = Assert.Single(await service.GetByFilterAsync<Variable>().ToListAsync());
            Assert.Equal(new object[] { "Speed", "DINT", 0 }, new[] { added.Name, added.DataType, added.InitialValue });
            Assert.NotNull(await VariableAddAction.CanCreateVariableAsync(service, "Speed"));
            Assert.NotNull(await VariableAddAction.CanCreateVariableAsync(service, "2nd"));
        }
    }
}
