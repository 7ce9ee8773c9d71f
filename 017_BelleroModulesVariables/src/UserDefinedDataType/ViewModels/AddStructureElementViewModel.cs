/*
 * Backs the control that adds an element to a user-defined structure. It tracks the structure
 * currently selected in the type tree, offers all variable types, and adds an element of the
 * chosen type to that structure through the variable type service. A different selection, or a
 * second pick of the selected type, triggers the add, unless _canAdd is set to skip it once. Each
 * successful add is pushed onto the Variables application undo stack and followed by an item-count
 * event. The target structure comes from SelectedVariableTypeChanged events and is cleared when
 * that structure is deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.ViewModels;
using Bellero.SharedInterfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.Infrastructure.Events;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    public class AddStructureElementViewModel : BindableBase
    {
        /// <summary>
        /// Separator used to take the last segment of a qualified type name as the element's base
        /// name.
        /// </summary>
        private const char Dot = '.';
        private readonly IEventAggregator _eventAggregator;
        private readonly IVariableTypeService _udtService;
        private readonly IUndoRedoFactory _undoRedoFactory;
        private readonly IVariableApplicationLimit _variableApplicationLimit;
        /// <summary>
        /// While false, a change of selection adds an element. When set true, it skips one add and
        /// is cleared again by the setter.
        /// </summary>
        private bool _canAdd;
        private bool _isAddElementEnabled;
        private bool _isOpen;
        private IVariableTypeItem _selectedItem;
        /// <summary>
        /// The structure that receives new elements. It is null until a SelectedVariableTypeChanged
        /// event arrives, or again after that structure is deleted. Add does nothing while it is
        /// null.
        /// </summary>
        private VariableTypeItemViewModel _structureItem;

        public AddStructureElementViewModel(IVariableTypeService udtService, 
            IEventAggregator eventAggregator, IUndoRedoFactory undoRedoFactory, 
            IVariableApplicationLimit variableApplicationLimit)
        {
            _selectedItem = GetInitialSelectedItem();
            _udtService = udtService;
            _eventAggregator = eventAggregator;
            _variableApplicationLimit = variableApplicationLimit;
            _undoRedoFactory = undoRedoFactory;
            AddStructureElementCommand = new DelegateCommand(Add, () => CanAdd);
            AddStructureElementWhenSelectedCommand = new DelegateCommand<IVariableTypeItem>(AddStructureElementWhenSelected);

            _udtService.EventHandler.Subscribe<VariableAddedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
            _udtService.EventHandler.Subscribe<VariableRemovedEvent>(e => RaiseCanExecuteChanged(e.EventArgs));
            _udtService.EventHandler.Subscribe<VariableTypeAddedEvent>(e => OnVariableTypeModified());
            _udtService.EventHandler.Subscribe<VariableTypeRemovedEvent>(e => OnVariableTypeModified());
            _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(e =>
            {
                _canAdd = true;
                SelectedItem = GetInitialSelectedItem();
            });
            // The null-conditional call skips the subscription when GetEvent returns null.
            _eventAggregator.GetEvent<SelectedVariableTypeChanged>()?.Subscribe(e => OnSelectedVariableTypeChanged(e));
        }
        public void UpdateStructureList()
        {
            OnPropertyChanged("Types");
            // Unlike the selection setter, this resets the field directly and raises the change by
            // hand, so the fallback to UDT never adds an element.
            if (_selectedItem == null || !Types.Contains(_selectedItem))
            {
                _selectedItem = GetInitialSelectedItem();
                OnPropertyChanged(() => SelectedItem);
            }
        }

        private void OnSelectedVariableTypeChanged(VariableTypeItemViewModel vm)
        {
            if (vm != null)
            {
                _structureItem = vm;
                // Adding is enabled only for a top-level item (no Parent) whose model is not a
                // symbol. The item is stored as the target even when disabled, and Add does not
                // check this flag itself.
                IsAddElementEnabled = vm.Parent == null && !vm.Model.IsSymbol;
            }
        }

        /// <summary>
        /// Does the same as UpdateStructureList. Neither goes through the setter, so both leave
        /// _canAdd unchanged and never trigger an add.
        /// </summary>
        private void OnVariableTypeModified()
        {
            OnPropertyChanged("Types");
            if (_selectedItem == null || !Types.Contains(_selectedItem))
            {
                _selectedItem = GetInitialSelectedItem();
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public DelegateCommand AddStructureElementCommand { get; private set; }

        public DelegateCommand<IVariableTypeItem> AddStructureElementWhenSelectedCommand { get; private set; }

        public string Caption
        {
            get { return $"{WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.Button_AddLabel)}{SelectedItem}"; }
        }

        public bool IsAddElementEnabled
        {
            get { return _isAddElementEnabled; }
            set
            {
                // SetProperty already raises the change when the value differs. The second call
                // raises it on every set, even when the value is unchanged.
                SetProperty(ref _isAddElementEnabled, value);
                OnPropertyChanged(() => IsAddElementEnabled);
            }
        }

        public bool IsCandidateVisible
        {
            get { return _isOpen; }
            set { SetProperty(ref _isOpen, value); }
        }

        public int? SelectedFolderId { get; set; }

        public IVariableTypeItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (SetProperty(ref _selectedItem, value))
                {
                    IsCandidateVisible = false;
                    OnPropertyChanged("Caption");
                    if (!_canAdd)
                    {
                        Add();
                    }
                    _canAdd = false;
                }
            }
        }

        public StructureViewModel StructureViewModel { get; set; }

        public ObservableCollection<IVariableTypeItem> Types
        {
            get { return VariableHelper.GetAllVariableTypes(_udtService); }
        }

        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // Fetched from the factory on each access: the Variables module's application-wide
                // stack.
                return _undoRedoFactory.GetUndoRedoStack(UndoableModule.Variables, UndoRedoStackType.Application);
            }
        }

        private bool CanAdd
        {
            get
            {
                return true;
            }
        }

        public void RemoveSelectedStructureItemOnDelete(VariableTypeItemViewModel structureItem)
        {
            // Only deleting the current target clears it; deleting any other structure item leaves
            // the target in place.
            if (_structureItem != null && structureItem == _structureItem)
            {
                _structureItem = null;
            }
        }


        private void Add()
        {
            if (_structureItem == null)
            {
                return;
            }

            if (SelectedItem != null)
            {

                var elementName = SelectedItem.Name;
                if (SelectedItem.Name.Contains(Dot))
                {
                    // For a selected type named "Lib.Motor" the base name becomes "Motor"; a name
                    // without a dot is used as is.
                    elementName = SelectedItem.Name.Split(Dot).Last();
                }
                // The new name is resolved among the children of the target structure, identified
                // by its model id.
                var name = _udtService.GetNewNameOnDataType(elementName, CopyModelType.StructureElement, parentId: _structureItem.Model.Id);

                // The limit check uses the full type name, not the shortened one. When it fails,
                // the limit info is created and nothing is added.
                if (!_variableApplicationLimit.CanAddStructElement(_structureItem.Name, SelectedItem.Name))
                {
                    _variableApplicationLimit.CreateVariableMaxLimitInfo();
                    return;
                }

                // A structure whose model reports errors through INotifyDataErrorInfo is left
                // unchanged. Models without that interface count as having no errors.
                if (HasTypeError(_structureItem.Model))
                {
                    return;
                }
                try
                {
                    // The progress indicator is turned on before the service call and turned off
                    // in the finally block, so it is reset even if adding throws.
                    _eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);
                    var parameter = _udtService.AddStructureElement(name, _structureItem.FullName, SelectedItem.Name);

                    // A null result means no element came back, so no undo entry is pushed; the
                    // count event is still published.
                    if (parameter != null)
                    {
                         var parameterID = parameter.ModelId;

                        // The entry records the Added action, a list holding only the new
                        // element's model id, and its type name; StructureViewModel is attached to
                        // it below.
                        var commandArgs = new VariableUndoableCommands.UdtUndoableCommandArgs(UndoableAction.Added, _udtService, new List<int> { parameterID }, parameter.VarTypeName);

                        commandArgs.StructureViewModel = StructureViewModel;

                       
                        var removeUDTCommand = new VariableUndoableCommands.UdtUndoableCommand(commandArgs);

                        UndoRedoStack.Push(removeUDTCommand);
                    }

                    _eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                }
                finally
                {
                    _eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                }
            }
            // Reached only when SelectedItem is null or the add ran to its end; the early returns
            // above skip this refresh.
            OnPropertyChanged("Types");
        }

        private void AddStructureElementWhenSelected(IVariableTypeItem selectedStructureElement)
        {
            if (selectedStructureElement != null)
            {
                // A second pick of the selected type adds straight away without checking _canAdd.
                // The name comparison is ordinal and case-sensitive.
                if (selectedStructureElement.Name.Equals(SelectedItem.Name))
                {
                    Add();
                }
                else
                {
                    SelectedItem = selectedStructureElement;
                }
            }
        }

        private IVariableTypeItem GetInitialSelectedItem()
        {
            return Bellero.Infrastructure.Helpers.VariableTypeItem.Factory(VariableTypes.UDT, VariableTypes.UDT.ToString(), null);
        }


        private bool HasTypeError(IVariableType type)
        {
            var errorCheck = type as INotifyDataErrorInfo;
            if (errorCheck != null)
            {
                return errorCheck.HasErrors;
            }
            return false;
        }

        /// <summary>
        /// One overload per event argument type, matching the added and removed subscriptions; both
        /// only make the command be queried again.
        /// </summary>
        private void RaiseCanExecuteChanged(IEnumerable<IVariable> target)
        {
            AddStructureElementCommand.RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged(IEnumerable<int> ids)
        {
            AddStructureElementCommand.RaiseCanExecuteChanged();
        }

    }
}
