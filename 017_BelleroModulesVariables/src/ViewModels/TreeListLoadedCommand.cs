/*
 * Wraps a delegate as an ICommand that can always execute. Execute passes its parameter to the
 * delegate and does nothing if the delegate is null.
 */
using System;
using System.Windows.Input;

namespace Bellero.Modules.Variables.ViewModels
{
    public class TreeListLoadedCommand : ICommand
    {
        private Action<object> _exeAction;

        public TreeListLoadedCommand(Action<object> exeAction)
        {
            _exeAction = exeAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _exeAction?.Invoke(parameter);
        }

        /// <summary>
        /// CanExecuteChanged fires only when a caller invokes this.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, new EventArgs());
        }
    }
}
