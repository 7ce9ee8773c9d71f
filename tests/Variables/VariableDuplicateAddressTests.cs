/*
 * Each test starts the designer with a WordPlc as its address calculator and adds a driver with
 * the equipment PLC1. It then adds the test's variables through a paste command on the undo stack.
 * The five wizard pages are resolved by view key from the Variables module's shipped type
 * register, and all of them share one VariableDuplicateContext for two copies of the selected
 * rows. The tests step the wizard with NextAsync and check the binding page's AvailableBindings,
 * the page it reaches, and the context's VariablesToCreate. WordPlc's last word decides whether a
 * copy's address exists: past that word the address is empty.
 */
namespace Bellero.Tests.Variables
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Duplicate;
    using Bellero.Core.PropertyInspector;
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
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.VariableManagement;
    using Xunit;
    using VariableTypes = global::Domain.Core.VariableManagement.VariableTypes;

    /// <summary>
    /// In the variables module the duplicate wizard (its pages as the module's type register gives them) steps the
    /// device address of a variable of a PLC for each copy on its binding page, from the address the PLC's driver gives
    /// after the variable's own, so the copies added take new addresses; a duplicate whose last copy the PLC has no
    /// address for is refused there, and no copy takes a new address.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableDuplicateAddressTests
    {
        [Fact]
        public async Task AVariableIsDuplicatedWithNewDeviceAddresses()
        {
            // With 1000 as the last word every address the copies need exists; Speed is an INT at
            // D100.
            var (wizard, duplicate, context, service) = await OpenWizardAsync(new WordPlc(1000));
            Assert.IsType<VariableDuplicateStartViewModel>(wizard.CurrentPage);
            await wizard.NextAsync();
            var page = Assert.IsType<VariableDuplicateBindingConfigurationViewModel>(wizard.CurrentPage);
            Assert.Equal("D101, D102, D103", page.AvailableBindings[0].NextValue);

            await wizard.NextAsync();
            Assert.True(wizard.IsLastPage);
            // The copies are added the same way OpenWizardAsync added the original, through a
            // paste command on the undo stack.
            await context.AddToUndoStack(new VariablePasteCommand(service, duplicate.VariablesToCreate.ToList(), new VariableBackupData(service, null), null, UndoableAction.Paste, false));

            var variables = (await service.GetByFilterAsync<Variable>().ToListAsync()).OrderBy(v => v.Name).Select(v => v.Name + "@" + v.DeviceAddress);
            // Ordered by name: the original keeps D100, and the first and second copies take D101
            // and D102.
            Assert.Equal(new[] { "Speed@D100", "Speed1@D101", "Speed2@D102" }, variables);
        }

        [Fact]
        public async Task ADuplicateWhoseLastCopyHasNoAddressOnThePlcIsRefused()
        {
            // With 101 as the last word, Address gives an empty string for any word past D101, so
            // the needed addresses cannot all be given.
            var (wizard, duplicate, _, _) = await OpenWizardAsync(new WordPlc(101));
            await wizard.NextAsync();

            // After the second NextAsync the wizard is still on the binding page, because the
            // binding there has an error.
            await wizard.NextAsync();
            var page = Assert.IsType<VariableDuplicateBindingConfigurationViewModel>(wizard.CurrentPage);
            Assert.True(page.AvailableBindings[0].HasErrors);
            // No copy takes a stepped address: each one keeps the original's D100.
            Assert.All(duplicate.VariablesToCreate, copy => Assert.Equal("D100", copy.DeviceAddress));
        }

        [Fact]
        public async Task CopiesBoundToAnAddressedAndToAnInternalVariableStepOnlyTheAddressedOne()
        {
            // Four variables: S0 at D100 on PLC1, the internal R0, T bound to S0 and U bound to
            // R0. Rows 2 to 3 select T and U, and the bindings page waits for two bindings, one
            // for each.
            var (wizard, _, _, _) = await OpenWizardAsync(new WordPlc(1000), factory =>
            {
                var addressed = VariableAddAction.CreateNewItemToAdd(factory, "S0", "INT");
                addressed.Source = new BindingValue(BindingType.Equipment, "PLC1");
                addressed.DeviceAddress = "D100";
                addressed.FullName = addressed.Name;
                var internalOne = VariableAddAction.CreateNewItemToAdd(factory, "R0", "INT");
                internalOne.FullName = internalOne.Name;
                return new[] { addressed, internalOne, BoundTo(factory, "T", addressed), BoundTo(factory, "U", internalOne) };
            }, new Range(2, 3), 2);
            await wizard.NextAsync();

            await wizard.NextAsync();
            var page = Assert.IsType<DuplicateDeviceAddressViewModel>(wizard.CurrentPage);
            // Only the binding whose source is the addressed S0 is offered for stepping; the one
            // on the internal R0 is not.
            Assert.Equal("D101, D102, D103", Assert.Single(page.AvailableBindings).NextValue);
        }

        [Fact]
        public async Task CopiesOfAVariableBoundToAnotherByItsNameAloneAreBoundToTheNextNames()
        {
            var (wizard, duplicate, _, _) = await OpenWizardAsync(new WordPlc(1000), factory =>
            {
                // The binding text is replaced by the bare name "R0", in place of the "R0.Value"
                // that BoundTo gives, so U refers to R0 by its name alone.
                var source = VariableAddAction.CreateNewItemToAdd(factory, "R0", "INT");
                source.FullName = source.Name;
                var bound = BoundTo(factory, "U", source);
                ((BindingValue)bound.Value).BindingText = source.Name;
                return new[] { source, bound };
            }, new Range(1, 1));
            await wizard.NextAsync();

            await wizard.NextAsync();
            // The wizard has left the binding page, and the copies are bound to the next names, R1
            // and R2.
            Assert.IsNotType<VariableDuplicateBindingConfigurationViewModel>(wizard.CurrentPage);
            Assert.Equal(new[] { "R1", "R2" }, duplicate.VariablesToCreate.Select(v => v.Value).OfType<BindingValue>().Select(b => b.BindingText).OrderBy(t => t));
        }

        [Fact]
        public async Task CopiesOfAVariableBoundToAMissingVariableByItsNameAloneAreBoundToTheNextNames()
        {
            var (wizard, duplicate, _, _) = await OpenWizardAsync(new WordPlc(1000), factory =>
            {
                var bound = VariableAddAction.CreateNewItemToAdd(factory, "U", "INT");
                // P0 is not among the added variables, and its source gives a full name but no
                // object id.
                bound.Value = new BindingValue(BindingType.Variable, "P0", bindingSources: new[] { new BindingSource { ObjectType = ObjectType.Variable, ObjectFullName = "P0" } });
                return new[] { bound };
            });
            await wizard.NextAsync();

            await wizard.NextAsync();
            Assert.Equal(new[] { "P1", "P2" }, duplicate.VariablesToCreate.Select(v => v.Value).OfType<BindingValue>().Select(b => b.BindingText).OrderBy(t => t));
        }

        /// <summary>
        /// Makes an INT variable whose value is bound to "&lt;source&gt;.Value", with a binding
        /// source that carries the source's id and full name.
        /// </summary>
        private static Variable BoundTo(IPropertyObjectFactory factory, string name, Variable source)
        {
            var variable = VariableAddAction.CreateNewItemToAdd(factory, name, "INT");
            variable.Value = new BindingValue(BindingType.Variable, source.Name + ".Value", bindingSources: new[] { new BindingSource { ObjectType = ObjectType.Variable, ObjectId = source.UniqueId, ObjectFullName = source.Name } });
            return variable;
        }

        /// <summary>
        /// A variable "Speed" at D100 of the equipment PLC1 (whose driver is <paramref name="plc"/>), and the duplicate
        /// wizard on two copies of it: its pages (start, bindings, device addresses, errors, summary) as the module's type
        /// register gives them (their views, WPF, are left out), on its first page. <paramref name="variables"/> gives other
        /// variables in place of "Speed", of which the rows <paramref name="selected"/> are duplicated.
        /// </summary>
        private static async Task<(DuplicateViewModel, VariableDuplicateContext, ApplicationContext, IVariableService)> OpenWizardAsync(WordPlc plc,
            System.Func<IPropertyObjectFactory, Variable[]> variables = null, Range? selected = null, int bindingCount = 1)
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            // Every address calculation the wizard asks the driver manager for goes through the
            // given WordPlc.
            provider.RegisterInstance<IDriverManagerInterface>(plc);
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.Register<IPropertyEditorBuilder, PropertyEditorBuilder>();
            provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            provider.RegisterSingleton<IApplicationService, ApplicationService>();
            provider.Register<IProgressService>(() => null);
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var factory = provider.Resolve<IServiceClientFactory>();
            ((PropertyDefinitionStore)factory.GetInstance<IPropertyDefinitionStore>()).AddPropertyDefinition(ObjectType.Variable, null, new PropertyDefinition { PropertyName = "DeviceAddress" });
            var driver = new Driver { Name = "Driver1" };
            driver.Equipments.Add(new Equipment { Name = "PLC1" });
            // The driver holds the equipment PLC1, which the default Speed variable and S0 name as
            // their source.
            await factory.GetInstance<IDriverService>(project).AddRangeAsync(new[] { driver }, new AddOperationOptions());
            var service = factory.GetInstance<IVariableService>(project);
            variables = variables ?? (objects =>
            {
                var speed = VariableAddAction.CreateNewItemToAdd(objects, "Speed", "INT");
                speed.Source = new BindingValue(BindingType.Equipment, "PLC1");
                speed.DeviceAddress = "D100";
                return new[] { speed };
            });
            // The variables are created with the domain's property object factory and added as an
            // undoable Add through the same paste command that the first test uses for the copies.
            await context.AddToUndoStack(new VariablePasteCommand(service, variables(provider.Resolve<IDomainServiceProvider>().GetService<IPropertyObjectFactory>()), new VariableBackupData(service, null), null, UndoableAction.Add, false));
            IReadOnlyList<(string List, string ViewKey, string ViewModelKey, string RegionName)> keys;
            // The shipped register is available only inside this using block, and the page keys
            // are read while it is.
            using (ShippedTypeRegister.InCurrentDirectory("Variables", "VariableTypeRegister.config"))
            {
                keys = provider.LoadConfiguration("VariableTypeRegister");
            }

            // Registers the module's services and editor providers, which the pages resolved below
            // depend on.
            new ModuleServices(provider, events).Register();

            // Two copies of the selected rows, with at most 100 variables and a page request for
            // the first 100 rows; when no selection is given, the first row alone is duplicated.
            var duplicate = new VariableDuplicateContext(service, project)
            {
                Limits = new DuplicateLimits { Variables = 100 },
                NumberOfDuplicates = 2,
                PageRequest = new PageRequest(0, 100, null, null),
                Range = new RangeCollection { selected ?? new Range(0, 0) }
            };
            // Initialized before the pages get the context, so the pages see a context that is
            // already filled.
            await duplicate.InitializeAsync(factory);
            // The five view keys in wizard order: start, bindings, device addresses, errors and
            // summary. Each key's view and view model are resolved from the provider.
            var pages = new[] { "VariableDuplicateDialogView", "VariableBindingDataGrid", "DuplicateDeviceAddressView", "DuplicateErrorView", "VariableDuplicateSummaryView" }
                .Select(view => keys.Single(k => k.ViewKey == view))
                .Select(k => new ViewInfo { View = provider.Resolve<object>(k.ViewKey), ViewModel = provider.Resolve<object>(k.ViewModelKey) }).ToList();
            // Only pages that are DuplicatePageViewModel take the shared context.
            foreach (var page in pages.Select(p => p.ViewModel).OfType<DuplicatePageViewModel>())
            {
                page.DuplicateContext = duplicate;
            }

            // The bindings page fills AvailableBindings asynchronously, so this waits up to five
            // seconds for the expected count before the wizard starts.
            var bindings = (VariableDuplicateBindingConfigurationViewModel)pages[1].ViewModel;
            Assert.True(SpinWait.SpinUntil(() => bindings.AvailableBindings?.Count == bindingCount, 5000));
            var wizard = new DuplicateViewModel(pages);
            // Starting puts the wizard on its first page, the start page.
            await wizard.StartAsync();
            return (wizard, duplicate, context, service);
        }

        /// <summary>
        /// The module's own registrations (its services and editor providers) without its screen controller's start, which
        /// keeps the views' keys once per process and so runs in <see cref="VariableAddTests"/> only.
        /// </summary>
        private sealed class ModuleServices : VariablesModule
        {
            public ModuleServices(IUIServiceProvider provider, IEventManager events)
                : base(provider, null, events)
            {
            }

            /// <summary>
            /// Runs only the module's dependency registration; nothing else of the module is
            /// started.
            /// </summary>
            public void Register() => InitializeDependencies();
        }

        /// <summary>A PLC whose addresses count 16-bit words ("D100") up to its last word; a double word takes two.</summary>
        private sealed class WordPlc : IDriverManagerInterface
        {
            /// <summary>
            /// The highest word the PLC has an address for.
            /// </summary>
            private readonly uint _lastWord;

            public WordPlc(uint lastWord)
            {
                _lastWord = lastWord;
            }

            /// <summary>
            /// The start word plus whole 16-bit words: D100 with a bit offset of 32 gives 100 + 2,
            /// that is D102.
            /// </summary>
            public string CalculateAddress(Equipment equipment, string startAddress, uint bitOffset, VariableTypes type, Driver driver) =>
                Address(Word(startAddress) + bitOffset / 16);

            public bool CalculateAddressOffset(Equipment equipment, string startAddress, string nextAddress, ref int bitOffset, VariableTypes type, Driver driver)
            {
                // The word distance in bits: from D100 to D102 is 2 × 16 = 32.
                bitOffset = (int)(Word(nextAddress) - Word(startAddress)) * 16;
                return true;
            }

            /// <summary>
            /// Gives each member its address in turn from the base, with a DINT taking two words
            /// and any other type one: from D100, the types INT, DINT, INT give D100, D101 and
            /// D103.
            /// </summary>
            public string[] GetAllMemberAddress(Equipment equipment, string baseAddress, VariableTypes baseType, VariableTypes[] types, uint[] sizes, Driver driver)
            {
                var word = Word(baseAddress);
                var addresses = new string[types.Length];
                for (var i = 0; i < types.Length; i++)
                {
                    addresses[i] = Address(word);
                    word += types[i] == VariableTypes.DINT ? 2u : 1u;
                }

                return addresses;
            }

            /// <summary>
            /// Past the last word the address is the empty string, which is how a missing address
            /// shows in the tests above.
            /// </summary>
            private string Address(uint word) => word <= _lastWord ? "D" + word : string.Empty;

            /// <summary>
            /// Parses everything after the first character: "D100" gives 100.
            /// </summary>
            private static uint Word(string address) => uint.Parse(address.Substring(1));
        }
    }
}
