/*
 * Password view that also supplies a confirmation password as a SecureString.
 */
using System.Security;

namespace Bellero.Modules.Project
{
    public interface ICreatePasswordView : IPasswordView
    {
        SecureString ConfirmPassword { get; }
    }
}
