namespace Bellero.UI.Shared.Defines
{
    /// <summary>
    /// File names and paths the designer shares between its start and its modules.
    /// </summary>
    public static class PathConstants
    {
        /// <summary>The docking layout saved in the user's local application data.</summary>
        public const string DockingLayoutFile = "DockingLayout.xml";

        /// <summary>The docking layout shipped as a resource, used when none is saved.</summary>
        public const string DefaultDockingLayout = "DefaultDockingLayoutFile.xml";

        /// <summary>The project file given on the command line, opened once the designer has started.</summary>
        public static string ProjectFilePathOpenedWithApplication { get; set; }
    }
}
