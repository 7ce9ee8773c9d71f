/*
 * Builds a merged modules configuration file for startup. GetModulesContent reads the base
 * Modules.config template, takes the first <module ...>...</module> block from every
 * Module*.config under the given directory, and splices those blocks into the template's <modules
 * /> placeholder. While doing so it sums each file's project explorer node count into
 * ProjectExplorerConstants. CreateTempModulesFile then writes the result to Modules.config in the
 * project cache root and returns that path.
 */
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Helpers;
using Bellero.UI.Shared.Interfaces;
using System;
using System.IO;
using System.Text;
using System.Threading;
using Bellero.Shared.Helpers;

namespace Bellero.Main
{
    public class ModulesConfigCreator
    {
        [CoverageExclude("This code will be called only when application is launched")]
        public string CreateModulesConfigFile(string modulesDirectory)
        {
            return CreateTempModulesFile(GetModulesContent(modulesDirectory));
        }

        [CoverageExclude("This code will be called only when application is launched")]
        private static string CreateTempModulesFile(StringBuilder stringBuilder)
        {
            //Cache dir need to be cleaned.
            var projectCacheRootPath = ProjectCachePathHelper.GetProjectCacheRootPath();
            var modulesFilePath = projectCacheRootPath + "Modules.config";
            //Added for cache clean. Some times there is no proper acces rights.So will wait until new times run.
            int tryCount = 0;
            // Makes up to three attempts, 300 ms apart; the third failure rethrows, so the caller
            // sees the last I/O exception.
            while (true)
            {
                try
                {
                    WriteModulesInfo(stringBuilder, modulesFilePath, projectCacheRootPath);
                    return modulesFilePath;
                }
                catch (Exception)
                {
                    tryCount++;
                    if (tryCount == 3)
                        throw;
                    Thread.Sleep(300);
                }
            }
        }

        /// <summary>
        /// Replaces any previous file and creates the cache directory when it is absent, before
        /// writing.
        /// </summary>
        private static void WriteModulesInfo(StringBuilder stringBuilder, string modulesFilePath, string projectCacheRootPath)
        {
            //If Modules.Config exist. Clean it.
            if (File.Exists(modulesFilePath))
                File.Delete(modulesFilePath);
            //If temp directory is not created.
            if (!Directory.Exists(projectCacheRootPath))
                Directory.CreateDirectory(projectCacheRootPath);
            //Than file should be created.
            using (FileStream stream = File.Create(modulesFilePath))
            {
                // GetBytes returns only the encoded text, so the BOM preamble requested by the
                // constructor is not written here.
                var encodedText = new UTF8Encoding(true).GetBytes(stringBuilder.ToString());
                stream.Write(encodedText, 0, encodedText.Length);
            }
        }

        [CoverageExclude("This code will be called only when application is launched")]
        private StringBuilder GetModulesContent(string modulesDirectory)
        {
            int explorerNodeCount = 0;
            string moduleTag = "<module ";
            string closeModuleTag = "</module>";
            String modules = "<modules>";
            string modulesEnd = "</modules>";
            // Resolved against the application base directory, not the current directory.
            string modulesText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules.config"));
            StringBuilder mainString = new StringBuilder();
            mainString.Append(modulesText);
            StringBuilder modulesPaths = new StringBuilder();
            modulesPaths.Append(modules + "\n");
            // The search is recursive, so module configs in nested folders are included;
            // Directory.GetFiles does not guarantee any order.
            var moduleConfigFiles = Directory.GetFiles(modulesDirectory, "Module*.config", SearchOption.AllDirectories);

            foreach (string file in moduleConfigFiles)
            {
                string moduleInfo = File.ReadAllText(file);
                int start = moduleInfo.IndexOf(moduleTag, StringComparison.OrdinalIgnoreCase);
                // finish is a length, not an index: with start 10 and the closing tag at 50, it is
                // 50 - 10 + 9 = 49 characters, ending just after </module>. Only the first module
                // element in each file is taken, and a file lacking either tag makes Substring
                // throw, which ends the whole merge.
                int finish = moduleInfo.IndexOf(closeModuleTag, StringComparison.OrdinalIgnoreCase) - start + closeModuleTag.Length;
                string moduleString = moduleInfo.Substring(start, finish);
                modulesPaths.Append(moduleString);
                modulesPaths.Append("\n");
                explorerNodeCount = explorerNodeCount + GetProjectExplorerCount(moduleInfo);
            }

            modulesPaths.Append(modulesEnd);
            // The template must contain exactly <modules />; otherwise Replace changes nothing and
            // no modules are added.
            mainString.Replace("<modules />", modulesPaths.ToString());
            // Publishes the summed count as shared static state.
            ProjectExplorerConstants.ProjectExplorerItemCount = explorerNodeCount;
            return mainString;
        }

        [CoverageExclude("This code will be called only when application is launched")]
        private int GetProjectExplorerCount(string moduleText)
        {
            int explorerNodeCount = 0;
            const string start = "<projectexplorernodecount>";
            const string end = "</projectexplorernodecount>";
            int startIndex = moduleText.IndexOf(start, StringComparison.OrdinalIgnoreCase);
            int endIndex = moduleText.IndexOf(end, StringComparison.OrdinalIgnoreCase);
            // Missing tags leave the count at 0; for example,
            // <projectexplorernodecount>4</projectexplorernodecount> gives 4.
            if (startIndex != -1 && endIndex != -1)
            {
                moduleText.Substring(startIndex + start.Length, endIndex - (startIndex + start.Length)).TryParseToInt32(out explorerNodeCount);
            }
            return explorerNodeCount;
        }
    }
}
