/*
 * Groups file system work behind one public interface: copying, creating, deleting and emptying,
 * existence checks, enumeration, and text reads and writes. The reads include a decrypted read and
 * a resource text read.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interfaces
{
    public interface IServiceFileHelper
    {
        void Copy(string sourcePath, string destinationPath);
        void CopyFiles(string srcPath, string destPath, string searchPattern);
        void CreateDirectory(string folderPath);
        void DeleteFile(string fileName);
        void EmptyDirectory(string path);
        IEnumerable<string> EnumerateFiles(string path);
        string GetResourceTextFile(string fileName);
        /// <summary>
        /// This existence check takes a folder path and a search pattern instead of a single file
        /// name.
        /// </summary>
        bool IsFileExist(string folderPath, string pattern);
        bool IsFileExist(string fileName);
        bool IsFolderExist(string folderName);
        string ReadDecryptedFileContent(string filePath);
        string ReadFile(string filePath);
        void WriteAllText(string fileName, string text);
    }
}
