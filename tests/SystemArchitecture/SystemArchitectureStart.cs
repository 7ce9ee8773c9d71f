namespace Bellero.Tests.SystemArchitecture
{
    using System.Collections;
    using System.Reflection;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.TabManagement;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.SystemArchitecture;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using Bellero.UI.Shared.Interfaces;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.ProjectManagement;
    using Xunit;

    /// <summary>
    /// The designer as its start joins the system architecture module (its shipped type register, the domain services
    /// of App.RegisterTypes), a project of the shipped model open and the module's explorer branch in the project
    /// explorer, which is the current editor and hands the object changes on to its branches.
    /// </summary>
    internal sealed class SystemArchitectureStart
    {
        public IUIServiceProvider Provider { get; private set; }

        public StoreInfo Project { get; private set; }

        public SystemArchitectureExplorerItemViewModel Explorer { get; private set; }

        /// <summary>The project's drivers and equipment.</summary>
        public IDriverService Drivers => Provider.Resolve<IServiceClientFactory>().GetInstance<IDriverService>(Project);

        public static async Task<SystemArchitectureStart> StartAsync()
        {
            var start = new SystemArchitectureStart();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = start.Provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterSingleton<IDeviceInfo>(provider.GetDomainService<IDeviceInfo>); // as App.RegisterSharedServices
            provider.RegisterInstance<IApplicationService>(new NoDialogs());
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance<IBindingSelectorDialogManager>(new Selectors());
            var projectExplorer = new ProjectExplorer(provider);
            provider.RegisterInstance<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey, projectExplorer);
            StartModule(provider);
            start.Project = await CreateProjectAsync(provider);
            new ApplicationContext(events).SetCurrentEditor(projectExplorer);
            events.Subscribe<ObjectModifiedEventArgs>(projectExplorer.OnObjectModified);
            events.Publish(new ProjectCreatedEventArgs());
            start.Explorer = (SystemArchitectureExplorerItemViewModel)projectExplorer.ExplorerItemViewModels[0];
            return start;
        }

        /// <summary>
        /// The module's start; the view keys its screen controller shares are kept for the process (a second start would
        /// add them again), so those of an earlier test's start are dropped first.
        /// </summary>
        public static void StartModule(IUIServiceProvider provider)
        {
            ((IDictionary)typeof(SystemArchitectureScreenController).GetField("ViewCompositionKeys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            using (ShippedTypeRegister.InCurrentDirectory("SystemArchitecture", "SystemArchitectureTypeRegister.config"))
            {
                new SystemArchitectureModule(provider).OnInitialized(null);
            }
        }

        /// <summary>A new project from the shipped template, as the start page's create makes it (its target of the shipped panel model).</summary>
        internal static async Task<StoreInfo> CreateProjectAsync(IUIServiceProvider provider)
        {
            var projects = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            await projects.CreateProjectAsync(Assert.Single(projects.GetProjectTemplates("en-US")));
            return DomainServicesTests.OpenProject(provider);
        }

        /// <summary>The project explorer (051's needs WPF's dispatcher): it loads each branch added to it and hands the object changes on to them.</summary>
        private sealed class ProjectExplorer : ExplorerItemViewModelManagerBase, IProjectExplorerViewModelManager
        {
            public ProjectExplorer(IUIServiceProvider provider)
                : base(provider)
            {
            }

            public override ViewCompositionKey ExplorerViewCompositionKey => null;

            public override StoreInfo StoreInfo => DomainServicesTests.OpenProject(UiServiceProvider);

            public void AddChildViewModel(IProjectExplorerItemViewModel item)
            {
                ExplorerItemViewModels.Add((ExplorerItemViewModelBase)item);
                ((ExplorerItemViewModelBase)item).LoadData().Wait();
            }

            public void RemoveAllChild() => ExplorerItemViewModels.Clear();

            public void OnObjectModified(ObjectModifiedEventArgs args)
            {
                foreach (var item in ExplorerItemViewModels)
                {
                    ((IRequiresObjectModifiedNotification)item).OnObjectModifiedAsync(args).Wait();
                }
            }
        }

        /// <summary>
        /// The application's services without its dialogs, which the jobs here do not show. The message dialogs' service
        /// names WPF's window, so no object of it loads under Mono; the explorer, which requires one, gets an object
        /// that only stands in its place (a call to it would fail).
        /// </summary>
        private sealed class NoDialogs : IApplicationService
        {
            public IApplicationInfo ApplicationInfo => null;

            public IAboutBoxService AboutBoxService => null;

            public IStatusNotificationService StatusNotificationService => null;

            public Bellero.Core.CutCopyPaste.IClipboardService ClipboardService => null;

            public IDialogService DialogService => null;

            public IMessageDialogService MessageDialogService => System.Runtime.CompilerServices.Unsafe.As<IMessageDialogService>(new object());

            public IProgressService ProgressService => null;

            public IAppSettings AppSettings => null;
        }
    }
}
