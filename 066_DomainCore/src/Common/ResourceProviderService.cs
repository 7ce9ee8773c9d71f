using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Domain.Core.PropertySystem;

namespace Domain.Core.Common
{
    /// <summary>
    /// The resources of the open project: each file resource lies under its display name in the "Resources" folder of the
    /// project's temporary folder; a resource from outside the project is the file its display name names. A removed
    /// resource is kept aside, so that an undo can add it back.
    /// </summary>
    public class ResourceProviderService : IResourceProviderService
    {
        private readonly IAppEnvService _appEnvService;

        public ResourceProviderService(IAppEnvService appEnvService)
        {
            _appEnvService = appEnvService ?? throw new ArgumentNullException(nameof(appEnvService));
        }

        private string ResourceFolder => Path.Combine(_appEnvService.ProjectTempPath ?? throw new InvalidOperationException("No project is open."), "Resources");

        private string RemovedFolder => Path.Combine(ResourceFolder, "Removed");

        public string GetResourcePath(ResourceValue resourceValue) =>
            resourceValue.Type == ResourceType.NonProjectResource ? resourceValue.DisplayValue : Path.Combine(ResourceFolder, resourceValue.DisplayValue);

        public void CopyFile(ResourceValue resourceValue, string targetPath) => File.Copy(GetResourcePath(resourceValue), targetPath, true);

        /// <summary>The SHA-256 of the file's content as hex digits: the same content gives the same hash under any name.</summary>
        public string GetFileHash(string filePath)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return string.Concat(sha.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        public bool DoesResourceExist(string displayValue, ResourceType type) => File.Exists(GetResourcePath(new ResourceValue(displayValue, type)));

        /// <summary>Takes the resource into the project: a <see cref="ResourceFileNameMap"/> from its user's file, any other from where it was removed to.</summary>
        public void AddResource(ResourceValue resourceValue)
        {
            if (resourceValue.Type == ResourceType.NonProjectResource)
            {
                return;
            }

            var source = (resourceValue as ResourceFileNameMap)?.UserFilePath ?? Path.Combine(RemovedFolder, resourceValue.DisplayValue);
            Directory.CreateDirectory(ResourceFolder);
            File.Copy(source, GetResourcePath(resourceValue), true);
        }

        /// <summary>Takes the resource out of the project and keeps its file aside for <see cref="AddResource"/>.</summary>
        public void RemoveResource(ResourceValue resourceValue)
        {
            var path = GetResourcePath(resourceValue);
            if (resourceValue.Type == ResourceType.NonProjectResource || !File.Exists(path))
            {
                return;
            }

            Directory.CreateDirectory(RemovedFolder);
            var removedPath = Path.Combine(RemovedFolder, resourceValue.DisplayValue);
            File.Delete(removedPath);
            File.Move(path, removedPath);
        }
    }

    /// <summary>Gives the resource provider of the open project; none for a store that is not open.</summary>
    public class ResourceProviderFactory : IResourceProviderFactory
    {
        private readonly IAppEnvService _appEnvService;

        public ResourceProviderFactory(IAppEnvService appEnvService)
        {
            _appEnvService = appEnvService;
        }

        public IResourceProviderService GetProvider(StoreInfo storeInfo) =>
            _appEnvService.IsStoreOpened(storeInfo) ? new ResourceProviderService(_appEnvService) : null;
    }
}
