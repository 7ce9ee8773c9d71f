namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Lets modules set the project name shown in the main window title.
    /// </summary>
    public interface IProjectTitleName
    {
        /// <summary>
        /// Sets the project ShellViewModel title.
        /// </summary>
        /// <param name="projectTitleName">Name of the project title.</param>
        void SetProjectTitle(string projectTitleName);
    }
}
