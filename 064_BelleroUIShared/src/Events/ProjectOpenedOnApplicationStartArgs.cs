namespace Bellero.UI.Shared.Events
{
    /// <summary>Published when the designer was started with a project file to open.</summary>
    public class ProjectOpenedOnApplicationStartArgs
    {
        public ProjectOpenedOnApplicationStartArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
