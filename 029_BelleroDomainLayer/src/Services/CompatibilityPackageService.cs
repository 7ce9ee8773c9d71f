using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;

using System;
using System.IO;
using System.IO.Packaging;
using System.Security.AccessControl;

namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// File-system support allowing for project file extraction and insertion.
    /// </summary>
    public sealed class CompatibilityPackageService : IUnpackService, IDisposable
    {
        #region Fields

        private readonly CodecService _codecService;
        private readonly IProjectLocationService _projectLocationService;

        private FileStream _fileStream;

        #endregion

        #region Constructors and Destructors

        public CompatibilityPackageService(IProjectLocationService applicationService, ICodecServiceFactory codecService)
        {
            _projectLocationService = applicationService;
            _codecService = codecService.GetCodecService();
        }

        ~CompatibilityPackageService()
        {
            Dispose(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the current project file.
        /// </summary>
        /// <value>
        /// The name of the current project file.
        /// </value>
        private string CurrentProjectFileName
        {
            get { return _projectLocationService.CurrentProjectFullFilePath; }
        }

        /// <summary>
        /// Gets or sets the project package.
        /// </summary>
        /// <value>
        /// The project package.
        /// </value>
        private Package Package { get; set; }

        /// <summary>
        /// Gets the project path.
        /// </summary>
        /// <value>
        /// The project path.
        /// </value>
        private string ProjectLocalPath
        {
            get { return _projectLocationService.CurrentProjectCachePath; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            Package?.Close();

            Package = null;

            _fileStream?.Dispose();
            _fileStream = null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the part content.
        /// </summary>
        /// <param name="partUri">The part URI.</param>
        /// <param name="projectPath">The project path.</param>
        /// <param name="content">The content.</param>
        /// <returns>True if succeeded, else false.</returns>
        public bool TryGetPartContent(string projectPath, string partUri, out byte[] content)
        {
            partUri = "/" + partUri;

            if (string.IsNullOrEmpty(projectPath))
            {
                content = null;
                return false;
            }

            Package package = null;
            MemoryStream readerResult = null;

            try
            {
                package = Package.Open(projectPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                var uri = new Uri(partUri, UriKind.Relative);

                if (!package.PartExists(uri))
                {
                    content = null;
                    return false;
                }

                var part = package.GetPart(uri);
                readerResult = new MemoryStream();

                _codecService.Decrypt(part.GetStream(), readerResult);
                content = readerResult.ToArray();

                return true;
            }
            catch
            {
                content = null;
                return false;
            }
            finally
            {
                readerResult?.Dispose();
                package?.Close();
            }
        }

        /// <summary>
        /// Unpacks the or create the project file.
        /// </summary>
        /// <param name="isFileReadOnly">True if the HS3 file should be open in read only mode, else otherwise.</param>
        public void UnpackOrCreateProjectFile(bool isFileReadOnly = false)
        {
            this.OpenPackage(isFileReadOnly);
            var result = false;
            foreach (var part in Package.GetParts())
            {
                this.ExtractFile((ZipPackagePart)part);
                result = true;
            }
            if (!result)
            {
                Close();
                throw new InvalidOperationException("Corrupted file");
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }

        /// <summary>
        /// Extracts the file.
        /// </summary>
        /// <param name="contentFile">The package part to extract.</param>
        private void ExtractFile(ZipPackagePart contentFile)
        {
            // The part name is unescaped back to the file's own name (/Pages/a%20b.xml gives Pages/a b.xml).
            var fullFilePath = Path.Combine(ProjectLocalPath, Uri.UnescapeDataString(contentFile.Uri.OriginalString).TrimStart('/').Replace(":", string.Empty));
            if (!IsInsideFolder(ProjectLocalPath, fullFilePath))
            {
                throw new InvalidOperationException("Corrupted file");
            }

            var dir = Path.GetDirectoryName(fullFilePath);

            if (dir != null && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (var destinationStream = new FileStream(fullFilePath, FileMode.Create, FileAccess.ReadWrite))
            {
                destinationStream.SetAccessControl(new FileSecurity(fullFilePath, AccessControlSections.Access));
                _codecService.Decrypt(contentFile.GetStream(), destinationStream);
            }
        }

        /// <summary>
        /// Determines whether the given path lies within the given folder.
        /// </summary>
        /// <param name="basePath">The folder.</param>
        /// <param name="path">The path to check.</param>
        /// <returns>True if the path is inside the folder, else false.</returns>
        private static bool IsInsideFolder(string basePath, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Opens the Package for reading or writing as specified by the open mode.
        /// </summary>
        /// <param name="isFileReadOnly">True if the HS3 file should be open in read only mode, else otherwise.</param>
        private void OpenPackage(bool isFileReadOnly = false)
        {
            this.Close();
            if (isFileReadOnly)
            {
                this._fileStream = new FileStream(CurrentProjectFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                this.Package = Package.Open(this._fileStream);

                return;
            }

            this._fileStream = new FileStream(CurrentProjectFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            this.Package = Package.Open(this._fileStream);
        }
        #endregion
    }
}
