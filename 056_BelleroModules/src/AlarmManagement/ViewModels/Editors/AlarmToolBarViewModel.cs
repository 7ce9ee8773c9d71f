using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Modules.AlarmManagement.Helpers;
using Bellero.Modules.AlarmManagement.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using BindableBase = Prism.Mvvm.BindableBase;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    /// <summary>
    /// View model class for the Toolbar present in ViewHost.
    /// </summary>
    /// <seealso cref="BindableBase" />
    /// <seealso cref="IAlarmViewMediatorComponent" />
    public sealed class AlarmToolBarViewModel : BindableBase, IAlarmViewMediatorComponent
    {

        #region Fields

        /// <summary>
        /// Starts true, so adding a group is enabled until the mediator sends Inactive.
        /// </summary>
        private bool _canAddGroup = true;

        #endregion Fields

        #region Commands
        /// <summary>
        /// Gets or sets the add group command.
        /// </summary>
        /// <value>The add group command.</value>
        public DelegateCommand AddGroupCommand
        {
            get;
            set;
        }

        #endregion Commands

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmToolBarViewModel"/> class.
        /// </summary>
        public AlarmToolBarViewModel()
        {
            AddGroupCommand = new DelegateCommand(AddAlarmGroup, () => _canAddGroup);
        }

        #endregion Ctor

        #region Public Methods

        /// <summary>
        /// Messages from mediator.
        /// </summary>
        /// <param name="message">The message.</param>
        public void MessageFromMediator(AlarmMediatorMessage message)
        {
            // Only Active and Inactive change the command state; other messages are ignored.
            switch (message)
            {
                case AlarmMediatorMessage.Active:
                    UpdateCanAdd(true);
                    break;

                case AlarmMediatorMessage.Inactive:
                    UpdateCanAdd(false);
                    break;
            }
        }

        #endregion Public Methods

        #region Private Methods
        private void AddAlarmGroup()
        {
            // The toolbar adds nothing itself; another mediator component acts on the
            // AddAlarmGroup message.
            AlarmViewMediator.SendMessage(AlarmMediatorMessage.AddAlarmGroup, this);
        }

        private void UpdateCanAdd(bool canAdd)
        {
            _canAddGroup = canAdd;
            // Needed so bound buttons query CanExecute again; changing the flag alone does not
            // update them.
            AddGroupCommand.RaiseCanExecuteChanged();
        }

        #endregion Private Methods

        /// <summary>
        /// Registers the mediator.
        /// </summary>
        public void RegisterMediator()
        {
            // Until this runs, mediator messages do not reach this toolbar and the add command
            // stays enabled.
            AlarmViewMediator.RegisterComponent(this);
        }

        /// <summary>
        /// Unregisters the mediator.
        /// </summary>
        public void UnRegisterMediator()
        {
            AlarmViewMediator.UnRegisterComponent(this);
        }
    }
}
