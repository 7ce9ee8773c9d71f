/*
 * Exposes one Prism command for the about box, which takes an untyped parameter.
 */
#region Using Directives

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    public interface IAboutBoxLauncher
    {
        DelegateCommand<object> AboutBoxCommand { get; }
    }
}
