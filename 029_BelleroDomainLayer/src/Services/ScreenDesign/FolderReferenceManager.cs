using System.Collections.Generic;
using System.Globalization;

using Bellero.DomainLayer.Interface.Services.ScreenDesign;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// This class maintains the folder reference - Which checks for duplicate folder path, increment the reference count for duplicate entry.
    /// Also decrement the count when path is no more in use
    /// </summary>
    public class FolderReferenceManager : IFolderReferenceManager
    {
        /// <summary>
        /// Folder instance items - By using reference count flag we identify the folder path is no more in use
        /// </summary>
        private static readonly IDictionary<string, int> _folderReferences = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This is internal property which specifies to enable or disable the folder reference count
        /// </summary>
        public bool CanUpdateFolderReference { get; set; }

        /// <summary>
        /// Check if simulation folder exists in the disk
        /// </summary>
        /// <param name="simulationFolderHashCode">Simulation folder hash code</param>
        /// <returns>True if simulation folder has beens found</returns>
        public bool DoesFolderExist(string simulationFolderHashCode)
        {
            foreach (var pathItem in _folderReferences.Keys)
            {
                // Keys are matched by the hex form of string.GetHashCode. That value is only
                // stable within one process, so a hash saved in a previous run may not match.
                var hashedSimPath = pathItem.GetHashCode().ToString("X", CultureInfo.CurrentCulture);
                if (simulationFolderHashCode == hashedSimPath)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get full path of simulation folder
        /// </summary>
        /// <param name="simulationFolderHashCode">Simulation folder hash code</param>
        /// <returns>Simulation folder full path</returns>
        public string GetFolderPath(string simulationFolderHashCode)
        {
            // A linear scan over the keys; the first path whose hash matches is returned, which
            // matters if two paths share a hash.
            foreach (var pathItem in _folderReferences.Keys)
            {
                var hashedSimPath = pathItem.GetHashCode().ToString("X", CultureInfo.CurrentCulture);
                if (simulationFolderHashCode == hashedSimPath)
                {
                    return pathItem;
                }
            }

            // When no path matches, an empty string is returned rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Updates the folder references count for script path
        /// </summary>
        /// <param name="oldValue">Old path</param>
        /// <param name="newValue">New path</param>
        public void UpdateFolderReference(string oldValue, string newValue)
        {
            // The old path is released before the new one is registered. When both are the same
            // path, the count ends unchanged and the entry is never dropped in between.
            if (!string.IsNullOrEmpty(oldValue))
            {
                this.Deregister(oldValue);
            }

            if (!string.IsNullOrEmpty(newValue))
            {
                this.Register(newValue);
            }
        }

        /// <summary>
        /// De-Register the folder instance
        /// </summary>
        /// <param name="folderPath">File path which has to be removed from it instance references</param>
        private void Deregister(string folderPath)
        {
            // Deregistering an unknown path does nothing, so the count never goes below zero
            // through this route.
            if (_folderReferences.TryGetValue(folderPath, out int refCount))
            {
                _folderReferences[folderPath] = refCount - 1;
                if (_folderReferences[folderPath] == 0)
                {
                    // An entry is removed once its count reaches zero, so DoesFolderExist and
                    // GetFolderPath only see paths still in use.
                    _folderReferences.Remove(folderPath);
                }
            }
        }

        /// <summary>
        /// Increment the folder instance by 1 for folder existing path
        /// Register the folder instance, incase it is not exist in the folder path
        /// </summary>
        /// <param name="folderPath">File path which has to be removed from it instance references</param>
        private void Register(string folderPath)
        {
            if (_folderReferences.TryGetValue(folderPath, out int refCount))
            {
                _folderReferences[folderPath] = refCount + 1;
            }
            else
            {
                _folderReferences.Add(folderPath, 1);
            }
        }
    }
}
