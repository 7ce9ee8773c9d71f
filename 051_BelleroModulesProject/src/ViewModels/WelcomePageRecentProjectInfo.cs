using Bellero.Infrastructure.Constants;
using Bellero.Modules.Project.Models;

namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// A class to hold info about recent project.
    /// </summary>
    public class WelcomePageRecentProjectInfo
    {
        /// <summary>
        /// Gets or sets the command source from where the container is called,
        /// </summary>
        public IWelcomePageViewModel CommandSource { get; set; }

        /// <summary>
        /// Gets or sets the container info about the recnet project. 
        /// </summary>
        public Models.RecentProjectInfo RecentProjectInfo { get; set; }

        /// <summary>
        /// Clear the instances
        /// </summary>
        public void CleanUp()
        {
            // Only the command source reference is released; RecentProjectInfo is kept.
            this.CommandSource = null;
        }
    }
}
