namespace Bellero.UI.Shared.Interfaces
{
    /// <summary>
    /// Names shared by the project explorer and the modules that add nodes to it.
    /// </summary>
    public static class ProjectExplorerConstants
    {
        /// <summary>The key under which the project explorer's view model manager is registered.</summary>
        public const string ProjectExplorerManagerKey = "ProjectExplorerViewModelManager";

        public const string ProjectExplorerToolbarHostRegion = "ProjectExplorerToolbarHostRegion";

        /// <summary>How many explorer nodes the loaded modules announce (sum of their projectexplorernodecount).</summary>
        public static int ProjectExplorerItemCount { get; set; }
    }
}
