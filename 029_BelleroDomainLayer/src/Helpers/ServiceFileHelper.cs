using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Contains the helper methods around service
    /// </summary>
    [CoverageExclude]
    public class ServiceFileHelper : IServiceFileHelper
    {
        private readonly ICodecServiceFactory _codecServiceFactory;

        public ServiceFileHelper(ICodecServiceFactory codecServiceFactory)
        {
            _codecServiceFactory = codecServiceFactory;
        }

        /// <summary>
        /// Copies the specified source path.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="destinationPath">The destination path.</param>
        public void Copy(string sourcePath, string destinationPath)
        {
            File.Copy(sourcePath, destinationPath);
        }

        /// <summary>
        /// copy the files from directory
        /// </summary>
        /// <param name="srcPath">Source Directory</param>
        /// <param name="destPath">Target Directory</param>
        /// <param name="searchPattern">searchPattern for specific file</param>
        public void CopyFiles(string srcPath, string destPath, string searchPattern)
        {
            DomainLayerUtilities.CopyFiles(srcPath, destPath, searchPattern);
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="folderPath">Path name of the folder.</param>
        public void CreateDirectory(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="fileName">file name</param>
        public void DeleteFile(string fileName)
        {
            File.Delete(fileName);
        }

        /// <summary>
        /// Empties the directory.
        /// </summary>
        /// <param name="path">The path.</param>
        public void EmptyDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);

                // The read-only flag is cleared first, because FileInfo.Delete fails on read-only
                // files.
                foreach (FileInfo file in directory.EnumerateFiles("*.*", SearchOption.AllDirectories))
                {
                    if (file.IsReadOnly)
                    {
                        file.IsReadOnly = false;
                    }
                    file.Delete();
                }

                // Files are deleted first, so the recursive directory delete does not hit
                // read-only files. The root folder itself is kept.
                foreach (DirectoryInfo subDirectory in directory.EnumerateDirectories())
                {
                    subDirectory.Delete(true);
                }
            }
        }

        /// <summary>
        /// Enumerates the files.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Enumerated list of files</returns>
        public IEnumerable<string> EnumerateFiles(string path)
        {
            return Directory.EnumerateFiles(path);
        }

        /// <summary>
        /// Gets the resource text file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Resource text File</returns>
        public string GetResourceTextFile(string fileName)
        {
            var result = string.Empty;
            var assembly = GetType().Assembly;
            // The resource name is the assembly's default namespace prefix plus the file name. A
            // missing resource gives an empty text, as callers check for.
            var resource = assembly.GetManifestResourceStream("Bellero.DomainLayer." + fileName);
            if (resource == null)
            {
                return result;
            }

            using (var stream = new StreamReader(resource))
            {
                result = stream.ReadToEnd();
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is file exist].
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns>
        ///   <c>true</c> if [is file exist] [the specified folder path]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFileExist(string folderPath, string pattern)
        {
            return Directory.GetFiles(folderPath, pattern).Length > 0;
        }

        /// <summary>
        /// Determines whether [is file exist].
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   <c>true</c> if [is file exist] [the specified file name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFileExist(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// Determines whether [is folder exist].
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>
        ///   <c>true</c> if [is folder exist] [the specified folder name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFolderExist(string folderName)
        {
            return Directory.Exists(folderName);
        }

        /// <summary>
        /// Reads the decrypted file content.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Decrypted file content</returns>
        public string ReadDecryptedFileContent(string filePath)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    var codeService = _codecServiceFactory.GetCodecService();
                    using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    using (var memoryStream = new MemoryStream())
                    {
                        // Every failure, including decryption errors, is swallowed and gives an
                        // empty string, so an empty result cannot be told apart from an empty
                        // file.
                        codeService.Decrypt(fileStream, memoryStream);
                        result = Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
                catch
                {
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>File Content</returns>
        public string ReadFile(string filePath)
        {
            string result = null;

            // A missing or inaccessible file gives null. Other IO errors are not caught and
            // propagate to the caller.
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    using (var stream = File.OpenText(filePath))
                    {
                        result = stream.ReadToEnd();
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    return result;
                }
                catch (DirectoryNotFoundException)
                {
                    return result;
                }
                catch (FileNotFoundException)
                {
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Write the text into the file.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="text">text</param>
        public void WriteAllText(string fileName, string text)
        {
            File.WriteAllText(fileName, text);
        }
    }
}
