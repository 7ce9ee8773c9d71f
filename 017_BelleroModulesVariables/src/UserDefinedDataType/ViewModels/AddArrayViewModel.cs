/*
 * Drives the "add array" control: it offers the list of all variable types, a selected type, and
 * commands that create a new array variable of that type through the variable type service.
 * Choosing a different type, through SelectedItem or the select command, creates an array at once,
 * unless canAdd has been set to skip that one add. The type list is read again from the service
 * whenever types are added or removed. When the selected type is no longer listed, the selection
 * falls back to the UDT entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.ViewModels;
using Bellero.SharedInterfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    public class AddArrayViewModel : BindableBase
    {
        private bool _isOpen;
        private IVariableTypeItem _selectedItem;
        private IVariableTypeService _udtService;
        /// <summary>
        /// Works the opposite way to its name: while false, a change of SelectedItem or a second
        /// pick of the same type adds an array. Setting it true skips the next add, and the setter
        /// clears it again after any real change.
        /// </summary>
        private bool canAdd;

        public AddArrayViewModel(IVariableTypeService udtService, IEventAggregator eventAggregator)
        {
            // Starts on the UDT entry before the service is stored, so it does not depend on
            // the service being present.
            _selectedItem = GetInitialSelectedItem();
            _udtService = udtService;
            
            // CanAdd always returns true, so the command is always enabled; the
            // RaiseCanExecuteChanged calls below only make the view query it again.
            AddArrayCommand = new DelegateCommand(Add, () => CanAdd);
            SelectArrayToAddCommand = new DelegateCommand<object>(SelectArrayToAdd);

            if (udtService != null)
            {
                // Added events carry the variables and removed events carry their ids, so
                // RaiseCanExecuteChanged has one overload per argument type; both only query the
                // command again.
                _udtService.EventHandler.Subscribe<VariableAddedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
                _udtService.EventHandler.Subscribe<VariableRemovedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
                // Adding or removing a type refreshes the list, and the selection may be reset if
                // its type is gone.
                _udtService.EventHandler.Subscribe<VariableTypeAddedEvent>(e => OnArrayVariableModified());
                _udtService.EventHandler.Subscribe<VariableTypeRemovedEvent>(e => OnArrayVariableModified());
            }
            // After a project is created, canAdd is set to true so that resetting the selection to
            // UDT does not add an array at once.
            eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(e =>
            {
                canAdd = true;
                SelectedItem = GetInitialSelectedItem();
            });
        }

        private void OnArrayVariableModified()
        {
            UpdateArrayTypeList();
        }

        public DelegateCommand AddArrayCommand { get; private set; }

        public string Caption
        {
            get { return $"{WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.Button_AddLabel)}{SelectedItem}"; }
        }

        public bool IsCandidateVisible
        {
            get { return _isOpen; }

            set { SetProperty(ref _isOpen, value); }
        }

        public DelegateCommand<object> SelectArrayToAddCommand { get; private set; }

        public int? SelectedFolderId { get; set; }

        public IVariableTypeItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // SetProperty returns false when the value equals the current one, and the setter
                // then leaves before canAdd is cleared. A pending skip therefore stays in place
                // until the next real change.
                if (!SetProperty(ref _selectedItem, value))
                    return;

                IsCandidateVisible = false;
                OnPropertyChanged("Caption");
                if (!canAdd)
                {
                    // Selecting a new type is itself the add: with canAdd false, picking a type
                    // creates an array of that type right away.
                    Add();
                }
                canAdd = false;
            }
        }

        public ObservableCollection<IVariableTypeItem> Types
        {
            // The helper is called on each get, so every read, including the Contains checks
            // below, reflects the types the service holds at that moment.
            get { return VariableHelper.GetAllVariableTypes(_udtService); }
        }

        private bool CanAdd
        {
            get
            {
                return true;
            }
        }

        public void UpdateArrayTypeList()
        {
            OnPropertyChanged("Types");
            // If the selected type has gone from the list, selection falls back to UDT with
            // the add suppressed, so the fallback does not create an array.
            if (SelectedItem == null || !Types.Contains(SelectedItem))
            {
                canAdd = true;
                SelectedItem = GetInitialSelectedItem();
            }
        }

        private void Add()
        {
            // The name is requested even when SelectedItem is null; in that case nothing is added.
            var name = _udtService.GetNewNameOnDataType("Array", CopyModelType.Array);

            if (SelectedItem != null)
            {
                _udtService.AddArray(name, SelectedItem.Name);
            }

            // The refresh after the add puts the new type in the list, and if the selected type is
            // gone it resets the selection without a second add.
            UpdateArrayTypeList();
        }

        private IVariableTypeItem GetInitialSelectedItem()
        {
            return Bellero.Infrastructure.Helpers.VariableTypeItem.Factory(VariableTypes.UDT, VariableTypes.UDT.ToString(), null);
        }

        private void RaiseCanExecuteChanged(IEnumerable<IVariable> target)
        {
            AddArrayCommand.RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged(IEnumerable<int> ids)
        {
            AddArrayCommand.RaiseCanExecuteChanged();
        }

        private void SelectArrayToAdd(object commandParameter)
        {
            if (commandParameter != null)
            {
                var selectedStructureElement = commandParameter as IVariableTypeItem;
                if (selectedStructureElement != null)
                {
                    // Picking the type that is already selected would not change SelectedItem, so
                    // the setter would not run; this branch adds directly instead and still
                    // honours canAdd.
                    if (SelectedItem.Name.Equals(selectedStructureElement.Name, StringComparison.CurrentCulture))
                    {
                        if (!canAdd)
                            Add();
                    }
                    else
                    {
                        SelectedItem = selectedStructureElement;
                    }
                }
            }
        }
    }
}
