/*
 * Keeps the recent-projects list: updating it for a project path, removing an entry, reading the
 * list and saving it.
 */
using Bellero.Modules.Project.Models;
using System.Collections.Generic;

namespace Bellero.Modules.Project.ViewModels
{
    public interface IRecentProjectManager
    {
        void RemoveRecentProject(Models.RecentProjectInfo projectInfo);
        List<Models.RecentProjectInfo> GetRecentProjectList();
        void ConfigureRecentProjectList(string projectPath);
        void SaveRecentProjectList();
    }
}
