using System.Windows.Input;
using Prism.Commands;

namespace Bellero.Core
{
    public static class CommandExtensions
    {
        /// <summary>Makes the controls bound to <paramref name="command"/> ask again whether it can run.</summary>
        public static void InvalidateCanExecute(this ICommand command)
        {
            if (command is DelegateCommandBase delegateCommand)
            {
                delegateCommand.RaiseCanExecuteChanged();
            }
            else
            {
                InvalidateRequerySuggested();
            }
        }

        /// <summary>Any other command asks again when WPF requeries all commands.</summary>
        private static void InvalidateRequerySuggested() => CommandManager.InvalidateRequerySuggested();
    }
}
