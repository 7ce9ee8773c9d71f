/*
 * Keeps a project file, a System.IO.Packaging zip package, in step with a local folder of the
 * project's files. UnpackOrCreateProjectFile opens the project file into the shared Package
 * property and decrypts each part into ProjectLocalPath. Pack stages the local files into a .cache
 * folder, deletes every part, re-adds each staged file encrypted by the codec service, removes the
 * staging folder and reopens the package. The package is opened with FileShare.None, so the file
 * stays locked until Close. GetPartContent and PartExists open a given path on their own and close
 * it before returning, and UpdatePackage runs Pack and shows any failure in a message box.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// パッケージサービス
    /// </summary>
    public class PackageService : IPackageService, IDisposable
    {
        /// <summary>
        /// Obtained once from the factory at construction and used both to encrypt parts when
        /// packing and to decrypt them when reading or unpacking.
        /// </summary>
        private readonly CodecService _codecService;
        private readonly IProjectLocationService _projectLocationService;

        public PackageService(
            IProjectLocationService applicationService,
            ICodecServiceFactory codecService)
        {
            _projectLocationService = applicationService;
            _codecService = codecService.GetCodecService();
        }

        /// <summary>
        /// The finalizer and Dispose both reach the empty Dispose(bool), so neither closes an open
        /// Package; only Close does.
        /// </summary>
        ~PackageService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Cacheパス
        /// </summary>
        private string CachePath => Path.Combine(_projectLocationService.GetTopLevelProjectCachePath(), ".cache");

        /// <summary>
        /// 現在プロジェクトファイル名
        /// </summary>
        private string CurrentProjectFileName => _projectLocationService.CurrentProjectFullFilePath;

        /// <summary>
        /// パッケージ
        /// </summary>
        private Package Package { get; set; }

        /// <summary>
        /// Folder that UnpackOrCreateProjectFile extracts parts into and that
        /// SetupLocalcacheDirectory copies from.
        /// </summary>
        private string ProjectLocalPath => _projectLocationService.CurrentProjectCachePath;

        /// <summary>
        /// パッケージを閉じる
        /// </summary>
        public void Close()
        {
            Package?.Close();
            // Clearing the property is how Pack tells that no package is loaded.
            Package = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// プロジェクトのパーツ内容を取得します。
        /// </summary>
        /// <param name="projectPath">プロジェクト内ファイルパス。</param>
        /// <param name="partUri">パーツのuri。</param>
        /// <returns>パーツの内容。</returns>
        public byte[] GetPartContent(string projectPath, Uri partUri)
        {
            if (string.IsNullOrEmpty(projectPath))
            {
                return null;
            }

            // Opened apart from the shared Package and outside the try, so an error opening the
            // file reaches the caller, while a missing part or a decoding failure gives null.
            var package = Package.Open(projectPath, FileMode.Open, FileAccess.Read, FileShare.None);
            if (!package.PartExists(partUri))
            {
                package.Close();
                return null;
            }

            byte[] result;
            MemoryStream ms = null;
            try
            {
                var part = package.GetPart(partUri);
                ms = new MemoryStream();
                _codecService.Decrypt(part.GetStream(), ms);
                result = ms.ToArray();
            }
            catch
            {
                return null;
            }
            finally
            {
                ms?.Dispose();
                package?.Close();
            }

            return result;
        }

        /// <summary>
        /// Cacheをパックする
        /// </summary>
        public void Pack()
        {
            // The staging folder is built before the null check, and the finally block deletes it
            // even when Pack returns early because no package is loaded.
            SetupLocalcacheDirectory();

            try
            {
                if (Package == null)
                {
                    return;
                }

                // Reopens read-write, since UnpackOrCreateProjectFile may have opened the file
                // read-only.
                OpenPackage();

                // パーツクリア
                ClearPartsBeforePack();

                // Every staged file, at any depth, becomes one part.
                var files = Directory.GetFiles(CachePath, "*.*", SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    addFileToPackage(new FileInfo(file));
                }
            }
            finally
            {
                if (Directory.Exists(CachePath))
                {
                    Directory.Delete(CachePath, true);
                }
            }

            // Only reached after a full pack: closing inside OpenPackage writes the new parts to
            // disk, and reopening keeps the project file open and locked for later calls.
            OpenPackage();
        }

        /// <summary>
        /// 指定したプロジェクトファイルにパーツが存在するかどうか
        /// </summary>
        /// <param name="projectPath">指定プロジェクトファイル</param>
        /// <param name="partUri">パーツ uri</param>
        /// <returns>指定したプロジェクトファイルにパーツが存在するかどうか</returns>
        public bool PartExists(string projectPath, Uri partUri)
        {
            Package package = null;
            // Any error, such as a missing or locked file, is reported as false.
            try
            {
                if (string.IsNullOrEmpty(projectPath))
                {
                    return false;
                }

                package = Package.Open(projectPath, FileMode.Open, FileAccess.Read, FileShare.None);
                return package.PartExists(partUri);
            }
            catch
            {
                return false;
            }
            finally
            {
                package?.Close();
            }
        }

        /// <summary>
        /// プロジェクトファイルを作成/解凍する
        /// </summary>
        /// <param name="isFileReadOnly">プロジェクトファイルを読み取り専用にします。</param>
        public void UnpackOrCreateProjectFile(bool isFileReadOnly = false)
        {
            // With isFileReadOnly the file must already exist; otherwise OpenOrCreate makes an
            // empty package, and the loop then extracts nothing.
            OpenPackage(isFileReadOnly);

            foreach (var item in Package.GetParts())
            {
                // Package.Open yields a zip package, so each part is a ZipPackagePart.
                ExtractFile((ZipPackagePart)item);
            }
        }

        /// <summary>
        /// プロジェクトファイル保存前更新処理
        /// </summary>
        public void UpdatePackage()
        {
            try
            {
                Pack();
            }
            catch (Exception ex)
            {
                // The exception text is used as the message body as it is, braces and all.
                string message = ex.Message;
                string caption = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "TITLE_SAVE_PROJECT_ERROR", null, null);

                var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                // Without a container the error is not shown and UpdatePackage returns normally.
                if (container is null)
                {
                    return;
                }

                var messageBoxService = container.Resolve<IMessageBoxService>();
                messageBoxService.ShowMessage(message, caption, MessageType.Error);
            }
        }

        /// <summary>
        /// メモリ解放
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        private void addFileToPackage(FileInfo file)
        {
            // The path relative to the staging folder becomes the part name; for example, Pages\a
            // b.xml under the staging folder becomes part /Pages/a%20b.xml, which ExtractFile maps
            // back.
            Uri uri = PackUriHelper.CreatePartUri(new Uri(this.GetRelativePath(file.FullName, this.CachePath), UriKind.RelativeOrAbsolute));
            // Every part gets the same generic binary content type.
            PackagePart packagePart = this.Package.CreatePart(uri, "application/octet-stream");
            // The read-only flag is cleared because the file is opened for ReadWrite below, which
            // a read-only file would refuse.
            if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                file.Attributes = file.Attributes & ~FileAttributes.ReadOnly;
            }

            using (FileStream source = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite))
            {
                _codecService.Encrypt(source, packagePart?.GetStream());
            }
        }

        private void ClearPartsBeforePack()
        {
            // ToList takes a snapshot of the parts so deleting does not change the collection
            // being enumerated.
            foreach (PackagePart packagePart in Package.GetParts().ToList())
            {
                Package.DeletePart(packagePart.Uri);
            }
        }

        private void ExtractFile(ZipPackagePart contentFile)
        {
            // The part name is unescaped back to the file's own name (/Pages/a%20b.xml gives
            // Pages/a b.xml); the leading slash is trimmed so Path.Combine does not treat the part
            // path as rooted; colons are removed so a part name cannot carry a drive letter.
            string destinationPath = Path.Combine(ProjectLocalPath, Uri.UnescapeDataString(contentFile.Uri.OriginalString).TrimStart(new char[1] { '/' }).Replace(":", string.Empty));
            // Creates the part's parent folders, such as Pages for Pages/a b.xml, before the file
            // is written.
            if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
            }

            // FileMode.Create overwrites any file left from an earlier extraction.
            using (FileStream destinationStream = new FileStream(destinationPath, FileMode.Create, FileAccess.ReadWrite))
            {
                _codecService.Decrypt(contentFile.GetStream(), destinationStream);
            }
        }

        private string GetRelativePath(string filespec, string folder)
        {
            Uri uri = new Uri(filespec);
            string endPath = folder;
            char directorySeparatorChar = Path.DirectorySeparatorChar;
            // A trailing separator makes Uri treat the folder as a directory; without it, relative
            // to C:\p\.cache the file C:\p\.cache\x.xml would come out as .cache/x.xml.
            if (!endPath.EndsWith(directorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                folder += directorySeparatorChar.ToString();
            }
            Uri result = new Uri(folder);
            // Uri separators are turned back into the platform separator, and escapes such as %20
            // back into their characters.
            return Uri.UnescapeDataString(result.MakeRelativeUri(uri).ToString().Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// パッケージを開く
        /// </summary>
        /// <param name="isFileReadOnly">プロジェクトファイルを読み取り専用にします。</param>
        private void OpenPackage(bool isFileReadOnly = false)
        {
            // The current package is closed first because it holds the file with FileShare.None,
            // so opening the same file again while it is held would fail.
            Close();

            if (isFileReadOnly)
            {
                Package = Package.Open(CurrentProjectFileName, FileMode.Open, FileAccess.Read, FileShare.None);
            }
            else
            {
                Package = Package.Open(CurrentProjectFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
        }

        /// <summary>
        /// Cache Directory設定
        /// </summary>
        private void SetupLocalcacheDirectory()
        {
            if (!Directory.Exists(CachePath))
            {
                Directory.CreateDirectory(CachePath);
            }

            // Skips every directory whose path ends in Resource, case-insensitively and at any
            // depth; Resource is handled separately below. The query is lazy and runs again in the
            // later SelectMany loop.
            var directories = Directory.GetDirectories(ProjectLocalPath, "*", SearchOption.AllDirectories)
                                       // ignore Resource directory
                                       .Where(x => !x.EndsWith("Resource", StringComparison.OrdinalIgnoreCase));
            foreach (var directoryPath in directories)
            {
                // Mirrors each folder under the staging folder by swapping the path prefix.
                Directory.CreateDirectory(directoryPath.Replace(ProjectLocalPath, CachePath));
            }

            // プロジェクトファイルのフォルダ直下のファイル
            foreach (var filePath in Directory.GetFiles(ProjectLocalPath, "*.*", SearchOption.TopDirectoryOnly))
            {
                // Files whose extension contains a hyphen are not staged; for example, x.xml is
                // copied and x.xml-bak is not.
                if (Path.GetExtension(filePath).IndexOf('-') == -1)
                {
                    File.Copy(filePath, filePath.Replace(ProjectLocalPath, CachePath), true);
                }
            }

            // Searching each listed directory recursively reaches a nested file once per listed
            // ancestor, and the overwrite flag lets the later copy replace the earlier one.
            foreach (var filePath in directories.SelectMany(x => Directory.GetFiles(x, "*.*", SearchOption.AllDirectories)))
            {
                if (Path.GetExtension(filePath).IndexOf('-') == -1)
                {
                    File.Copy(filePath, filePath.Replace(ProjectLocalPath, CachePath), true);
                }
            }

            // Resource配下のファイル
            var resourcePath = Path.Combine(ProjectLocalPath, "Resource");
            if (Directory.Exists(resourcePath))
            {
                // 参照されているファイル以外はコピーしない
                var resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();
                Directory.CreateDirectory(resourcePath.Replace(ProjectLocalPath, CachePath));
                // Only the top level of Resource is considered, and only files the resource
                // service reports as referred to as Image are staged.
                foreach (FileInfo file in new DirectoryInfo(resourcePath).GetFiles())
                {
                    if (resourceService.IsReferred(file.Name, "Image"))
                    {
                        File.Copy(file.FullName, file.FullName.Replace(ProjectLocalPath, CachePath), true);
                    }
                }
            }
        }
    }
}
