/*
 * Keeps a most-recently-used list of project files, stored as XML in the local application data
 * folder. The constructor loads the list once. ConfigureRecentProjectList moves a known path to
 * the front, or evicts an entry when the list is full and adds the new one at the front, then
 * writes the whole list to disk. RemoveRecentProject changes only the list in memory, so
 * SaveRecentProjectList must be called to persist it.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Logging.Services;
    using Bellero.Modules.Project.Models;

    public class RecentProjectManager : IRecentProjectManager
    {
        /// <summary>
        /// Never null after the constructor, because LoadRecentProjectList falls back to an empty
        /// list; index 0 is the most recent entry.
        /// </summary>
        private List<Models.RecentProjectInfo> recentProjectList;

        /// <summary>
        /// A new entry displaces an old one only when the list holds exactly this many entries.
        /// </summary>
        private readonly int MaxRecentProjectCount = 10;

        private readonly string RecentProjectListFileName = "RecentProjectList.xml";

        public RecentProjectManager()
        {
            //loading 
            LoadRecentProjectList();
        }

        /// <summary>
        /// A path that is null, empty or names no existing file is ignored, and nothing is saved.
        /// Matching uses the exact ProjectLocation string.
        /// </summary>
        public void ConfigureRecentProjectList(string projectPath)
        {
            if (!string.IsNullOrEmpty(projectPath))
            {
                if (File.Exists(projectPath))
                {
                    Models.RecentProjectInfo recentProjectInfo = FindProjectInfoFromProjectPath(projectPath);
                    if (recentProjectInfo == null)
                    {
                        // Eviction runs before the insert so a full list stays at ten; with nine
                        // entries nothing is removed and the list grows to ten.
                        Models.RecentProjectInfo entryToRemove = GetRecentProjectEntryToRemove();
                            
                        if (entryToRemove != null && recentProjectList.Contains(entryToRemove))
                        {
                            recentProjectList.Remove(entryToRemove);
                        }

                        // The name is the file name without its extension, so Line1.proj becomes
                        // Line1.
                        recentProjectInfo = new Models.RecentProjectInfo();
                        recentProjectInfo.ProjectName = Path.GetFileNameWithoutExtension(projectPath);
                        recentProjectInfo.ProjectLocation = projectPath;
                    }
                    else
                    {
                        // A known entry is taken out and reinserted at index 0, so its pinned
                        // state and the list length stay the same.
                        if (recentProjectList != null && recentProjectList.Contains(recentProjectInfo))
                        {
                            this.recentProjectList?.Remove(recentProjectInfo);
                        }
                    }

                    this.recentProjectList?.Insert(0, recentProjectInfo);

                    //saving project list to the local application data folder
                    SaveRecentProjectList();
                }
            }
        }

        public List<Models.RecentProjectInfo> GetRecentProjectList()
        {
            return recentProjectList;
        }

        public void RemoveRecentProject(Models.RecentProjectInfo projectInfo)
        {
            if (recentProjectList != null && recentProjectList.Contains(projectInfo))
            {
                recentProjectList.Remove(projectInfo);
            }
        }

        public void SaveRecentProjectList()
        {
            if (this.recentProjectList != null)
            {
                // ToList hands over a copy whose runtime type, List<RecentProjectInfo>, is the
                // type DataDeserialize reads back. An empty list still gives non-empty XML, so it
                // is written too.
                string data = this.DataSerialize(this.recentProjectList.ToList());
                if (!string.IsNullOrEmpty(data))
                    this.SaveRecentProjectList(data);
            }
        }

        private List<Models.RecentProjectInfo> DataDeserialize(string xmlData)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Models.RecentProjectInfo>));
            return (List<Models.RecentProjectInfo>)xmlSerializer.Deserialize(new StringReader(xmlData));
        }

        private string DataSerialize(object recentProjectsList)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(recentProjectsList.GetType());
            var writer = new StringWriter();
            xmlSerializer.Serialize(writer, recentProjectsList);

            return writer.ToString();
        }

        /// <summary>
        /// Returns the first entry whose ProjectLocation equals the path under an ordinal,
        /// case-sensitive comparison, or null if none does.
        /// </summary>
        private Models.RecentProjectInfo FindProjectInfoFromProjectPath(string projectPath)
        {
            Models.RecentProjectInfo result = null;

            if (recentProjectList != null && recentProjectList.Count > 0)
            {
                foreach (Models.RecentProjectInfo projectInfo in recentProjectList)
                {
                    if (projectInfo.ProjectLocation.Equals(projectPath))
                    {
                        result = projectInfo;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks an entry only when the list is at the cap. It scans from the end and takes the
        /// oldest unpinned entry; if every entry is pinned, it takes the last one. Example: ten
        /// entries with indices 8 and 9 pinned gives index 7, and ten pinned entries give index 9.
        /// </summary>
        private Models.RecentProjectInfo GetRecentProjectEntryToRemove()
        {
            Models.RecentProjectInfo result = null;

            if (this.recentProjectList != null && this.recentProjectList.Count == this.MaxRecentProjectCount)
            {

                if (this.recentProjectList.Where(x => x.IsPinned).Count() == this.recentProjectList.Count())
                {
                    result = this.recentProjectList.Count > 0 ? this.recentProjectList[this.recentProjectList.Count - 1] : null;
                }
                else
                {
                    for (int i = this.recentProjectList.Count - 1; i >= 0; i--)
                    {
                        Models.RecentProjectInfo projectInfoToRemove = this.recentProjectList[i];

                        if (!projectInfoToRemove.IsPinned)
                        {
                            result = projectInfoToRemove;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Any failure while reading or deserializing deletes the file, and the list starts out
        /// empty.
        /// </summary>
        private void LoadRecentProjectList()
        {
            string localApplicationDataFolder = ResourceHelper.GetLocalApplicationDataFolder();
            string fileName = Path.Combine(localApplicationDataFolder, this.RecentProjectListFileName);

            //read the xml into a list
            if (File.Exists(fileName))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(fileName);
                    recentProjectList = this.DataDeserialize(xmlDoc.OuterXml);
                }
                catch
                {
                    //eat any exceptions
                    //if exception, delete the file as the xml is probably corrupt
                    File.Delete(fileName);
                }
            }

            if (this.recentProjectList == null)
                this.recentProjectList = new List<Models.RecentProjectInfo>();

        }

        /// <summary>
        /// Removes any existing file first, then parses the XML and saves it. Parse or write errors
        /// are logged, not thrown.
        /// </summary>
        private void SaveRecentProjectList(string xml)
        {
            string fileName = Path.Combine(ResourceHelper.GetLocalApplicationDataFolder(), RecentProjectListFileName);
            if (File.Exists(fileName))
                File.Delete(fileName);

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                xmlDoc.Save(fileName);
            }
            catch (System.Exception ex)
            {
                LogService.LogError(ex);
            }
        }
    }
}
