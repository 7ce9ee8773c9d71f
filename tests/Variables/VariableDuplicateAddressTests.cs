namespace Bellero.Tests.Variables
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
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
    /// Job 1 of the variables module: the duplicate wizard's binding page (as the module's type register gives it) steps
    /// the device address of a variable of a PLC for each copy, from the address the PLC's driver gives after the
    /// variable's own, so the copies added take new addresses; a duplicate whose last copy the PLC has no address for is
    /// refused, and no copy takes a new address.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableDuplicateAddressTests
    {
        [Fact]
        public async Task AVariableIsDuplicatedWithNewDeviceAddresses()
        {
            var (page, duplicate, context, service) = await OpenBindingPageAsync(new WordPlc(1000));
            Assert.Equal("D101, D102, D103", page.AvailableBindings[0].NextValue);

            Assert.True(await page.MoveNextAsync());
            await context.AddToUndoStack(new VariablePasteCommand(service, duplicate.VariablesToCreate.ToList(), new VariableBackupData(service, null), null, UndoableAction.Paste, false));

            var variables = (await service.GetByFilterAsync<Variable>().ToListAsync()).OrderBy(v => v.Name).Select(v => v.Name + "@" + v.DeviceAddress);
            Assert.Equal(new[] { "Speed@D100", "Speed1@D101", "Speed2@D102" }, variables);
        }

        [Fact]
        public async Task ADuplicateWhoseLastCopyHasNoAddressOnThePlcIsRefused()
        {
            var (page, duplicate, _, _) = await OpenBindingPageAsync(new WordPlc(101));

            Assert.False(await page.MoveNextAsync());
            Assert.True(page.AvailableBindings[0].HasErrors);
            Assert.All(duplicate.VariablesToCreate, copy => Assert.Equal("D100", copy.DeviceAddress));
        }

        /// <summary>
        /// A variable "Speed" at D100 of the equipment PLC1 (whose driver is <paramref name="plc"/>), and the wizard's binding
        /// page, from the module's type register, opened on two copies of it.
        /// </summary>
        private static async Task<(VariableDuplicateBindingConfigurationViewModel, VariableDuplicateContext, ApplicationContext, IVariableService)> OpenBindingPageAsync(WordPlc plc)
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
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
            await factory.GetInstance<IDriverService>(project).AddRangeAsync(new[] { driver }, new AddOperationOptions());
            var service = factory.GetInstance<IVariableService>(project);
            var speed = VariableAddAction.CreateNewItemToAdd(provider.Resolve<IDomainServiceProvider>().GetService<IPropertyObjectFactory>(), "Speed", "INT");
            speed.Source = new BindingValue(BindingType.Equipment, "PLC1");
            speed.DeviceAddress = "D100";
            await context.AddToUndoStack(new VariablePasteCommand(service, new[] { speed }, new VariableBackupData(service, null), null, UndoableAction.Add, false));
            using (ShippedTypeRegister.InCurrentDirectory("Variables", "VariableTypeRegister.config"))
            {
                provider.LoadConfiguration("VariableTypeRegister");
            }

            new ModuleServices(provider, events).Register();

            var duplicate = new VariableDuplicateContext(service, project)
            {
                NumberOfDuplicates = 2,
                PageRequest = new PageRequest(0, 100, null, null),
                Range = new RangeCollection { new Range(0, 0) }
            };
            await duplicate.InitializeAsync(factory);
            var page = (VariableDuplicateBindingConfigurationViewModel)provider.Resolve<object>("VariableDuplicateBindingConfigurationViewModel");
            page.DuplicateContext = duplicate;
            Assert.True(SpinWait.SpinUntil(() => page.AvailableBindings?.Count == 1, 5000));
            return (page, duplicate, context, service);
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

            public void Register() => InitializeDependencies();
        }

        /// <summary>A PLC whose addresses count 16-bit words ("D100") up to its last word; a double word takes two.</summary>
        private sealed class WordPlc : IDriverManagerInterface
        {
            private readonly uint _lastWord;

            public WordPlc(uint lastWord)
            {
                _lastWord = lastWord;
            }

            public string CalculateAddress(Equipment equipment, string startAddress, uint bitOffset, VariableTypes type, Driver driver) =>
                Address(Word(startAddress) + bitOffset / 16);

            public bool CalculateAddressOffset(Equipment equipment, string startAddress, string nextAddress, ref int bitOffset, VariableTypes type, Driver driver)
            {
                bitOffset = (int)(Word(nextAddress) - Word(startAddress)) * 16;
                return true;
            }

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

            private string Address(uint word) => word <= _lastWord ? "D" + word : string.Empty;

            private static uint Word(string address) => uint.Parse(address.Substring(1));
        }
    }
}
