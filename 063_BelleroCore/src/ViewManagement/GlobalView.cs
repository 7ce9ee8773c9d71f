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
    public class GlobalViewNavigationInfo : BindableBase
    {
        public GlobalViewNavigationInfo(ICommand command, GlobalView globalView, string resourceAssembly, string titleKey)
        {
            NavigateToGlobalViewCommand = command ?? throw new ArgumentNullException(nameof(command));
            GlobalView = globalView;
            ResourceAssembly = resourceAssembly;
            TitleKey = titleKey;
        }

        public ICommand NavigateToGlobalViewCommand { get; }

        public GlobalView GlobalView { get; }

        public string ResourceAssembly { get; }

        public string TitleKey { get; }

        /// <summary>The entry's caption in the current application language.</summary>
        public string Title => Localization.LocalizationTextProvider.Default.GetLocalizedText(ResourceAssembly, TitleKey);

        /// <summary>Tells the menu to show <see cref="Title"/> again, after the application language changed.</summary>
        public void OnLanguageChanged() => RaisePropertyChanged(nameof(Title));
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
