namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Opens the current project's package file into the project cache (creating it when there is
    /// none yet) and reads single parts out of a project package.
    /// </summary>
    public interface IUnpackService
    {
        void UnpackOrCreateProjectFile(bool isFileReadOnly = false);

        bool TryGetPartContent(string projectPath, string partUri, out byte[] content);

        void Close();
    }
}
