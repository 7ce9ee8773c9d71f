/*
 * Backs a control that creates a new user-defined structure through the variable type service.
 * Unlike the array and structure-element controls, it has no flag to skip an add: every real
 * change of SelectedItem creates a structure, while setting the same value again does nothing. The
 * always-enabled command also creates one. Variable add and remove events only make the view query
 * the command again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Variables.ViewModels;
using Bellero.SharedInterfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    public class AddStructureViewModel : BindableBase
    {
        private IVariableTypeService _udtService;
        private bool isOpen;
        private IVariableTypeItem selectedItem;

        public AddStructureViewModel(IVariableTypeService udtService, IEventAggregator eventAggregator)
        {
            // The field is set directly, so the initial UDT entry does not run the setter and
            // create a structure.
            selectedItem = GetInitialSelectedItem();
            _udtService = udtService;
            AddStructureCommand = new DelegateCommand(Add, () => CanAdd);

            // Added events carry variables and removed events carry ids; each picks the matching
            // overload, and both only query the command again.
            _udtService.EventHandler.Subscribe<VariableAddedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
            _udtService.EventHandler.Subscribe<VariableRemovedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
        }

        public DelegateCommand AddStructureCommand { get; private set; }

        public string Caption
        {
            get { return $"{WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.Button_AddLabel)}{SelectedItem}"; }
        }

        public bool IsCandidateVisible
        {
            get { return isOpen; }

            set { SetProperty(ref isOpen, value); }
        }

        public int? SelectedFolderId { get; set; }

        public IVariableTypeItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (SetProperty(ref selectedItem, value))
                {
                    IsCandidateVisible = false;
                    OnPropertyChanged("Caption");
                    // The chosen type only triggers the add; it is not passed on, since
                    // AddStructure takes only the name.
                    Add();
                }
            }
        }

        public ObservableCollection<IVariableTypeItem> Types
        {
            get { return VariableHelper.GetAllVariableTypes(_udtService); }
        }

        private bool CanAdd
        {
            get
            {
                return true;
            }
        }

        private void Add()
        {
            // The name is requested from the service for the "Structure" base before the selection
            // is checked.
            var name = _udtService.GetNewNameOnDataType("Structure", CopyModelType.Structure);

            // SelectedItem only guards the add here: with a null selection, no structure is added.
            if (SelectedItem != null)
            {
                _udtService.AddStructure(name);
            }
        }

        private IVariableTypeItem GetInitialSelectedItem()
        {
            return Bellero.Infrastructure.Helpers.VariableTypeItem.Factory(VariableTypes.UDT, VariableTypes.UDT.ToString(), null);
        }

        private void RaiseCanExecuteChanged(IEnumerable<IVariable> target)
        {
            AddStructureCommand.RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged(IEnumerable<int> ids)
        {
            AddStructureCommand.RaiseCanExecuteChanged();
        }


    }
}
