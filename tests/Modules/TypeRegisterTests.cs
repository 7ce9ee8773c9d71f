namespace Bellero.Tests.Modules
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.Project;
    using Bellero.Modules.Project.ViewModels;
    using Bellero.UI.Shared.Common;
    using Bellero.UI.Shared.Interfaces;
    using Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// A designer module takes its screen controller's view keys and the registrations of its views and view models from
    /// the type register that ships with 058 (<c>Modules/&lt;Name&gt;/&lt;Name&gt;TypeRegister.config</c>), which the
    /// module start reads through the app setting that names it.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class TypeRegisterTests
    {
        [Fact]
        public void TheProjectModuleShowsTheExplorerThatItsTypeRegisterNames()
        {
            var (provider, events, views) = Start();

            using (ShippedTypeRegister.InCurrentDirectory("Project", "ProjectTypeRegister.config"))
            {
                new ProjectModule(provider, events).OnInitialized(null);
            }

            events.Publish(new ProjectCreatingEventArgs());
            events.Publish(new ProjectCreatedEventArgs());

            // The key names the explorer's view model by the name under which every module adds its branch to it.
            var explorer = provider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey);
            Assert.IsType<ProjectExplorerViewModel>(explorer);
            Assert.Same(explorer, provider.Resolve<object>("ProjectExplorerViewModelManager"));
            Assert.Equal(new[] { "remove WelcomePageView/WelcomePageViewModel False", "tool ProjectExplorerView/ProjectExplorerViewModelManager False" }, views.Calls);
        }

        [Fact]
        public void AKeyNamingNoListStopsTheModuleStart()
        {
            var (provider, events, _) = Start();

            using (ShippedTypeRegister.InCurrentDirectory("Project", "ProjectTypeRegister.config", k => k.SetAttributeValue("list", "ProjectLoads")))
            {
                var error = Assert.Throws<InvalidOperationException>(() => new ProjectModule(provider, events).OnInitialized(null));
                Assert.Contains("'ProjectLoads'", error.Message);
            }
        }

        private static (IUIServiceProvider, EventManagerImpl, Views) Start()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = Bellero.Tests.DomainLayer.DomainServicesTests.StartDesigner(events);
            var views = new Views();
            provider.RegisterInstance<IViewManager>(views);
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance<IStartPageManager>(new StartPageManager(provider));
            return (provider, events, views);
        }
    }

    /// <summary>
    /// Puts a module's shipped type register where the app setting of the tests (tests/App.config) points, relative to
    /// the current directory as the designer's start has it. Views are WPF, which does not load under Mono: their
    /// registrations (the ones named as a view key) are left out of the copy.
    /// </summary>
    internal sealed class ShippedTypeRegister : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly string _directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        private ShippedTypeRegister(string module, string fileName, Action<XElement> editFirstKey)
        {
            var typeRegister = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", module, fileName));
            var viewKeys = typeRegister.Descendants("viewCompositionKey").Select(k => (string)k.Attribute("viewKey")).ToList();
            editFirstKey?.Invoke(typeRegister.Descendants("viewCompositionKey").First());
            typeRegister.Descendants("register").Where(r => viewKeys.Contains((string)r.Attribute("name"))).Remove();
            typeRegister.Save(Path.Combine(Directory.CreateDirectory(Path.Combine(_directory, "Modules", module)).FullName, fileName));
            Directory.SetCurrentDirectory(_directory);
        }

        /// <param name="editFirstKey">Changes the first view key of the copy.</param>
        public static ShippedTypeRegister InCurrentDirectory(string module, string fileName, Action<XElement> editFirstKey = null) =>
            new ShippedTypeRegister(module, fileName, editFirstKey);

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previousDirectory);
            Directory.Delete(_directory, true);
        }
    }
}
