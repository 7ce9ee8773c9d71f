using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Bellero.Infrastructure.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// Helper class to handle context menu.
    /// </summary>
    public static class ContextMenuHelper
    {
        #region field

        /// <summary>
        /// Sub directory.
        /// </summary>
        private const string SubDirectory = "ContextMenu";

        #endregion field

        #region method

        /// <summary>
        /// Load context menu configuration.
        /// </summary>
        /// <param name="assembly">The source assembly.</param>
        /// <param name="directory">The local directory.</param>
        /// <param name="fileName">The configuration file name.</param>
        /// <param name="forceReplace">Whether the local file is replaced by the resource file.</param>
        /// <returns>Context menu configuration.</returns>
        public static ContextMenuConfiguration LoadConfiguration(Assembly assembly, string directory, string fileName, bool forceReplace)
        {
            ContextMenuConfiguration configuration = null;
            try
            {
                var path = Path.Combine(directory, fileName);
                // Only CanAccess and FileNotFound are handled. Any other state leaves the result
                // null.
                var state = ResourceHelper.IsFileAccessible(path);
                switch (state)
                {
                    case FileState.CanAccess:
                        // forceReplace overwrites the local copy with the embedded resource,
                        // discarding local edits.
                        if (forceReplace)
                        {
                            ResourceHelper.CopyFromResourceFileToLocalFile(assembly, fileName, path);
                        }
                        configuration = Deserialize(path);
                        break;
                    case FileState.FileNotFound:
                        // On first use the embedded resource is extracted, then read from disk.
                        ResourceHelper.CopyFromResourceFileToLocalFile(assembly, fileName, path);
                        configuration = Deserialize(path);
                        break;
                }
            }
            catch (Exception)
            {
                // not handled, swallowed
            }

            // Any copy or XML error is swallowed, so callers must treat null as "no
            // configuration".
            return configuration;
        }

        /// <summary>
        /// Load context menu configuration.
        /// </summary>
        /// <param name="assembly">The source assembly.</param>
        /// <param name="fileName">The configuration file name.</param>
        /// <param name="forceReplace">Whether the local file is replaced by the resource file.</param>
        /// <returns>Context menu configuration.</returns>
        public static ContextMenuConfiguration LoadConfiguration(Assembly assembly, string fileName, bool forceReplace = false)
        {
            // The configuration lives under a ContextMenu folder in local application data, and
            // the folder is created if it is absent.
            var subDirectory = Path.Combine(ResourceHelper.GetLocalApplicationDataFolder(), SubDirectory);
            if (!Directory.Exists(subDirectory))
            {
                Directory.CreateDirectory(subDirectory);
            }
            return LoadConfiguration(assembly, subDirectory, fileName, forceReplace);
        }

        /// <summary>
        /// Register context menu commands to the specific service.
        /// </summary>
        /// <param name="service">The context menu service.</param>
        /// <param name="factory">The context menu factory.</param>
        public static void RegisterCommands(IContextMenuService service, IContextMenuFactory factory)
        {
            if (service != null)
            {
                // A factory without a configuration or command list registers nothing.
                if ((factory.Configuration?.Commands) != null)
                {
                    foreach (var model in factory.Configuration.Commands)
                    {
                        service.AddMenu(model);
                    }
                }
            }
        }

        /// <summary>
        /// Deserialize content from the local file.
        /// </summary>
        /// <param name="path">The source path.</param>
        /// <returns>Context menu configuration.</returns>
        private static ContextMenuConfiguration Deserialize(string path)
        {
            ContextMenuConfiguration configuration = null;
            using (var reader = XmlReader.Create(path))
            {
                var deserializer = new XmlSerializer(typeof(ContextMenuConfiguration));
                // This returns null if the XML root does not deserialize to
                // ContextMenuConfiguration.
                configuration = deserializer.Deserialize(reader) as ContextMenuConfiguration;
            }
            return configuration;
        }

        #endregion method
    }
}
