/*
 * Password view that also supplies the user's current password.
 */
using System.Security;

namespace Bellero.Modules.Project
{
    public interface IChangePasswordView : ICreatePasswordView, IPasswordView
    {
        SecureString CurrentPassword { get; }
    }
}
