/*
 * Starts the project module on a designer whose view manager and global menu are recording fakes,
 * then checks what the module does once a project is created: the splash progress it reports, the
 * menu entry it registers and the explorer tool it docks, first on its own and then from that
 * entry. A second test builds patch commands for the project settings through the settings
 * explorer item. A plain setting is written at once and wrapped in a command that is not undoable,
 * while a script setting yields another kind of command and still reads 0 once that command is
 * built.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.Project;
    using Bellero.Modules.Project.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.ProjectManagement;
    using Domain.Core.PropertySystem;
    using Unity;
    using Xunit;

    /// <summary>
    /// The project module, as the module catalog starts it (every other module of the designer depends on it), and the
    /// edits of the project settings in the property inspector.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ProjectModuleTests
    {
        [Fact]
        public void TheProjectExplorerOpensWithAProjectAndFromItsMenuEntry()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var views = new Views();
            // The view manager, menu and start page manager are registered as instances on the
            // provider the module is given, so the module reaches the recording fakes through it.
            provider.RegisterInstance<IViewManager>(views);
            var menu = new Menu();
            provider.RegisterInstance<IGlobalViewNavigationService>(menu);
            provider.RegisterInstance<IStartPageManager>(new StartPageManager(provider));
            double progress = 0;
            // Each published progress overwrites the variable, so only the last value reported is
            // checked; for example, if 5 and then 10 were published, progress ends at 10.
            events.Subscribe<SplashProgressUpdateEventArgs>(e => progress = e.ProgressValue);

            // The copied type register lives in a temporary directory that is current only inside
            // this block; disposing it restores the previous directory and deletes the copy, so
            // the module has to read it during OnInitialized.
            using (ShippedTypeRegister.InCurrentDirectory("Project", "ProjectTypeRegister.config"))
            {
                new ProjectModule(provider, events).OnInitialized(null);
            }

            // Creating a project is what docks the explorer tool here, recorded with the
            // user-activated flag False.
            events.Publish(new ProjectCreatedEventArgs());
            // The module must have registered its entry under LeftSideMenu, or the indexer throws
            // KeyNotFoundException.
            var entry = menu.Entries[GlobalView.LeftSideMenu];
            // Running the entry's command docks the same tool again, this time recorded as
            // user-activated, which gives the second expected call.
            entry.NavigateToGlobalViewCommand.Execute(null);

            Assert.Equal(10, progress);
            Assert.Equal("TAB_PROJECTEXPLORER_TITLE", entry.TitleKey);
            Assert.Equal(new[]
            {
                "tool ProjectExplorerView/ProjectExplorerViewModelManager False",
                "tool ProjectExplorerView/ProjectExplorerViewModelManager True"
            }, views.Calls);
        }

        [Fact]
        public async Task ASettingIsAppliedAtOnceButAScriptSettingBecomesAnUndoableStep()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var services = provider.Resolve<IServiceClientFactory>();
            var explorer = new ProjectSettingExplorerItemViewModel(provider, services);
            var settings = services.GetInstance<IProjectService>().GetProjectSettings();
            // Builds the patch parameters for one property of the settings object, with the value
            // keyed by the object's UniqueId, so each call edits only that object.
            ApplyPatchParams Edit(string name, object value) =>
                new ApplyPatchParams(new List<PropertyObject> { settings }, name, new Dictionary<Guid, object> { { settings.UniqueId, value } });

            var hint = await explorer.CreatePatchCommandAsync(Edit("PasswordHint", "my pet")).ConfigureAwait(false);
            var fontSize = await explorer.CreatePatchCommandAsync(Edit("Scripts.FontSize", 14)).ConfigureAwait(false);

            // A NonUndoCommand, together with the hint already present in the settings, shows that
            // the change went straight through without an undoable step.
            Assert.IsType<NonUndoCommand>(hint);
            Assert.Equal("my pet", settings.PasswordHint);
            Assert.NotNull(fontSize);
            // The font size instead yields a command of another type, and the setting still reads
            // 0 after that command is built.
            Assert.IsNotType<NonUndoCommand>(fontSize);
            Assert.Equal(0, settings.Scripts.FontSize);
        }

        /// <summary>
        /// Registering a second entry for the same view replaces the first, removing clears every
        /// entry whatever default view is passed, and showing a view does nothing.
        /// </summary>
        private sealed class Menu : IGlobalViewNavigationService
        {
            public Dictionary<GlobalView, GlobalViewNavigationInfo> Entries { get; } = new Dictionary<GlobalView, GlobalViewNavigationInfo>();

            public void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo) =>
                Entries[globalView] = globalViewNavigationInfo;

            public void RemoveAllGlobalViewNavigation(GlobalView defaultView) => Entries.Clear();

            public void ShowGlobalView(GlobalView view)
            {
            }
        }

        /// <summary>Records the tools the controller shows; every key already has its view.</summary>
        private sealed class Views : IViewManager
        {
            /// <summary>
            /// Each docked tool adds one line made of "tool", the view composition key and the
            /// user-activated flag, for example "tool
            /// ProjectExplorerView/ProjectExplorerViewModelManager True" for a tool docked from the
            /// menu.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public IList<ViewInfo> Documents { get; } = new List<ViewInfo>();

            public void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false) =>
                Calls.Add($"tool {toolViewInfo.ViewCompositionKey} {userActivated}");

            public void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null)
            {
            }

            public void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null)
            {
            }

            /// <summary>
            /// Builds a fresh ViewInfo that carries only the requested key, with nothing else set.
            /// </summary>
            public ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey) => new ViewInfo { ViewCompositionKey = viewCompositionKey };

            public void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true)
            {
            }

            public void RemoveTool(ViewCompositionKey viewCompositionKey)
            {
            }

            public void RemoveViewInRegion(RegionViewCompositionKey regionViewCompositionKey)
            {
            }

            public void RemoveViewInRegion(string regionName)
            {
            }

            public void RefreshApplicableTools()
            {
            }

            public void ClearViews()
            {
            }
        }
    }
}
