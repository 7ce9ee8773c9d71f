/*
 * Saves and opens a project as one zip file built from the files under a local folder. The zip
 * holds a "_metadata" JSON entry (hint, encryption and signature info). The files sit either
 * directly in the zip or inside an "EncryptedPackage" entry, which is an AES-encrypted inner zip.
 * A single open ZipArchive is shared state: most operations close it, reopen it in the mode they
 * need, and leave it open for reading. The open read handle also keeps other processes from
 * writing the file. Files that have no "_metadata" entry are handed to the compatibility unpack
 * service. projectMetaData caches the parsed metadata and is reloaded, which reopens the archive,
 * whenever it is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PackageService;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.PackageService
{
	/// <summary>
	/// Disposing only closes the archive and drops the cached metadata.
	/// </summary>
	public sealed class PackageService : IPackageService, IUnpackService, IDisposable
	{
		public const string InnerZip = "EncryptedPackage";
		private readonly IUnpackService _compatibilityPackageService;
		private readonly ICryptoService _cryptService;
		private string _currentProjectFileName;
		private readonly IProjectLocationService _projectLocationService;
		private readonly IProjectService _projectService;
		private string _projectLocalPath;
		private ZipArchive _zipArchive;
		/// <summary>
		/// Null means not loaded; AskPassword and Pack fill it in.
		/// </summary>
		private ProjectMetadata projectMetaData;

		public PackageService(ICryptoService cryptService, IProjectService projectService, IUnpackService compatibilityPackageService)
		{
			_projectLocationService = projectService.ApplicationEnvService;
			_projectService = projectService;
			_compatibilityPackageService = compatibilityPackageService;
			_cryptService = cryptService;
		}

		/// <summary>
		/// An empty or unset value falls back to the location service's current project file.
		/// </summary>
		public string CurrentProjectFileName
		{
			get
			{
				if (string.IsNullOrEmpty(_currentProjectFileName))
				{
					return _projectLocationService.CurrentProjectFullFilePath;
				}
				return _currentProjectFileName;
			}
			set
			{
				_currentProjectFileName = value;
			}
		}

		/// <summary>
		/// The folder that project files are zipped from and extracted into. It falls back the same
		/// way as the file name.
		/// </summary>
		public string ProjectLocalPath
		{
			get
			{
				if (string.IsNullOrEmpty(_projectLocalPath))
				{
					return _projectLocationService.CurrentProjectCachePath;
				}
				return _projectLocalPath;
			}
			set
			{
				_projectLocalPath = value;
			}
		}

		private IProjectSettings ProjectSettings
		{
			get
			{
				IProjectSettings projSetting = _projectService?.ProjectSettings;
				if (projSetting == null)
				{
					throw new InvalidOperationException("ProjectSettings is not initialized");
				}
				return projSetting;
			}
		}

		/// <summary>
		/// Reading this can reopen the archive through UpdateMetadata. It returns true only when
		/// the stored metadata has encryption info. A zip with no "_metadata" entry leaves the
		/// cache null and gives false.
		/// </summary>
		public bool AskPassword
		{
			get
			{
				if (projectMetaData == null)
				{
					UpdateMetadata();
				}
				return projectMetaData?.EncryptionInfo != null;
			}
		}

		public void Close()
		{
			projectMetaData = null;
			CloseZipArchive();
		}

		public void CloseZipArchive()
		{
			if (_zipArchive != null)
			{
				_zipArchive.Dispose();
				_zipArchive = null;
			}
		}

		public void Dispose()
		{
			this.Close();
		}

		public void Lock()
		{
			if (_projectLocationService.CurrentProjectPath != null)
			{
				this.OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
			}
		}

		/// <summary>
		/// Order matters here. First the archive is reopened for update and emptied, then either
		/// the encrypted inner zip or the plain files are written, and then "_metadata" is written
		/// last so it holds the new crypto info. Closing an update-mode archive is what writes it
		/// to disk, and the final reopen restores the read lock.
		/// </summary>
		public void Pack(bool skipResourceCheck = false)
		{
			if (projectMetaData == null)
			{
				projectMetaData = UpdateOrCreateMetadata();
			}

			CloseZipArchive();
			this.OpenZipArchive(false, FileMode.OpenOrCreate, ZipArchiveMode.Update);

			ZipCleanup();
			if (ProjectSettings.Enable)
			{
				if (SecureStringHelper.IsNullOrEmpty(ProjectSettings.Password))
				{
					throw new InvalidOperationException("User password is null or empty");
				}
				EncryptAndZip(skipResourceCheck);
			}
			else
			{
				Zip(_zipArchive, skipResourceCheck);
				// A plain save clears old crypto info so AskPassword turns false after the
				// metadata is reloaded.
				projectMetaData.SignatureInfo = null;
				projectMetaData.EncryptionInfo = null;
			}
			CreateMetaDataFile();
			CloseZipArchive();
			this.OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
		}

		/// <summary>
		/// If metadata exists but the entry is missing, the compatibility service is tried next. On
		/// success through that path the archive stays closed. On failure it is reopened for
		/// reading.
		/// </summary>
		public bool TryGetPartContent(string projectPath, string partUri, out byte[] content)
		{
			CloseZipArchive();
			this.OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
			if (IsMetaDataFileExist())
			{
				var data = GetEntryByte(partUri);
				if (data != null)
				{
					content = data;
					return true;
				}
			}
			CloseZipArchive();
			if (_compatibilityPackageService.TryGetPartContent(projectPath, partUri, out content))
			{
				return true;
			}
			OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
			return false;
		}

		public void UNLock()
		{
			if (_projectLocationService.CurrentProjectPath != null)
			{
				CloseZipArchive();
			}
		}

		/// <summary>
		/// Does nothing beyond closing the archive when the file is missing. AskPassword may reopen
		/// the archive with a read-write probe even though it was first opened read-only here.
		/// </summary>
		public void UnpackOrCreateProjectFile(bool isFileReadOnly = false)
		{
			bool fileExist = File.Exists(CurrentProjectFileName);
			CloseZipArchive();
			if (fileExist)
			{
				OpenZipArchive(true, FileMode.Open, ZipArchiveMode.Read);
				if (IsMetaDataFileExist())
				{
					if (AskPassword)
					{
						ExtractProjectFiles(ProjectSettings.Password, true);
					}
					else
					{
						ExtractToDirectory(_zipArchive);
					}
				}
				else
				{
					CloseZipArchive();
					_compatibilityPackageService.UnpackOrCreateProjectFile(isFileReadOnly);
					_compatibilityPackageService.Close();
					OpenZipArchive(true, FileMode.Open, ZipArchiveMode.Read);
				}
			}
		}

		/// <summary>
		/// Written without compression. Hint is refreshed from settings through
		/// UpdateOrCreateMetadata.
		/// </summary>
		private void CreateMetaDataFile()
		{
			var meta = _zipArchive.CreateEntry("_metadata", CompressionLevel.NoCompression);
			using (Stream streamWriter = meta.Open())
			{
				JsonHelper.Serialize(this.UpdateOrCreateMetadata(), streamWriter);
			}
		}

		/// <summary>
		/// With extractFiles false, the step only opens the inner zip, which checks that it is a
		/// readable archive. leaveOpen keeps ms alive until its using block ends.
		/// </summary>
		private void DecryptAndExtract(SecureString password, bool extractFiles, ZipArchiveEntry entry)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Stream encryptedFileStream = entry.Open())
				{
					if (AskPassword)
					{
						_cryptService.Decrypt(encryptedFileStream, ms, projectMetaData.EncryptionInfo, password);
					}
					else
					{
						encryptedFileStream.CopyTo(ms);
					}
				}
				using (var readonlyZip = new ZipArchive(ms, ZipArchiveMode.Read, true))
				{
					if (extractFiles)
					{
						ExtractToDirectory(readonlyZip);
					}
				}
			}
		}

		/// <summary>
		/// The inner zip is built in memory first. leaveOpen lets ms survive writeableZip's
		/// disposal, which writes the zip's central directory. The entry is then reopened so the
		/// signature covers the stored ciphertext. This needs the IV that Encrypt just set.
		/// </summary>
		private void EncryptAndZip(bool skipResourceCheck)
		{
			var encrFilesEntry = _zipArchive.CreateEntry(InnerZip);
			using (Stream eStream = encrFilesEntry.Open())
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (var writeableZip = new ZipArchive(ms, ZipArchiveMode.Create, true))
					{
						Zip(writeableZip, skipResourceCheck);
					}
					projectMetaData.EncryptionInfo = _cryptService.Encrypt(ms, eStream, ProjectSettings.Password);
				}
			}
			using (Stream stream = encrFilesEntry.Open())
			{
				projectMetaData.SignatureInfo = _cryptService.GenerateSignature(stream, projectMetaData.EncryptionInfo, ProjectSettings.Password);
			}
		}

		/// <summary>
		/// Walks every file under ProjectLocalPath. A file in any folder named "Resource"
		/// (case-insensitive) is kept only if it is referred as "Image", unless skipResourceCheck
		/// is set. Any other file is skipped when its extension has a '-', such as "a.xml-1".
		/// </summary>
		private IEnumerable<FileInfo> EnumerateFilesToSave(bool skipResourceCheck)
		{
			DirectoryInfo di = new DirectoryInfo(ProjectLocalPath);
			var resourceDir = "Resource";
			var resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();
			foreach (FileInfo fileInfo in di.EnumerateFiles("*.*", SearchOption.AllDirectories))
			{
				if (fileInfo.Directory != null && resourceDir.Equals(fileInfo.Directory.Name, StringComparison.OrdinalIgnoreCase))
				{
					if (!skipResourceCheck && !resourceService.IsReferred(fileInfo.Name, "Image"))
					{
						continue;
					}
				}
				else
				{
					if (fileInfo.Extension.IndexOf('-') > -1)
					{
						continue;
					}
				}
				yield return fileInfo;
			}
		}

		/// <summary>
		/// The signature is checked before decrypting. A missing inner package throws
		/// InvalidOperationException and a bad signature throws NotSupportedException, which
		/// IsValidProject turns into false.
		/// </summary>
		private void ExtractProjectFiles(SecureString password, bool extractFiles)
		{
			var encrFilesEntry = _zipArchive.GetEntry(InnerZip);

			if (encrFilesEntry == null)
			{
				throw new InvalidOperationException("EncryptedPackageNot Found");
			}
			VerifySignature(password, encrFilesEntry);
			DecryptAndExtract(password, extractFiles, encrFilesEntry);
		}

		private void ExtractToDirectory(ZipArchive source)
		{
			string destinationDirectoryFullPath = Directory.CreateDirectory(ProjectLocalPath).FullName;
			// The trailing separator stops a sibling folder from passing the prefix check, so
			// "C:\proj2\x" fails against "C:\proj\".
			if (!destinationDirectoryFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				destinationDirectoryFullPath += Path.DirectorySeparatorChar;
			}

			foreach (ZipArchiveEntry entry in source.Entries)
			{
				if (entry.FullName == "_metadata")
				{
					continue;
				}
				string fileDestinationPath = Path.GetFullPath(Path.Combine(destinationDirectoryFullPath, entry.FullName));
				// Rejects entries such as "../x" that would resolve outside the project folder.
				if (!fileDestinationPath.StartsWith(destinationDirectoryFullPath, StringComparison.OrdinalIgnoreCase))
				{
					throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");
				}
				if (Path.GetFileName(fileDestinationPath).Length == 0)
				{
					// If it is a directory:
					Directory.CreateDirectory(fileDestinationPath);
				}
				else
				{
					string directory = Path.GetDirectoryName(fileDestinationPath);
					if (directory != null)
					{
						// If it is a file:
						// Create containing directory:
						Directory.CreateDirectory(directory);
						ExtractToFile(entry, fileDestinationPath);
					}
				}
			}
		}

		private void ExtractToFile(ZipArchiveEntry source, string destinationFileName)
		{
			// Overwrites an existing file.
			using (Stream destination = File.Open(destinationFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			using (Stream entryStream = source.Open())
			{
				entryStream.CopyTo(destination);
			}
		}

		/// <summary>
		/// For an encrypted project, the whole inner package is decrypted into memory on each call,
		/// using the password from settings with no signature check. It returns null when the inner
		/// entry is missing.
		/// </summary>
		private byte[] GetEntryByte(string partUri)
		{
			if (AskPassword)
			{
				var entry = _zipArchive.GetEntry(InnerZip);
				if (entry != null)
				{
					using (MemoryStream ms = new MemoryStream())
					{
						using (Stream encryptedFileStream = entry.Open())
						{
							_cryptService.Decrypt(encryptedFileStream, ms, projectMetaData.EncryptionInfo, ProjectSettings.Password);
						}
						using (ZipArchive readOnlyZip = new ZipArchive(ms, ZipArchiveMode.Read, true))
						{
							return GetFileBytes(partUri, readOnlyZip);
						}
					}
				}
				return null;
			}
			return GetFileBytes(partUri, _zipArchive);
		}

		private byte[] GetFileBytes(string partUri, ZipArchive archive)
		{
			byte[] content = null;
			var fileEntry = archive.GetEntry(partUri);
			if (fileEntry != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					fileEntry.Open().CopyTo(ms);
					content = ms.ToArray();
				}
			}
			return content;
		}

		/// <summary>
		/// Expects file to start with folder. With folder "C:\p" and file "C:\p\a\b.xml", the
		/// result is "a\b.xml".
		/// </summary>
		private string GetRelativePath(string file, string folder)
		{
			return file.Substring(folder.Length).Trim(Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Probes for read-write access first. If that fails (file locked, read-only, or missing
		/// under FileMode.Open), it falls back to read access. An update-mode archive needs a
		/// writable stream, so that fallback fails when the mode is Update. The archive owns the
		/// FileStream and closes it when disposed.
		/// </summary>
		private void OpenZipArchive(bool isFileReadOnly = false, FileMode mode = FileMode.Open, ZipArchiveMode zipArchiveMode = ZipArchiveMode.Read)
		{
			if (!isFileReadOnly)
			{
				try
				{
					using (var fs = File.Open(CurrentProjectFileName, mode, FileAccess.ReadWrite, FileShare.Read))
					{

					}
				}
				catch (Exception)
				{
					isFileReadOnly = true;
				}
			}
			var fileStream = new FileStream(CurrentProjectFileName, mode, isFileReadOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
			_zipArchive = new ZipArchive(fileStream, zipArchiveMode);
		}

		private ProjectMetadata UpdateOrCreateMetadata()
		{
			ProjectMetadata projMetadata = projectMetaData ?? new ProjectMetadata();
			projMetadata.Hint = ProjectSettings.Hint;
			return projMetadata;
		}

		private void VerifySignature(SecureString password, ZipArchiveEntry entry)
		{
			using (var stream = entry.Open())
			{
				if (AskPassword && !_cryptService.ValidateSignature(stream, password, projectMetaData.EncryptionInfo, projectMetaData.SignatureInfo))
				{
					throw new NotSupportedException("Corrupted file");
				}
			}
		}

		private void Zip(ZipArchive archive, bool skipResourceCheck)
		{
			foreach (FileInfo fileInfo in EnumerateFilesToSave(skipResourceCheck))
			{
				var eNew = archive.CreateEntry(GetRelativePath(fileInfo.FullName, ProjectLocalPath));
				using (FileStream readStream = File.Open(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (Stream writeStream = eNew.Open())
				{
					readStream.Position = 0;
					readStream.CopyTo(writeStream);
				}
			}
		}

		private void ZipCleanup()
		{
			// Always deletes the first entry, because deleting an entry removes it from the
			// Entries collection.
			while (_zipArchive.Entries.Count > 0)
			{
				_zipArchive.Entries[0].Delete();
			}
		}

		/// <summary>
		/// Tests the password through the signature check, without extracting. An unencrypted
		/// project has no inner package, so it also gives false. Exceptions of other types
		/// propagate.
		/// </summary>
		public bool IsValidProject(SecureString password)
		{
			CloseZipArchive();
			OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
			try
			{
				ExtractProjectFiles(password, false);
			}
			catch (InvalidOperationException)
			{
				return false;
			}
			catch (NotSupportedException)
			{
				return false;
			}
			return true;
		}

		private bool IsMetaDataFileExist()
		{
			return _zipArchive.GetEntry("_metadata") != null;
		}

		/// <summary>
		/// Throws if "_metadata" exists but deserializes to null. The stored hint is copied into
		/// the live settings.
		/// </summary>
		private void UpdateMetadata()
		{
			CloseZipArchive();
			this.OpenZipArchive(false, FileMode.Open, ZipArchiveMode.Read);
			var zipArchiveEntry = _zipArchive.GetEntry("_metadata");
			if (zipArchiveEntry != null)
			{
				projectMetaData = JsonHelper.Deserialize<ProjectMetadata>(zipArchiveEntry.Open());
				if (projectMetaData == null)
				{
					throw new InvalidOperationException(nameof(ProjectMetadata));
				}
				ProjectSettings.Hint = projectMetaData.Hint;
			}
		}
	}
}
