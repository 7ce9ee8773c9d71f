/*
 * Exposes a command for adding a user group, which hands the work to the parent universe item view
 * model and is enabled only while that view model's CanCreateUserGroup is true. Whenever the
 * parent raises UpdateButtonsEvent, the command re-queries that flag so bound buttons refresh.
 */
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public sealed class UserGroupViewModel : BindableBase
    {
        private readonly UserManagementUniverseItemViewModel userManagementUniverseItemViewModel;
        public UserGroupViewModel(UserManagementUniverseItemViewModel userManagementUniverseItemViewModel)
        {
            this.userManagementUniverseItemViewModel = userManagementUniverseItemViewModel;
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (container != null)
            {
                IMessageBoxService messageBoxService = container.Resolve<IMessageBoxService>();
            }

            // Removing the handler before adding it keeps this instance subscribed at most once.
            this.userManagementUniverseItemViewModel.UpdateButtonsEvent -= this.OnUpdateButtonsEvent;
            this.userManagementUniverseItemViewModel.UpdateButtonsEvent += this.OnUpdateButtonsEvent;

            // The predicate reads the parent's flag each time CanExecute is evaluated, so the
            // result is never cached here.
            this.AddGroupCommand = new DelegateCommand(this.AddGroup, () => userManagementUniverseItemViewModel.CanCreateUserGroup);
        }

        public DelegateCommand AddGroupCommand { get; private set; }

        public void AddGroup()
        {
            this.userManagementUniverseItemViewModel.OnNewUserGroupClicked();
        }

        private void OnUpdateButtonsEvent(object sender, EventArgs e)
        {
            // Makes bound controls call the CanCreateUserGroup predicate again.
            this.AddGroupCommand.RaiseCanExecuteChanged();
        }
    }
}
