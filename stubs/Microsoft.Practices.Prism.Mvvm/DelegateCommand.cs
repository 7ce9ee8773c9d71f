// Stand-in for Prism 5's Microsoft.Practices.Prism.Commands (DelegateCommandBase, DelegateCommand,
// DelegateCommand<T>) (outside library, not served by NuGet): ICommands that call the delegates given.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> executeMethod;
        private readonly Func<object, bool> canExecuteMethod;

        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");
            }

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// This stub holds CanExecuteChanged handlers strongly. Prism 5's DelegateCommandBase holds
        /// them through weak references, so there the command does not keep a listener alive.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected bool CanExecute(object parameter) => canExecuteMethod(parameter);

        protected void Execute(object parameter) => executeMethod(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod));
            }
        }

        public void Execute() => Execute(null);

        public bool CanExecute() => CanExecute(null);
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        /// <summary>
        /// This stub accepts any T. Prism 5 throws InvalidCastException when T is a non-nullable
        /// value type.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod(Cast(o)), o => canExecuteMethod(Cast(o)))
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod));
            }
        }

        public void Execute(T parameter) => base.Execute(parameter);

        public bool CanExecute(T parameter) => base.CanExecute(parameter);

        private static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }
}
