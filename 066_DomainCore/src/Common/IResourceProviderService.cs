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
    }

    /// <summary>Gives the resource provider of a project store.</summary>
    public interface IResourceProviderFactory
    {
        IResourceProviderService GetProvider(StoreInfo storeInfo);
    }
}
