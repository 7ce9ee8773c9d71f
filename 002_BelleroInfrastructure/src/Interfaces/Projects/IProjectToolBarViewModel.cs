#region Using Directives

using Microsoft.Practices.Prism.Commands;
using System;
using System.Threading.Tasks;

#endregion

namespace Bellero.Infrastructure.Interfaces.Projects
{
    /// <summary>
    /// Defines all the public functions and events
    /// </summary>
    public interface IProjectToolBarViewModel
    {
        /// <summary>
        /// Gets the CreateProjectCommand
        /// </summary>
        DelegateCommand CreateProjectCommand { get; }

        /// <summary>
        /// Gets the OpenProjectCommand
        /// </summary>
        DelegateCommand OpenProjectCommand { get; }

        /// <summary>
        /// Gets the OpenProjectFromRecentListCommand
        /// </summary>
        DelegateCommand<object> OpenProjectFromRecentListCommand { get; }

        /// <summary>
        /// Raised when the list of recently accessed projects changes, so listeners can refresh it.
        /// </summary>
        event EventHandler RecentAccessedProjectEvent;

        /// <summary>
        /// Handles the NonExistingProjectDeleteConfirmation
        /// </summary>
        /// <param name="projectName"> The name of the project file. </param>
        /// <returns>Gets is the dialog confirmed</returns>
        bool? NonExistingProjectDeleteConfirmation(string projectName);

        /// <summary>
        /// Handles the RemoveFromRecentList
        /// </summary>
        /// <param name="projectPath"> The selected project file. </param>
        void RemoveFromRecentList(string projectPath);

        /// <summary>
        /// Opens the given project file asynchronously; callers should await it before using the
        /// opened project.
        /// </summary>
        Task OpenProject(string projectFileName);
    }
}
