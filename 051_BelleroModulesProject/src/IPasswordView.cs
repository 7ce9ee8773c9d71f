/*
 * Exposes the password entered in a view as a SecureString.
 */
using System.Security;

namespace Bellero.Modules.Project
{
    public interface IPasswordView
    {
        SecureString Password { get; }
    }
}
