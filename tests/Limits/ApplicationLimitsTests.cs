namespace Bellero.Tests.Limits
{
    using System;
    using System.Collections.Generic;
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
            // A model the catalogue does not hold has no limits; the shipped model has its model file's.
            await WithTarget("HMIST6400", async (provider, project, limits, catalogue) =>
            {
                Assert.Equal(new[] { 0, 0, 0 }, new[] { limits.GetVariableMaxLimit(), limits.ObjectPerScreen, limits.Popups });

                var targets = provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project);
                await targets.ChangeTargetAsync("HMIST6", "HMIST6500", new TargetResolution(1024, 600));

                // The target takes the model's description from the catalogue (what the driver steps read of it).
                Assert.Equal(new[] { "COM1", "Ethernet1" }, (await targets.GetCurrentTargetAsync()).TargetDeviceInfo.Ports);

                Assert.Equal(new[] { catalogue["NoOfVariables"], catalogue["NumberOfObjectsPerPage"], catalogue["NumberOfPopups"], 255 },
                    new[] { limits.GetVariableMaxLimit(), limits.ObjectPerScreen, limits.Popups, limits.DefaultLimits.RangeConverter });
                Assert.True(limits.GetVariableMaxLimit() > 1 && limits.ObjectPerScreen > 1 && limits.Popups > 0);
            });
        }

        [Fact]
        public async Task TheUsersVariableLimitTakesOverTheTargetsInTheDuplicateLimits()
        {
            await WithTarget("HMIST6500", async (provider, project, limits, catalogue) =>
            {
                var factory = provider.Resolve<IServiceClientFactory>();
                await factory.GetInstance<IVariableService>(project).AddRangeAsync(new List<Variable> { new Variable { UniqueId = Guid.NewGuid(), Name = "Motor1" } }, new AddOperationOptions());
                Assert.Equal(catalogue["NoOfVariables"] - 1, (await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid())).Variables);

                limits.UserDefinedLimits = new UserDefinedLimits { Variables = 10 };

                Assert.Equal(9, (await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid())).Variables);
            });
        }

        /// <summary>A project whose target is a model of the shipped catalogue's series, and the limits of the catalogue's model.</summary>
        private static async Task WithTarget(string model, Func<IUIServiceProvider, StoreInfo, IApplicationLimits, IDictionary<string, int>, Task> test)
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            await ((IServiceBase)provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project))
                .AddRangeAsync(new List<Target> { new Target { Series = "HMIST6", Model = model } }, new AddOperationOptions());

            await test(provider, project, provider.Resolve<IServiceClientFactory>().GetInstance<IApplicationLimits>(), provider.GetDomainService<ITargetProvider>().GetTargetDeviceInfo("HMIST6", "HMIST6500").Limits);
        }
    }
}
