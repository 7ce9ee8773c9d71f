/*
 * Exposes the add-folder and remove-folders commands of the variable universe view and forwards
 * the work to VariableUniverseItemViewModel. Command availability comes from its CanAddFolder and
 * CanRemoveFolders flags, which are re-read whenever it raises UpdateButtonsEvent. Removal asks
 * the user for confirmation first.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class VariableFolderViewModel : BindableBase
    {
        private IMessageBoxService _messageService;
        private VariableUniverseItemViewModel variableUniverseItemViewModel;
        public VariableFolderViewModel(VariableUniverseItemViewModel variableUniverseItemViewModel)
        {
            this.variableUniverseItemViewModel = variableUniverseItemViewModel;
            // Detaching before attaching keeps the handler registered once for this instance, even
            // when the same universe view model is passed in again.
            this.variableUniverseItemViewModel.UpdateButtonsEvent -= new EventHandler(OnUpdateButtonsEvent);
            this.variableUniverseItemViewModel.UpdateButtonsEvent += new EventHandler(OnUpdateButtonsEvent);
            var unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            // Stays null when the "IocContainer" resource is missing or is not a Unity container.
            _messageService = unityContainer?.Resolve<IMessageBoxService>();

            // The CanExecute lambdas are evaluated only when queried; OnUpdateButtonsEvent forces
            // the re-query after the universe view model reports a change.
            AddFolderCommand = new DelegateCommand(AddVariableFolder, () => this.variableUniverseItemViewModel.CanAddFolder);
            RemoveFoldersCommand = new DelegateCommand(RemoveVariableFolders, () => this.variableUniverseItemViewModel.CanRemoveFolders);
        }
        public DelegateCommand AddFolderCommand
        {
            get; private set;
        }
        public DelegateCommand RemoveFoldersCommand
        {
            get; private set;
        }

        private void AddVariableFolder()
        {
            variableUniverseItemViewModel.OnNewVariableFolderClicked();
        }
        private void OnUpdateButtonsEvent(object sender, EventArgs e)
        {
            AddFolderCommand.RaiseCanExecuteChanged();
            RemoveFoldersCommand.RaiseCanExecuteChanged();
        }
        [CoverageExclude]
        private void RemoveVariableFolders()
        {
            // Nothing happens without at least one selected item. Only an explicit Yes (true)
            // removes anything; No (false) or a closed box (null) leaves the folders in place.
            if (variableUniverseItemViewModel.SelectedItems != null && variableUniverseItemViewModel.SelectedItems.Count > 0)
            {
               bool? result =  _messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Warning, DialogButtons.YesNo, DefaultMessageActionButton.No);
                if(result.HasValue && result.Value == true)
                {
                    // Unlike the symbol link removal in SymbolLinkViewModel, this removes the
                    // folders only through the universe view model and does not touch the variable
                    // type service.
                    variableUniverseItemViewModel.RemoveSelectedVariableFolders();
                }
            }
        }
    }
}
