using System;

namespace Bellero.Core
{
    /// <summary>
    /// The designer's command over delegates that take the command parameter as an object.
    /// </summary>
    public class DelegateCommand : Prism.Commands.DelegateCommand<object>
    {
        public DelegateCommand(Action<object> executeMethod) : base(executeMethod)
        {
        }

        public DelegateCommand(Action<object> executeMethod, Func<object, bool> canExecuteMethod) : base(executeMethod, canExecuteMethod)
        {
        }

        /// <summary>The command's state may have changed: the controls bound to it ask <c>CanExecute</c> again.</summary>
        public void InvalidateCanExecute() => RaiseCanExecuteChanged();
    }

}
