/*
 * Three tests drive the variables module's editors and services on an opened project and then read
 * back what the variable service stored. The first builds the designer's services around one event
 * manager, adds a structure and an array before the module is initialized, and adds and renames
 * variables afterwards through the editor that the module registers. The second pastes one
 * variable into a project made from the template and runs the duplicate wizard's steps in order.
 * The third imports an L5X file through the engine that the symbol toolbar points at SymbolBrick,
 * and restores the engine's static state in its finally block.
 */
namespace Bellero.Tests.Variables
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Duplicate;
    using Bellero.Core.UndoRedo;
    using Bellero.Core.ViewManagement;
    using Bellero.Main.Objects;
    using Bellero.Main.Services;
    using Bellero.Modules.Variables;
    using Bellero.Modules.Variables.Shared;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ImportExport;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.VariableManagement;
    using JaldeMex.SymbolSharing;
    using Xunit;

    /// <summary>
    /// The variables module, started as the designer's start does (its shipped type register): the structure editor adds a structure, the array editor an array type of the
    /// chosen element type, each as an undoable step; the variable editor adds a variable of the chosen type and names it
    /// by an edit of its name, and refuses that name to another variable it added (a name that breaks the naming rules
    /// is refused too); the duplicate wizard's
    /// context makes copies of a variable under the next free names, which are added as one step; an L5X symbol file
    /// is imported as symbol variables (as the symbol link's toolbar imports it, through the formats, the format module and
    /// the L5X definitions shipped in the SymbolBrick folder where the toolbar points the engine), its structure as a symbol data type.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableAddTests
    {
        [Fact]
        public async Task AStructureAnArrayAndAVariableAreAddedAndATakenNameIsRefused()
        {
            // One event manager over a fresh Prism aggregator goes to both the designer's services
            // and the application context below, so the undo stack and the services share the same
            // events.
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            provider.RegisterSingleton<IApplicationService, ApplicationService>();
            // The progress service is registered as a factory that returns null for every resolve.
            provider.Register<IProgressService>(() => null);
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            // The later AddToUndoStack calls go through this context, so its current editor is set
            // to one over the opened project before any command runs.
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var domain = provider.Resolve<IDomainServiceProvider>();
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
            var types = new VariableTypeProvider(provider);

            var structures = new StructureEditorViewModel(provider, domain, types);
            var arrays = new ArrayEditorViewModel(provider, domain, types);
            // Each editor is activated on the project before its command runs; the array command
            // takes its element type name, here "INT", as the parameter.
            structures.Activate(project);
            arrays.Activate(project);
            structures.AddStructureCommand.Execute(null);
            arrays.AddCommand.Execute("INT");

            // Execute returns before the types are stored, so the test polls the user-defined type
            // count until it reaches 2 or five seconds pass; SpinUntil returns false on timeout,
            // which fails the assertion.
            Assert.True(SpinWait.SpinUntil(() => service.GetAllUdtCountAsync().Result == 2, 5000));
            var udts = await service.GetByFilterAsync<VariableType>().ToListAsync();
            Assert.Equal("Structure", Assert.Single(udts, t => t.IsUdtStructure).ElementTypeName);
            var array = Assert.Single(udts, t => t.IsUdtArray);
            Assert.Equal(new[] { "INT", "3" }, new[] { array.ElementTypeName, array.Dimension });

            // The view manager and the navigation menu are registered before the module's
            // OnInitialized runs below.
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            // The module initializes inside the scope that puts the shipped
            // VariableTypeRegister.config in the current directory.
            using (ShippedTypeRegister.InCurrentDirectory("Variables", "VariableTypeRegister.config"))
            {
                new VariablesModule(provider, null, events).OnInitialized(null);
            }

            // The editor is resolved by the name it is registered under, not constructed here.
            var editor = (VariableEditorViewModel)provider.Resolve<object>("VariableEditorViewModel");
            editor.Activate(project);
            editor.AddCommand.Execute("DINT");
            Assert.True(SpinWait.SpinUntil(() => service.GetAllVariableCountAsync().Result == 1, 5000));
            var added = Assert.Single(await service.GetByFilterAsync<Variable>().ToListAsync());
            // The rename to "Speed" is a patch command pushed on the undo stack; true means the
            // patch was applied.
            Assert.True(await context.AddToUndoStack(await editor.CreatePatchCommandAsync(ApplyPatchParams.Create(new PropertyObject[] { added }, "Name", "Speed"))));
            editor.AddCommand.Execute("INT");
            Assert.True(SpinWait.SpinUntil(() => service.GetAllVariableCountAsync().Result == 2, 5000));
            // The second variable is the only one not named Speed; its name is still empty at this
            // point.
            var second = Assert.Single(await service.GetByFilterAsync<Variable>(v => v.Name != "Speed").ToListAsync());
            // Renaming the second variable to the taken name "Speed" returns false, so the refused
            // patch leaves its name empty.
            Assert.False(await context.AddToUndoStack(await editor.CreatePatchCommandAsync(ApplyPatchParams.Create(new PropertyObject[] { second }, "Name", "Speed"))));

            // Ordering by data type puts "DINT" before "INT": index 0 is Speed and index 1 is the
            // unnamed INT variable.
            var variables = (await service.GetByFilterAsync<Variable>().ToListAsync()).OrderBy(v => v.DataType).ToList();
            Assert.Equal(new object[] { "Speed", "DINT", 0, string.Empty, "INT" }, new[] { variables[0].Name, variables[0].DataType, variables[0].InitialValue, variables[1].Name, variables[1].DataType });
            // "2nd" starts with a digit, and CanCreateVariableAsync returns a non-null result for
            // that name.
            Assert.NotNull(await VariableAddAction.CanCreateVariableAsync(service, "2nd"));
        }

        [Fact]
        public async Task AVariableIsDuplicatedUnderNewNames()
        {
            // The project comes from the shipped template, and its provider also supplies the
            // event manager the context uses.
            var (provider, _) = await Catalogue.NewProjectTests.CreateFromTemplate();
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(provider.Resolve<IEventManager>());
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
            // The INT variable named Speed is only created here; the paste command with
            // UndoableAction.Add is what stores it, as one undoable step.
            var speed = VariableAddAction.CreateNewItemToAdd(provider.Resolve<IDomainServiceProvider>().GetService<IPropertyObjectFactory>(), "Speed", "INT");
            await context.AddToUndoStack(new VariablePasteCommand(service, new[] { speed }, new VariableBackupData(service, null), null, UndoableAction.Add, false));

            // Two copies of the range 0 to 0 on the first page, which selects Speed, the project's
            // only variable; the limits are read for a fresh random id.
            var duplicate = new VariableDuplicateContext(service, project)
            {
                Limits = await DuplicateBaseHelper.GetDuplicateLimits(provider.Resolve<IServiceClientFactory>(), project, Guid.NewGuid()),
                NumberOfDuplicates = 2,
                PageRequest = new PageRequest(0, 100, null, null),
                Range = new RangeCollection { new Range(0, 0) }
            };
            // The order matters: initialize the context, pass the wizard's start step (true means
            // it may move on), then CreateDuplicateObjects fills VariablesToCreate.
            await duplicate.InitializeAsync(provider.Resolve<IServiceClientFactory>());
            Assert.True(await new VariableDuplicateStartViewModel { DuplicateContext = duplicate }.MoveNextAsync());
            await duplicate.CreateDuplicateObjects();
            // All copies go into one paste command, so they are added as one undo step.
            await context.AddToUndoStack(new VariablePasteCommand(service, duplicate.VariablesToCreate.ToList(), new VariableBackupData(service, null), null, UndoableAction.Paste, false));

            var names = (await service.GetByFilterAsync<Variable>().ToListAsync()).Select(v => v.Name).OrderBy(n => n).ToList();
            // Each copy takes the next free name after Speed, so two copies give Speed1 and
            // Speed2.
            Assert.Equal(new[] { "Speed", "Speed1", "Speed2" }, names);
        }

        [Fact]
        public async Task AnL5XSymbolFileIsImportedAsSymbolVariables()
        {
            // A Guid in the file name keeps the temporary file unique for each run.
            var file = Path.Combine(Path.GetTempPath(), "line1_" + Guid.NewGuid().ToString("N") + ".L5X");
            // Revision 18.02 L5X with a user type Motor that has one INT member Speed, and two
            // tags: Counter of DINT and M1 of Motor.
            File.WriteAllText(file,
                "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='18.02' TargetName='Line1' TargetType='Controller'><Controller Name='Line1'><DataTypes>" +
                "<DataType Name='Motor' Family='NoFamily' Class='User'><Members><Member Name='Speed' DataType='INT' Dimension='0' Radix='Decimal' Hidden='false' ExternalAccess='Read/Write' /></Members></DataType>" +
                "</DataTypes><Tags><Tag Name='Counter' TagType='Base' DataType='DINT' Radix='Decimal' ExternalAccess='Read/Write' /><Tag Name='M1' TagType='Base' DataType='Motor' ExternalAccess='Read Only' /></Tags></Controller></RSLogix5000Content>");
            // The engine's errors: a formats file or an L5X definitions file (revision 18) missing from the folder.
            var errors = new List<string>();
            SymbolSharingManagerErrorHandler onError = (code, info) => errors.Add(info);
            // OnError is a static event on the engine, so the handler is removed in finally to
            // keep it out of later tests.
            SymbolsSharingManager.OnError += onError;
            try
            {
                var events = new EventManagerImpl(new Prism.Events.EventAggregator());
                var provider = DomainServicesTests.StartDesigner(events);
                provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
                provider.RegisterSingleton<IApplicationService, ApplicationService>();
                provider.Register<IProgressService>(() => null);
                // The dialog and message dialog services also resolve to null.
                provider.Register<IDialogService>(() => null);
                provider.Register<IMessageDialogService>(() => null);
                var project = DomainServicesTests.OpenProject(provider);
                var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
                using (ShippedTypeRegister.InCurrentDirectory("Variables", "VariableTypeRegister.config"))
                {
                    // The type register's registrations are loaded while the shipped file is in
                    // the current directory.
                    provider.LoadConfiguration("VariableTypeRegister");
                }

                // The toolbar points the engine at the folder as it is made, before it reaches WPF's Application, which Mono lacks;
                // it names the chosen format by its ID.
                Record.Exception(() => provider.Resolve<object>("SymbolLinkToolBarViewModel"));
                // Record.Exception swallows the toolbar's failure; the check is on the side effect
                // it had before failing, the module folder set to SymbolBrick beside the test
                // binaries.
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymbolBrick"), SymbolsSharingManager.ModuleFolder);
                // The format is named by its ID "EM060", and the imported symbols go under the
                // equipment name "PLC1".
                var result = await service.Import(new SymbolImportParams(file, ImportFileType.Symbol, project, null) { EquipmentName = "PLC1", FileFormat = "EM060" });

                Assert.Empty(errors);
                Assert.True(result.Imported);
                var variables = await service.GetByFilterAsync<Variable>().ToListAsync();
                // Both tags become variables with the data types written in the file, so M1 keeps
                // the user type name Motor.
                Assert.Equal(new[] { "Counter:DINT", "M1:Motor" }, variables.Select(v => v.Name + ":" + v.DataType).OrderBy(n => n));
                Assert.All(variables, v => Assert.True(v.IsSymbolVariable));
                Assert.True(Assert.Single(await service.GetByFilterAsync<VariableFolder>().ToListAsync()).IsSymbol);
                // Motor's member Speed is stored as a variable type with a parent, the only such
                // type.
                Assert.Equal("Speed", Assert.Single(await service.GetByFilterAsync<VariableType>(t => t.ParentId != null).ToListAsync()).Name);
            }
            finally
            {
                // The handler, the module folder and the file are undone in every case, whether or
                // not an assertion failed.
                SymbolsSharingManager.OnError -= onError;
                SymbolsSharingManager.ModuleFolder = null;
                File.Delete(file);
            }
        }
    }
}
