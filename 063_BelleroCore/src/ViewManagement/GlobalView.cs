using System;
using System.Windows.Input;

namespace Bellero.Core.ViewManagement
{
    /// <summary>The tool views that the shell's views menu opens.</summary>
    public enum GlobalView
    {
        Empty,
        ActivityLog,
        BackupRecovery,
        CrossReference,
        Definition,
        Events,
        EventsView,
        FeedbackZone,
        FixedResourcesExplorer,
        LeftSideMenu,
        Navbar,
        ObjectListView,
        ProjectExplorer,
        Properties,
        PropertyInspector,
        QualityCheckView,
        ToolBox,
        Toolbox,
        ToolChestView,
        Toolchest,
        ViewRenderController
    }

    /// <summary>An entry of the views menu: the command that opens the view, and its title in a resource assembly.</summary>
    public class GlobalViewNavigationInfo
    {
        public GlobalViewNavigationInfo(ICommand command, GlobalView globalView, string resourceAssembly, string titleKey)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            GlobalView = globalView;
            ResourceAssembly = resourceAssembly;
            TitleKey = titleKey;
        }

        public ICommand Command { get; }

        public GlobalView GlobalView { get; }

        public string ResourceAssembly { get; }

        public string TitleKey { get; }
    }
}

namespace Bellero.Core.ViewManagement
{
    /// <summary>The shell's views menu: the modules register the tool views it opens.</summary>
    public interface IGlobalViewNavigationService
    {
        void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo);

        /// <summary>Empties the menu, the given view excepted.</summary>
        void RemoveAllGlobalViewNavigation(GlobalView defaultView);

        void ShowGlobalView(GlobalView view);
    }
}
