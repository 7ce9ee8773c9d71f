namespace Bellero.Tests.Project
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Duplicate;
    using Bellero.Modules.Project.ViewModels;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// 051's application-limits dialog, as its screen controller opens it from 058's type register (the key
    /// <c>ApplicationLimitViewModel</c>) on a project of the catalogue's panel: it shows the panel's defaults, its OK makes
    /// the user's limits the project's (the variable duplicate wizard refuses past them, a save and reopen keeps them), its
    /// Cancel leaves the limits as they were.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ApplicationLimitDialogTests
    {
        [Fact]
        public async Task TheDialogOpensWithTheDefaultsOfTheProjectsPanel()
        {
            var dialog = OpenDialog(await CreateFromTemplate());

            // The catalogue's panel is an Aurora: the dialog's defaults and maximums for that type, the range converters' 255.
            Assert.Equal(new[] { 32768, 255, 32767, 16384, 600, 7200 }, new[] { dialog.VariableLimit, dialog.RangeLimit, dialog.LanguageTextLimit, dialog.LocalVariablesInProjectMax, dialog.LocalVariablesPerScreenMax, dialog.LocalVariablesLoadingMax });
            Assert.Equal(new[] { false, true, true }, new[] { dialog.EnableVariableLimit, dialog.EnableLanguageTextLimit, dialog.CheckNumberOfGraphicObjects });
        }

        [Fact]
        public async Task OkWithALowerVariableLimitMakesItTheProjectsAndASaveKeepsIt()
        {
            var provider = await CreateFromTemplate();
            var project = DomainServicesTests.OpenProject(provider);
            var factory = provider.Resolve<IServiceClientFactory>();
            var variables = factory.GetInstance<IVariableService>(project);
            await variables.AddRangeAsync(new List<Variable> { new Variable { UniqueId = Guid.NewGuid(), Name = "Speed", DataType = "INT" } }, new AddOperationOptions());
            var dialog = OpenDialog(provider);
            var closed = false;
            dialog.RequestCloseDialog += (_, __) => closed = true;

            dialog.VariableLimit = 1;
            dialog.OkCommand.Execute(null);

            Assert.True(closed);
            Assert.Equal(1, factory.GetInstance<IApplicationLimits>().GetVariableMaxLimit());
            var duplicate = new VariableDuplicateContext(variables, project)
            {
                NumberOfDuplicates = 1,
                PageRequest = new PageRequest(0, 100, null, null),
                Range = new RangeCollection { new Range(0, 0) },
                Limits = await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid())
            };
            await duplicate.InitializeAsync(factory);
            Assert.False(await new VariableDuplicateStartViewModel { DuplicateContext = duplicate }.MoveNextAsync());

            var projects = factory.GetInstance<IProjectService>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + provider.Resolve<IAppEnvService>().ProjectFileExtension);
            try
            {
                await projects.SaveProjectAsync(path, false);
                await projects.CloseProjectAsync();
                await projects.OpenProjectAsync(path, null, null, null, false);

                Assert.Equal(1, OpenDialog(provider).VariableLimit);
            }
            finally
            {
                projects.UnlockFile();
                File.Delete(path);
            }
        }

        [Fact]
        public async Task CancelLeavesTheLimitsAsTheyWere()
        {
            var provider = await CreateFromTemplate();
            var dialog = OpenDialog(provider);
            dialog.VariableLimit = 1;
            dialog.RangeLimit = 2;

            Assert.True(dialog.OnClosing());

            Assert.Null(provider.Resolve<IServiceClientFactory>().GetInstance<IApplicationLimits>().UserDefinedLimits);
            var again = OpenDialog(provider);
            Assert.Equal(new[] { 32768, 255 }, new[] { again.VariableLimit, again.RangeLimit });
        }

        /// <summary>
        /// The dialog as 051's screen controller opens it: the view model of its on-demand key in the shipped type register,
        /// resolved as the dialog service's <c>ScreenControllerBase.CreateViewInfo</c> resolves it (its view is WPF).
        /// </summary>
        private static ApplicationLimitViewModel OpenDialog(IUIServiceProvider provider)
        {
            using (ShippedTypeRegister.InCurrentDirectory("Project", "ProjectTypeRegister.config"))
            {
                var key = provider.LoadConfiguration("ProjectTypeRegister").First(k => k.List == "OnDemandLoad" && k.ViewModelKey == "ApplicationLimitViewModel");
                return Assert.IsType<ApplicationLimitViewModel>(provider.Resolve<object>(key.ViewModelKey));
            }
        }

        /// <summary>The designer with a new project from the shipped template (its target the catalogue's panel), as the start page creates it.</summary>
        private static async Task<IUIServiceProvider> CreateFromTemplate()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            new ApplicationContext(events);
            var projects = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            await projects.CreateProjectAsync(Assert.Single(projects.GetProjectTemplates("en-US")));
            return provider;
        }
    }
}
