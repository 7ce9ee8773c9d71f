namespace Bellero.Tests.Limits
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Duplicate;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.TargetManagement;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// The designer's domain services hold the project's limits: the recipe editors open on them, the target's come from
    /// the panel catalogue's model of the project's target (again after a target change), and the user's take over.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ApplicationLimitsTests
    {
        [Fact]
        public void TheFamilyEditorOpensOnTheDesignersLimits()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance<IBindingSelectorDialogManager>(new Selectors());
            using (ShippedTypeRegister.InCurrentDirectory("Recipe", "RecipeTypeRegister.config"))
            {
                // The recipe module's start reads its type register first (its screen controller keeps its view keys
                // for the process, so the module starts once a run: RecipeModuleStartTests); the editor comes from its key.
                var familyEditor = provider.LoadConfiguration("RecipeTypeRegister").First(k => k.ViewKey == "FamilyEditorView");

                Assert.IsType<FamilyEditorViewModel>(provider.Resolve<object>(familyEditor.ViewModelKey));
            }
        }

        [Fact]
        public async Task TheTargetsLimitsComeFromItsModelAndFollowATargetChange()
        {
            await WithCatalogue(async (provider, project, limits) =>
            {
                Assert.Equal(new[] { 2000, 100, 4, 255 }, new[] { limits.GetVariableMaxLimit(), limits.ObjectPerScreen, limits.Popups, limits.DefaultLimits.RangeConverter });

                await provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project).ChangeTargetAsync("SP5000", "SP5500WA", new TargetResolution(800, 480));

                Assert.Equal(new[] { 4000, 200, 8 }, new[] { limits.GetVariableMaxLimit(), limits.ObjectPerScreen, limits.Popups });
            });
        }

        [Fact]
        public async Task TheUsersVariableLimitTakesOverTheTargetsInTheDuplicateLimits()
        {
            await WithCatalogue(async (provider, project, limits) =>
            {
                var factory = provider.Resolve<IServiceClientFactory>();
                await factory.GetInstance<IVariableService>(project).AddRangeAsync(new List<Variable> { new Variable { UniqueId = Guid.NewGuid(), Name = "Motor1" } }, new AddOperationOptions());
                Assert.Equal(1999, (await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid())).Variables);

                limits.UserDefinedLimits = new UserDefinedLimits { Variables = 10 };

                Assert.Equal(9, (await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid())).Variables);
            });
        }

        private static async Task WithCatalogue(Func<IUIServiceProvider, StoreInfo, IApplicationLimits, Task> test)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceInfo");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "HMIDeviceInfo.xml"), "<RuntimeDevices><RuntimeSeries Name=\"SP5000\"><Models Name=\"SP5000Models\" /></RuntimeSeries></RuntimeDevices>");
                File.WriteAllText(Path.Combine(folder, "SP5000Models.xml"), "<Models>" + Model("SP5400WA", 2000, 100, 4) + Model("SP5500WA", 4000, 200, 8) + "</Models>");
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var project = DomainServicesTests.OpenProject(provider);
                await ((IServiceBase)provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project))
                    .AddRangeAsync(new List<Target> { new Target { Series = "SP5000", Model = "SP5400WA" } }, new AddOperationOptions());

                await test(provider, project, provider.Resolve<IServiceClientFactory>().GetInstance<IApplicationLimits>());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Model(string name, int variables, int objectsPerPage, int popups) =>
            $"<Model Name=\"{name}\"><Modules><Module Name=\"Variables\"><Feature Name=\"NoOfVariables\" Limit=\"{variables}\" /></Module>" +
            $"<Module Name=\"GraphicalPanels\"><Feature Name=\"NumberOfObjectsPerPage\" Limit=\"{objectsPerPage}\" /><Feature Name=\"NumberOfPopups\" Limit=\"{popups}\" /></Module></Modules></Model>";
    }
}
