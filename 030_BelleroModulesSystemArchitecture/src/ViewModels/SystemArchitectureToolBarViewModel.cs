/*
 * Drives the system architecture toolbar's Add Driver command. As a mediator component registered
 * at construction, it learns the object type of the explorer item chosen elsewhere and enables the
 * command only for driver-related types. Running the command shows the add-driver dialog. When the
 * user confirms, it forwards the chosen driver, equipment, data and display name to the other
 * components as an "AddDriver" message.
 */
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.ViewManagement;
using Bellero.Modules.SystemArchitecture.Helpers;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class SystemArchitectureToolBarViewModel : BindableBase, ISystemArchitectureMediatorComponent
    {
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Object type of the last explorer item received from the mediator; null when the last
        /// message was not an explorer item.
        /// </summary>
        private ObjectType? _objectType;
        private readonly IUIServiceProvider _uiServiceProvider;

        public SystemArchitectureToolBarViewModel(IUIServiceProvider uiServiceProvider)
        {
            _dialogService = uiServiceProvider.Resolve<IApplicationService>()?.DialogService;
            AddDriverCommand = new DelegateCommand(AddDriver, CanAddDriver);

            SystemArchitectureMediator.RegisterAsMediatorComponent(this);
            _uiServiceProvider = uiServiceProvider;
        }

        /// <summary>
        /// Enabled only for AllDrivers, Driver and Equipment; any other type, or none, disables the
        /// command.
        /// </summary>
        private bool CanAddDriver()
        {
            switch (_objectType)
            {
                case ObjectType.AllDrivers:
                case ObjectType.Driver:
                case ObjectType.Equipment:
                    return true;
                default:
                    return false;
            }
        }

        public DelegateCommand AddDriverCommand { get; }

        private void AddDriver()
        {
            // The dialog is shown only if the add-driver composition key yields an
            // AddDriverDialogViewModel.
            if (SystemArchitectureScreenController.CreateViewInfo(SystemArchitectureScreenController.SystemArchitectureAddDriverDialogCompositionKey, _uiServiceProvider).ViewModel is not AddDriverDialogViewModel)
            {
                return;
            }

            var dialogOptions = new DialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "ADD_DRIVER"),
                ResizeMode = ResizeMode.NoResize,
                StartupLocation = WindowStartupLocation.CenterOwner,
                IsDraggable = true
            };

            var result = _dialogService.ShowDialog(SystemArchitectureScreenController.SystemArchitectureAddDriverDialogCompositionKey, Application.Current.MainWindow, dialogOptions);

            // A dialog that ends with DialogResult false or null, or a result of another context
            // type, ends the command without sending anything.
            if (result.DialogResult is not true)
            {
                return;
            }

            if (result is not AddDriverDialogContext dialogContext)
            {
                return;
            }

            var driverInternalName = dialogContext.InternalName;
            var equipmentInternalName = dialogContext.EquipmentInternalName;
            var data = dialogContext.Data;
            var displayName = dialogContext.DisplayName;

            SystemArchitectureMediator.Send(this, "AddDriver", driverInternalName, equipmentInternalName, data, displayName);
        }

        public void SystemArchitectureMessageFromMediator(object message, string driverInternalName, string equipmentInternalName, Dictionary<string, object> data, string displayName)
        {
            // Every message updates the type, and the command re-queries CanAddDriver so the
            // toolbar button follows the selection.
            _objectType = (message as ISystemArchitectureExplorerItem)?.ObjectType;
            AddDriverCommand.RaiseCanExecuteChanged();
        }
    }
}
