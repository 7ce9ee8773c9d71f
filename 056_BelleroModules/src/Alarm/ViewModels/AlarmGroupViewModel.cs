namespace Bellero.Modules.Alarm.ViewModels
{
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Utilities;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Unity;

    using System.Windows;
    using WPFLocalizeExtension.Extensions;
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// Alarm group view model.
    /// </summary>
    public sealed class AlarmGroupViewModel : BindableBase
    {
        /// <summary>
        /// The alarm universe item view model.
        /// </summary>
        private AlarmUniverseItemViewModel alarmUniverseItemViewModel;

        /// <summary>
        /// The message service.
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// Constructs instance of AlarmGroupViewModel object.
        /// </summary>
        /// <param name="alarmUniverseItemViewModel"></param>
        public AlarmGroupViewModel(AlarmUniverseItemViewModel alarmUniverseItemViewModel)
        {
            this.alarmUniverseItemViewModel = alarmUniverseItemViewModel;

            // The message box service is looked up from the application resource "IocContainer".
            // If that resource is missing, _messageService stays null.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            _messageService = container?.Resolve<IMessageBoxService>();

            // Removing before adding keeps the handler from being attached twice to the same item
            // view model.
            this.alarmUniverseItemViewModel.UpdateButtonsEvent -= this.OnUpdateButtonsEvent;
            this.alarmUniverseItemViewModel.UpdateButtonsEvent += this.OnUpdateButtonsEvent;

            // Both commands take their enabled state from the universe view model. They only
            // re-query it when UpdateButtonsEvent fires.
            this.AddGroupCommand = new DelegateCommand(this.AddGroup, () => this.alarmUniverseItemViewModel.CanCreateAlarmGroup);

            this.RemoveGroupsCommand = new DelegateCommand(this.RemoveGroups, () => this.alarmUniverseItemViewModel.CanRemoveAlarmGroups);
        }

        /// <summary>
        /// Gets the add groups command.
        /// </summary>
        public DelegateCommand AddGroupCommand { get; private set; }

        /// <summary>
        /// Gets the remove groups command.
        /// </summary>
        public DelegateCommand RemoveGroupsCommand { get; private set; }

        /// <summary>
        /// Creates new alarm group item.
        /// </summary>
        public void AddGroup()
        {
            this.alarmUniverseItemViewModel.OnNewAlarmGroupClicked();
        }

        /// <summary>
        /// Called when [update buttons event] executed.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The event arguments. </param>
        private void OnUpdateButtonsEvent(object sender, System.EventArgs e)
        {
            this.AddGroupCommand.RaiseCanExecuteChanged();
            this.RemoveGroupsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removes selected items.
        /// </summary>
        [CoverageExclude]
        private void RemoveGroups()
        {
            // Confirmation is asked only when something is selected. Nothing happens on an empty
            // or null selection.
            if ((this.alarmUniverseItemViewModel.SelectedItems != null)
                && (this.alarmUniverseItemViewModel.SelectedItems.Count > 0))
            {
                // Button2, the No button, is the default, so pressing Enter does not delete.
                var result = this._messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Question, DialogButtons.YesNo, DefaultMessageActionButton.Button2);

                // Only an explicit Yes removes groups. A null or false result leaves them.
                if (result == true)
                {
                    this.alarmUniverseItemViewModel.RemoveSelectedAlarmGroups();
                }
            }
        }
    }
}
