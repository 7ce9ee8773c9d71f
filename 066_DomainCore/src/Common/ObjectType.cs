namespace Domain.Core.Common
{
    /// <summary>The kinds of project objects that explorers show and that navigation and notifications name.</summary>
    public enum ObjectType
    {
        ProjectDashboard,
        ApplicationFolder,
        ApplicationFolderSystem,
        ProjectSettingsExplorerItems
    }
}
