/*
 * Keeps the open project's settings and reads and writes project files, which are zip packages
 * with a "Metadata" entry and a "Project" entry, each holding binary XML from a
 * DataContractSerializer. When the project has a password, the "Project" entry is AES-encrypted
 * with a key and IV derived from that password and a random salt stored in the metadata. Open and
 * save share the store and the held file stream. Opening keeps the file open with FileShare.Read,
 * saving to the same path writes through that stream, and CloseProjectAsync or UnlockFile releases
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PackageManagement;
using Domain.Core.PropertySystem;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The settings of the open project; a change of them is published as <see cref="ObjectModifiedEventArgs"/>.</summary>
    public class ProjectService : IProjectService
    {
        /// <summary>
        /// The project state that every method reads and writes; its Settings object is the lock
        /// for patching and its Objects collection is the lock for saving.
        /// </summary>
        private readonly ProjectStore _store;
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ProjectService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
        {
            _store = store;
            _domainServiceProvider = domainServiceProvider;
        }

        public ProjectSettings GetProjectSettings() => _store.Settings;

        /// <summary>
        /// The patch is applied under the settings lock, while the event is published after the
        /// lock is released. With no provider or no event manager the change is applied but nothing
        /// is published, and the task is always already complete.
        /// </summary>
        public Task ApplyPatchToProjectSettingAsync(IPatch<ProjectSettings> patch, CancellationToken cancellationToken = default)
        {
            lock (_store.Settings)
            {
                patch.ApplyTo(_store.Settings);
                _store.IsChanged = true;
            }

            // The changed property names are the keys of the patch's replacements, reported as a
            // single AnyProperty change on the settings object.
            var change = new ChangeInfo(ChangeType.AnyProperty, _store.Settings.Type, _store.Settings.UniqueId)
            {
                PropertyFullNames = patch.Replacements.Select(r => r.Key).ToList()
            };
            _domainServiceProvider?.GetService<IEventManager>()?.Publish(new ObjectModifiedEventArgs
            {
                ObjectTypes = { _store.Settings.Type },
                ChangeInfo = new ChangeInfoCollection(new[] { change }),
                StoreInfo = new StoreInfo { StoreId = _store.ProjectId, StoreType = StoreType.Project }
            });

            return Task.CompletedTask;
        }
   
        /// <summary>
        /// ReadPackage requires both entry names, and SaveProjectAsync writes the metadata entry
        /// first.
        /// </summary>
        private const string MetadataEntryName = "Metadata";
        private const string ProjectEntryName = "Project";
        /// <summary>
        /// The stream of the open project file, kept open so that other processes can read the file
        /// but not write it; null while no file is held.
        /// </summary>
        private FileStream _lockedFile;

        /// <summary>The version of the designer, which a saved project keeps as the version it was written by.</summary>
        private static Version CurrentVersion => typeof(ProjectService).Assembly.GetName().Version;

        /// <summary>
        /// The current file lock is released first. With no template path, an empty project opens;
        /// otherwise the template package is read with no password callback and opened with a null
        /// file path, and its file is not kept locked.
        /// </summary>
        public Task CreateProjectAsync(ProjectTemplateInfo projectTemplate)
        {
            UnlockFile();
            if (string.IsNullOrEmpty(projectTemplate?.FilePath))
            {
                _store.Open(new ProjectSettings(), new PropertyObject[0], null, null);
                return Task.CompletedTask;
            }

            using (var stream = File.OpenRead(projectTemplate.FilePath))
            {
                var content = ReadPackage(stream, null, out _);
                _store.Open(content.Settings, content.Objects, content.UserDefinedLimits, null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The file is opened for reading and writing while sharing only reading, so any
        /// IOException here, such as another process holding the file, is reported as
        /// AlreadyOpened.
        /// </summary>
        public Task<OpenProjectResult> OpenProjectAsync(string filePath, PasswordRequestCallback passwordRequestCallback, MigrationRequestCallback migrationRequestCallback, IProgress<ProgressEventArgs> progress, bool isSystemProject)
        {
            var result = new OpenProjectResult();
            FileStream file;
            try
            {
                file = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                result.Status = ProjectOpenState.AlreadyOpened;
                return Task.FromResult(result);
            }

            try
            {
                progress?.Report(ProgressEventArgs.CreateIndeterminate("MSG_OPENING_PROJECT"));
                // A null content means the password prompt was cancelled. A newer version is
                // TooNew. An older one opens only if the migration callback returns true; for
                // example, a 1.2 file in a 1.3 designer calls it with (1.2, 1.3), and a missing
                // callback counts as a refusal. An equal version opens directly.
                var content = ReadPackage(file, passwordRequestCallback, out var version);
                if (content == null)
                {
                    result.Status = ProjectOpenState.Cancelled;
                }
                else if (version > CurrentVersion)
                {
                    result.Status = ProjectOpenState.TooNew;
                }
                else if (version < CurrentVersion && migrationRequestCallback?.Invoke(version, CurrentVersion) != true)
                {
                    result.Status = ProjectOpenState.Cancelled;
                }

                // Any status other than Completed ends here and releases the file without touching
                // the store.
                if (result.Status != ProjectOpenState.Completed)
                {
                    file.Dispose();
                    return Task.FromResult(result);
                }

                // The previous project's lock is released only after the new package has been read
                // and accepted, so a failed open leaves the previous project open and still
                // locked.
                UnlockFile();
                _store.Open(content.Settings, content.Objects, content.UserDefinedLimits, Path.GetFullPath(filePath));
                _lockedFile = file;
                return Task.FromResult(result);
            }
            catch
            {
                file.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Saving to the open file must reuse the held stream, because that handle shares only
        /// reading and a second open for writing would fail. The path match ignores case, and any
        /// other path gets a new or truncated file.
        /// </summary>
        public Task SaveProjectAsync(string filePath, bool isSystemProject)
        {
            var fullPath = Path.GetFullPath(filePath);
            var file = _lockedFile != null && string.Equals(_lockedFile.Name, fullPath, StringComparison.OrdinalIgnoreCase)
                ? _lockedFile
                : new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            // Truncating clears the old package before a possibly shorter one is written, and it
            // also moves the position back to the start.
            file.SetLength(0);
            // The archive leaves the stream open when disposed, because the stream stays held as
            // the file lock.
            using (var archive = new ZipArchive(file, ZipArchiveMode.Create, true))
            {
                var settings = _store.Settings;
                // The project is protected only when the password is enabled and also non-empty,
                // and only then is the hint stored in the metadata.
                var isProtected = settings.EnablePassword && settings.Password?.Length > 0;
                var metadata = new ProjectPackageMetadata { Version = CurrentVersion.ToString(), ProjectId = _store.ProjectId, IsProtected = isProtected, PasswordHint = isProtected ? settings.PasswordHint : null };
                var content = new MemoryStream();
                // The objects are copied into a list under the lock so the serializer sees a fixed
                // snapshot.
                lock (_store.Objects)
                {
                    Write(content, new ProjectPackageContent { Settings = settings, Objects = _store.Objects.ToList(), UserDefinedLimits = _store.UserDefinedLimits });
                }

                // A fresh 16-byte salt from a new GUID is stored in the metadata before the
                // metadata entry is written, so each save of a protected project uses a new key
                // and IV.
                using (var aes = isProtected ? CreateAes(settings.Password, metadata.Salt = Guid.NewGuid().ToByteArray()) : null)
                {
                    // The whole serialized content is encrypted in one final block; without a
                    // password the plain bytes are written as they are.
                    var bytes = aes == null ? content.ToArray() : aes.CreateEncryptor().TransformFinalBlock(content.ToArray(), 0, (int)content.Length);
                    WriteEntry(archive, MetadataEntryName, metadata);
                    using (var entry = archive.CreateEntry(ProjectEntryName).Open())
                    {
                        entry.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            // The stream is flushed but not disposed, because it remains the lock on the saved
            // file.
            file.Flush();
            // For a save to a new path, the old lock is released and the newly written file
            // becomes the held one.
            if (file != _lockedFile)
            {
                UnlockFile();
                _lockedFile = file;
            }

            // Only a completed write records the path and clears the unsaved-changes flag.
            _store.FilePath = fullPath;
            _store.IsChanged = false;
            return Task.CompletedTask;
        }

        public Task CloseProjectAsync()
        {
            UnlockFile();
            _store.Close();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Calling it with nothing held does nothing.
        /// </summary>
        public void UnlockFile()
        {
            _lockedFile?.Dispose();
            _lockedFile = null;
        }

        /// <summary>The project files in the designer's "ProjectTemplates" folder, each under its file name.</summary>
        public IEnumerable<ProjectTemplateInfo> GetProjectTemplates(string language)
        {
            // Templates are the project-extension files directly in the folder, ordered by path
            // ignoring case; a missing folder gives an empty list.
            var appEnvService = _domainServiceProvider.GetService<IAppEnvService>();
            var directory = Path.Combine(appEnvService.BelleRoDataPath, "ProjectTemplates");
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory, "*" + appEnvService.ProjectFileExtension, SearchOption.TopDirectoryOnly)
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(f => new ProjectTemplateInfo { ProjectTemplateName = Path.GetFileNameWithoutExtension(f), FilePath = f })
                    .ToList()
                : new List<ProjectTemplateInfo>();
        }

        /// <summary>The content of a project package (a zip of the metadata and the project), and the version that wrote it.</summary>
        /// <summary>A protected project is read with the password the user gives (null when the user cancels); a wrong one fails with <see cref="PackageErrors.InvalidSignatureOrPassword"/>.</summary>
        private static ProjectPackageContent ReadPackage(Stream stream, PasswordRequestCallback passwordRequestCallback, out Version version)
        {
            // A stream that is not a zip archive is reported as a missing metadata file. The
            // archive leaves the caller's stream open, since that stream may become the file lock.
            ZipArchive archive;
            try
            {
                archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
            }
            catch (InvalidDataException)
            {
                throw new InvalidDataException(PackageErrors.MetadataFileMissing);
            }

            using (archive)
            {
                // Both a missing and an empty metadata entry are rejected before anything is
                // deserialized.
                var metadataEntry = archive.GetEntry(MetadataEntryName) ?? throw new InvalidDataException(PackageErrors.MetadataFileMissing);
                if (metadataEntry.Length == 0)
                {
                    throw new InvalidDataException(PackageErrors.MetadataEmpty);
                }

                var metadata = ReadEntry<ProjectPackageMetadata>(metadataEntry);
                // A malformed version string makes Version.Parse throw.
                version = Version.Parse(metadata.Version);
                var projectEntry = archive.GetEntry(ProjectEntryName) ?? throw new InvalidDataException(PackageErrors.MetadataFileMissing);
                if (!metadata.IsProtected)
                {
                    var content = ReadEntry<ProjectPackageContent>(projectEntry);
                    // An unprotected package opens with no password in its settings.
                    content.Settings.Password = null;
                    return content;
                }

                SecureString password = null;
                var hint = metadata.PasswordHint;
                // The callback can show and change the hint. A missing callback or any result
                // other than true returns null, which OpenProjectAsync reports as Cancelled.
                if (passwordRequestCallback?.Invoke(out password, ref hint, null) != true)
                {
                    return null;
                }

                try
                {
                    // The entry is decrypted as a stream into the deserializer, so a wrong
                    // password surfaces as one of the caught cryptographic, serialization or XML
                    // errors.
                    using (var aes = CreateAes(password, metadata.Salt))
                    using (var entry = projectEntry.Open())
                    using (var decrypted = new CryptoStream(entry, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    using (var reader = XmlDictionaryReader.CreateBinaryReader(decrypted, XmlDictionaryReaderQuotas.Max))
                    {
                        var content = (ProjectPackageContent)CreateSerializer<ProjectPackageContent>().ReadObject(reader);
                        // The entered password is kept in the settings, so the next save encrypts
                        // with it again.
                        content.Settings.Password = password;
                        return content;
                    }
                }
                catch (Exception ex) when (ex is CryptographicException || ex is SerializationException || ex is XmlException)
                {
                    throw new InvalidDataException(PackageErrors.InvalidSignatureOrPassword, ex);
                }
            }
        }

        /// <summary>
        /// Every package read and write uses this resolver, so objects of derived types are named
        /// by type and assembly.
        /// </summary>
        internal static DataContractSerializer CreateSerializer<T>() =>
            new DataContractSerializer(typeof(T), new DataContractSerializerSettings { DataContractResolver = new TypeNameResolver() });

        private static void WriteEntry<T>(ZipArchive archive, string name, T data)
        {
            using (var stream = archive.CreateEntry(name).Open())
            {
                Write(stream, data);
            }
        }

        /// <summary>
        /// The binary writer does not own the stream, so disposing it leaves the zip entry or
        /// memory stream for its owner to close.
        /// </summary>
        private static void Write<T>(Stream stream, T data)
        {
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false))
            {
                CreateSerializer<T>().WriteObject(writer, data);
            }
        }

        /// <summary>The cipher of a protected project: its key and IV derived from the password and the package's salt.</summary>
        private static Aes CreateAes(SecureString password, byte[] salt)
        {
            // The password is copied into an unmanaged BSTR that is zeroed and freed in the
            // finally block, even if key derivation throws.
            var bstr = Marshal.SecureStringToBSTR(password);
            try
            {
                // PBKDF2 with 10000 iterations: the first 32 bytes become the AES-256 key and the
                // next 16 bytes the IV. The same password and salt give the same pair only while
                // the two reads keep this order.
                using (var keys = new Rfc2898DeriveBytes(Marshal.PtrToStringBSTR(bstr), salt, 10000))
                {
                    var aes = Aes.Create();
                    aes.Key = keys.GetBytes(32);
                    aes.IV = keys.GetBytes(16);
                    return aes;
                }
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        /// <summary>
        /// Reads one entry as a T through the same binary XML format and resolver that Write uses.
        /// </summary>
        private static T ReadEntry<T>(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                return (T)CreateSerializer<T>().ReadObject(reader);
            }
        }

        /// <summary>Names each kind of project object by its type and assembly, so that the objects come back as what they were.</summary>
        private sealed class TypeNameResolver : DataContractResolver
        {
            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
            {
                // Types the serializer already knows keep their usual contract names.
                if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
                {
                    return true;
                }

                // Any other type is named by its full name within its assembly's simple name; for
                // example, A.B.Widget in assembly A.B gets the name "A.B.Widget" and the namespace
                // "A.B".
                var dictionary = new XmlDictionary();
                typeName = dictionary.Add(type.FullName);
                typeNamespace = dictionary.Add(type.Assembly.GetName().Name);
                return true;
            }

            /// <summary>A value of a member typed object (a script block's property value) may be written under its default contract name ("http://schemas.datacontract.org/2004/07/" and its namespace): it is one of the loaded types.</summary>
            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver) =>
                knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null) ?? Type.GetType(typeName + ", " + typeNamespace)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeNamespace.Substring(typeNamespace.LastIndexOf('/') + 1) + "." + typeName)).FirstOrDefault(t => t != null);
        }
    }

    /// <summary>The metadata of a project package: the version that wrote it and the project's id.</summary>
    public class ProjectPackageMetadata
    {
        /// <summary>
        /// The designer version as text, which ReadPackage parses to choose between opening,
        /// migrating and TooNew.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The store's project id at the time of saving.
        /// </summary>
        public Guid ProjectId { get; set; }

        /// <summary>Whether the project is written encrypted with the project password.</summary>
        public bool IsProtected { get; set; }

        /// <summary>
        /// Written only for a protected project, and passed to the password callback on reading.
        /// </summary>
        public string PasswordHint { get; set; }

        /// <summary>
        /// The 16 salt bytes for key derivation; set only when the project is protected.
        /// </summary>
        public byte[] Salt { get; set; }
    }

    /// <summary>The settings, the objects and the user's limits of a saved project.</summary>
    public class ProjectPackageContent
    {
        public ProjectSettings Settings { get; set; }

        /// <summary>
        /// A snapshot of the store's objects taken under its lock when saving.
        /// </summary>
        public List<PropertyObject> Objects { get; set; }

        /// <summary>The limits the user set for the project; null when the target's hold.</summary>
        public UserDefinedLimits UserDefinedLimits { get; set; }
    }
}
