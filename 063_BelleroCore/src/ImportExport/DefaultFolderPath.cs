using System;
using System.IO;

namespace Bellero.Core.ImportExport
{
    /// <summary>The folder an import or export dialog opens in: the folder of the last file chosen, else the documents folder.</summary>
    public static class DefaultFolderPath
    {
        private static string _folderPath;

        public static string GetInitialFolderPath() =>
            !string.IsNullOrEmpty(_folderPath) && Directory.Exists(_folderPath) ? _folderPath : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>Remembers the folder of <paramref name="path"/>, or <paramref name="path"/> itself when it names a folder.</summary>
        public static void SetInitialFolderPath(string path, bool isFolderPath = false) =>
            _folderPath = isFolderPath ? path : Path.GetDirectoryName(path);
    }
}
