using System.Security;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Packs the project folder into the project file and unpacks it, with its password lock.
    /// </summary>
    public interface IPackageService : System.IDisposable
    {
        bool AskPassword { get; }

        void Close();

        bool IsValidProject(SecureString password);

        void Lock();

        void Pack(bool skipResourceCheck = false);

        void UNLock();

        void UnpackOrCreateProjectFile(bool isFileReadOnly = false);
    }
}
