using Domain.Core.PropertySystem;

namespace Domain.Core.Common
{
    /// <summary>The resources of one project store: where a resource's file lies, and a copy of it.</summary>
    public interface IResourceProviderService
    {
        /// <summary>The path of the file that holds the resource's data.</summary>
        string GetResourcePath(ResourceValue resourceValue);

        /// <summary>Copies the resource's file to the target path.</summary>
        void CopyFile(ResourceValue resourceValue, string targetPath);

        /// <summary>A hash of the file's content.</summary>
        string GetFileHash(string filePath);

        bool DoesResourceExist(string displayValue, ResourceType type);

        void AddResource(ResourceValue resourceValue);

        void RemoveResource(ResourceValue resourceValue);
    }

    /// <summary>Gives the resource provider of a project store.</summary>
    public interface IResourceProviderFactory
    {
        IResourceProviderService GetProvider(StoreInfo storeInfo);
    }
}
