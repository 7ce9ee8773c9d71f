/*
 * Turns the script folders beside the running assembly into plain Lua files in a temporary folder
 * for this process, and lists the files that should be loaded into the cache ahead of time.
 * ExpansionFiles runs once per process: it clears the temporary folder, then hands each of the two
 * folder options from GetExpansionOptions to the shared LuaFileExpansion. GetPrepareAddCacheFiles
 * walks the same options again, pairing each encrypted source with its expanded output and
 * filtering it by the option's load and ignore lists. The expansion instance, the completion flag
 * and the lock are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Bellero.SharedInterfaces.Helper;
using Neo.IronLua;

namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    public class DecryptionAndExpansion
    {
        /// <summary>
        /// Static, so all instances share one expander.
        /// </summary>
        private static LuaFileExpansion expansion;
        /// <summary>
        /// Static and never reset, so expansion happens at most once per process.
        /// </summary>
        private static bool expansionCompleted;
        private readonly string CommonScriptsFolderName = @"CommonScripts\";
        private readonly string DesignTimeScriptsFolderName = @"DesignTimeScripts\";

        /// <summary>
        /// Entries are matched as substrings of a file's full directory path, not as whole folder
        /// names.
        /// </summary>
        private readonly string[] IgnoredFolders = new[]
                                                   {
                                                       "SupportParts"
                                                   };

        /// <summary>
        /// Compared exactly, and case-sensitively, with a file's name without extension; only these
        /// CommonScripts files are listed for caching ahead of time.
        /// </summary>
        private readonly string[] PreloadFileNames =
            {
                "CategoryDefinition",
                "GlobalPropertyDefinition",
                "LocationDefinition",
                "LocationValues",
                "PrivatePropertyDefinition",
                "PrivatePropertyValues",
                "PropertyDefinition",
                "PropertyValues",
                "Settings",
                "SpecificPropertyValues",
                "Colors",
                "ConfigurationByTarget",
                "View",
                "BTViewModel"
            };

        private readonly string TempFolderName = "luaeTemp";

        private static object lockObject;

        /// <summary>
        /// Lazy, so the process id is read once on first use; it keeps the temporary folders of
        /// separate processes apart.
        /// </summary>
        private Lazy<string> ProcessId = new Lazy<string>(() => Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));

        static DecryptionAndExpansion()
        {
            lockObject = new object();
            expansion = new LuaFileExpansion();
        }

        public virtual void DeleteTemporaryFiles()
        {
            bool isLocked = false;

            try
            {
                // TryEnter does not wait: if another thread holds the lock, nothing is deleted and
                // the call returns quietly.
                Monitor.TryEnter(lockObject, ref isLocked);

                if (isLocked)
                {
                    string expansionPath = GetTempPath();

                    if (Directory.Exists(expansionPath))
                    {
                        var directoryInfo = new DirectoryInfo(expansionPath);
                        // Read-only entries are cleared first because a recursive delete fails on
                        // read-only files.
                        ChangeReadonlyAttribute(directoryInfo);

                        directoryInfo.Delete(true);
                    }
                }
            }
            catch {
            }
            finally
            {
                if (isLocked)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        public virtual void ExpansionFiles()
        {
            if (expansionCompleted)
            {
                return;
            }

            // The flag is set before any work, so later calls return at once whether or not the
            // expansion below succeeds.
            expansionCompleted = true;

            // Deletes whatever an earlier expansion in this process left behind before writing
            // fresh output.
            DeleteTemporaryFiles();

            foreach (var path in GetExpansionOptions())
            {
                expansion.ExpansionFiles(path.InputPath, path.OutputPath);
            }
        }

        public virtual string GetCurrentPath()
        {
            // CodeBase is a file URI; LocalPath turns it into a file system path, and its
            // directory is the base for both script folders.
            var uri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(uri.LocalPath);
        }

        public virtual IEnumerable<ExpansionFilePaths> GetPrepareAddCacheFiles()
        {
            return GetPrepareAddCacheFiles(GetExpansionOptions());
        }

        public virtual string GetTempPath()
        {
            // For example, with process id 4120 this gives "<cache root>\luaeTemp4120".
            return Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), TempFolderName + ProcessId.Value);
        }

        public virtual bool IsExpansionCompleted()
        {
            return expansionCompleted;
        }

        public virtual void SetTempPath(Lua luaEngine)
        {
            var tempPath = GetTempPath();

            // The check keeps repeated calls from adding the same path twice, because every
            // wrapper instance calls this on its own engine.
            if (!luaEngine.StandardPackagesPath.Contains(tempPath))
            {
                luaEngine.StandardPackagesPath = luaEngine.StandardPackagesPath + ";" + tempPath;
            }
        }

        private void ChangeReadonlyAttribute(DirectoryInfo dirInfo)
        {
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // Assigning Normal clears every other attribute as well, not only ReadOnly.
                dirInfo.Attributes = FileAttributes.Normal;
            }

            // Files are handled first, then each subfolder recursively, so the whole tree is
            // writable before the recursive delete.
            foreach (var file in dirInfo.GetFiles())
            {
                if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    file.Attributes = FileAttributes.Normal;
                }
            }

            foreach (var subDir in dirInfo.GetDirectories())
            {
                ChangeReadonlyAttribute(subDir);
            }
        }

        /// <summary>
        /// Yields lazily, so every pass over the result builds new options and reads the current
        /// path again.
        /// </summary>
        private IEnumerable<ExpansionOption> GetExpansionOptions()
        {
            string basePath = GetCurrentPath();

            yield return new ExpansionOption
                         {
                             InputPath = Path.Combine(basePath, CommonScriptsFolderName),
                             OutputPath = Path.Combine(GetTempPath(), CommonScriptsFolderName),
                             LoadList = PreloadFileNames,
                             IgnoreFolderList = IgnoredFolders
                         };

            yield return new ExpansionOption
                         {
                             InputPath = Path.Combine(basePath, DesignTimeScriptsFolderName),
                             OutputPath = Path.Combine(GetTempPath(), DesignTimeScriptsFolderName),
                             LoadList = new[] { string.Empty },
                             IgnoreFolderList = new[] { string.Empty }
                         };
        }

        private IEnumerable<ExpansionFilePaths> GetPrepareAddCacheFiles(IEnumerable<ExpansionOption> paths)
        {
            foreach (var path in paths)
            {
                // Maps each source to its expanded copy in the same way LuaFileExpansion does,
                // e.g. "<base>\CommonScripts\A\Settings.luae" becomes
                // "<temp>\CommonScripts\A\Settings.lua".
                var fileList = Directory.GetFiles(path.InputPath, "*.luae", SearchOption.AllDirectories)
                                        .Select(x => new ExpansionFilePaths
                                                     {
                                                         EncryptFilePath = x,
                                                         DecryptFilePath = Path.ChangeExtension(x.Replace(path.InputPath, path.OutputPath), "lua")
                                                     })
                                        .ToList();

                foreach (var file in fileList)
                {
                    // With a load list, only files whose bare name is in it are kept.
                    if (!string.IsNullOrEmpty(path.LoadList[0]))
                    {
                        if (path.LoadList.Where(x => Path.GetFileNameWithoutExtension(file.EncryptFilePath) == x).ToList().Any() == false)
                        {
                            continue;
                        }
                    }

                    // A file is dropped when any ignored name appears anywhere in its directory
                    // path, for example under a "SupportParts" subfolder.
                    if (!string.IsNullOrEmpty(path.IgnoreFolderList[0]))
                    {
                        if (path.IgnoreFolderList.Where(x => Path.GetDirectoryName(file.EncryptFilePath).Contains(x)).ToList().Any())
                        {
                            continue;
                        }
                    }

                    yield return file;
                }
            }
        }
    }
}
