using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.DataLogging.Interfaces;
using Bellero.Modules.DataLogging.Models;
using Bellero.Modules.DataLogging.UndoRedoCommands;
using Bellero.Utilities;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANOModel.Model.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.PropertyInspector;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.PropertyInspector.ViewModels;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.JsonHelper;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.DataLogging.ViewModels
{
    /// <summary>
    /// View model for one logging record row; array or structure variables get child rows built
    /// from the variable's members.
    /// </summary>
    public sealed class LoggingRecordsItemsViewModel :
        WeakViewModelBase<ILoggingRecord>,
        IDataLoggingItemViewModel,
        IDisposable

    {
        private ILoggingRecord _record;
        private ITargetService _targetService;
        private IUnityContainer _unityContainer;
        private IBindingService _bindingFactory;
        private ObservableCollection<LoggingRecordsItemsViewModel> _children;
        private string _groupName;
        private bool _isChild;
        private IDataLoggingEditorViewModel _parent;
        private IUndoRedoStack _undoRedoStack;
        private IVariable _variable;

        public LoggingRecordsItemsViewModel(ILoggingRecord record, IUnityContainer unityContainer, IBindingService bindingFactory, IUndoRedoStack undoRedoStack, IDataLoggingEditorViewModel parent)
            : base(record)
        {
            //Parameter initialization area
            _record = record;
            _unityContainer = unityContainer;
            _bindingFactory = bindingFactory;
            _undoRedoStack = undoRedoStack;
            _parent = parent;

            // Null when the record's parent is not a logging group; the name is only passed on to
            // undo entries.
            _groupName = (record.Parent as ILoggingGroup)?.Name;

            _targetService = _unityContainer.Resolve<ITargetService>();
            _unityContainer.Resolve<IDialogService>();

            VariableSelectorCommand = new DelegateCommand(OnVariableSelector_Clicked);

            // A record with no variable name keeps Variable null and has no children.
            if (!string.IsNullOrEmpty(_record.VariableName))
            {
                Variable = VariableManager.FindByName(VariableName);
                // An unknown name leaves the row without a variable or children rather than
                // failing construction.
                if (Variable is null)
                {
                    return;
                }

                // Only arrays and structures get child rows; the null-conditional result is
                // unwrapped with Value, so it needs Variable to be non-null, which the check above
                // ensures.
                if ((Variable?.ArrayEnabled).Value || Variable?.UdtType?.Type == "Structure")
                {
                    ReloadChildren();
                }
            }
        }

        #region Properties

        public ObservableCollection<LoggingRecordsItemsViewModel> Children
        {
            get { return _children; }

            set { SetProperty(ref _children, value); }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get
            {
                // Empty text returns the picker's own items; any other text filters Triggers
                // instead of the passed items, with a case-sensitive current-culture substring
                // match.
                return (text, items) =>
                {
                    if (string.IsNullOrEmpty(text))
                        return items;
                    return Triggers.Where(x => x.IndexOf(text, StringComparison.CurrentCulture) != -1);
                };
            }
        }

        public bool IsChild
        {
            get { return _isChild; }
        }

        public IVariable Variable
        {
            get
            {
                return _variable;
            }
            set
            {
             
                _variable = value;
            }
        }

        public DelegateCommand VariableSelectorCommand { get; private set; }

        /// <summary>
        /// Opens the property selector and keeps only the part of the chosen text before the first
        /// dot, so a member path such as "A.B" binds the record to "A".
        /// </summary>
        private void OnVariableSelector_Clicked()
        {
            if (_unityContainer != null)
            {
                BindableDummyClass targetEntity = new BindableDummyClass();
                IDialogService dialogService = _unityContainer.Resolve<IDialogService>();
                IPropertySelectorView propertySelectorView = _unityContainer.Resolve<IPropertySelectorView>();
                var parameters = new Dictionary<string, object>
                {
                    { "DisplayConverter" , false},
                    { "CanSelectUserDataType" , false }
                };

                IPropertySelectorViewModel viewModel = _unityContainer.Resolve<IPropertySelectorViewModel>();
                viewModel.SetParameters(BindingMarkerType.VariableType, targetEntity, parameters);

                if (dialogService.ShowResizableDialogWindow(propertySelectorView, viewModel))
                {
                    if ((viewModel as PropertySelectorViewModel)?.SelectedDisplayText is string displayText)
                    {
                        string[] array = displayText.Split('.');
                        if (array != null && array.Length >= 1)
                        {
                            // Goes through the VariableName setter, so the name must be in
                            // Triggers and differ from the current one before anything changes.
                            VariableName = array[0].TrimValueSuffix();
                        }
                    }
                }
            }
        }

        public string Comment
        {
            get
            {
                return Variable?.Comments;
            }
        }

        public string DeviceAddress
        {
            get
            {
                return Variable?.Address;
            }
        }

        public bool IsDetailsButtonVisible
        {
            get { return Children != null && Children.Any(); }
        }

        public ILoggingRecord Record
        {
            get { return _record; }

            set { _record = value; }
        }

        public string Source
        {
            get
            {
                return Variable?.Source;
            }
        }

        /// <summary>
        /// Names of variables with no UDT type only; structure variables cannot be chosen by name
        /// through the setter.
        /// </summary>
        public IEnumerable<string> Triggers
        {
            get
            {
                return VariableManager?.Variables.Where(y => y.UdtType == null).Select(x => x.FullName);
            }
        }

        public IVariableService VariableManager
        {
            get
            {
                // Throws InvalidOperationException when the target service could not be resolved.
                return _targetService != null ? _targetService.VariableService : throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// The getter also lazily resolves Variable and raises change notices for the values
        /// derived from it.
        /// </summary>
        public string VariableName
        {
            get
            {
                // The suffix is trimmed before lookup, so stored and displayed names can differ.
                var localName = _record.VariableName.TrimValueSuffix();
                if (string.IsNullOrEmpty(_record.VariableName))
                {
                    Variable = null;
                }

                if (Variable is null)
                {
                    Variable = VariableManager.FindByName(localName);
                    OnPropertyChanged(() => Comment);
                    OnPropertyChanged(() => DeviceAddress);
                    OnPropertyChanged(() => Source);
                    OnPropertyChanged(() => IsDetailsButtonVisible);
                }
                return localName;
            }
            set
            {
                // Ignores empty names, names not in Triggers and the current name, so re-entering
                // the same value pushes no undo entry.
                if (!string.IsNullOrEmpty(value) && Triggers.Contains(value) && _record.VariableName.TrimValueSuffix() != value)
                {
                    SetVariable(value);
                    RefreshAllProperty();
                }
            }
        }

        #endregion Properties

        #region IDisposable

        /// <summary>
        /// Children are disposed first, since each child holds its own record and resources.
        /// </summary>
        public void Dispose()
        {
            //Dispose area
            DisposeChildren();
            CleanUp();
            Model = null;
            _record = null;
        }

        #endregion IDisposable

        /// <summary>
        /// Unlike the constructor and SetVariable, this reloads children only for arrays and never
        /// for child rows; structures lose their children here.
        /// </summary>
        public void VariableName_Update()
        {
            if (string.IsNullOrEmpty(VariableName))
            {
                _variable = null;
                if (Children != null && Children.Any())
                {
                    Children.Clear();
                }
            }
            else
            {
                _variable = VariableManager.FindByName(VariableName);
                if (Variable != null && Variable.ArrayEnabled && !IsChild)
                {
                    ReloadChildren();
                }
                else
                {
                    if (Children != null && Children.Any())
                    {
                        Children.Clear();
                    }
                }
            }
            RefreshAllProperty();
        }

        #region Logical Area

        private void DisposeChildren()
        {
            // Each child is disposed before the collection is dropped, so replaced children leave
            // nothing behind.
            Children?.ForEach(x => x.Dispose());
            Children?.Clear();
            Children = null;
        }

        private void RefreshAllProperty()
        {
            OnPropertyChanged(() => VariableName);
            OnPropertyChanged(() => Variable);
            OnPropertyChanged(() => Comment);
            OnPropertyChanged(() => DeviceAddress);
            OnPropertyChanged(() => Source);
            OnPropertyChanged(() => IsDetailsButtonVisible);
        }

        /// <summary>
        /// Every child gets a new unattached record from the data logging service; the children are
        /// for display and are not added to any group.
        /// </summary>
        private void ReloadChildren()
        {
            DisposeChildren();
            Children = new ObservableCollection<LoggingRecordsItemsViewModel>();
            VariableServiceWrapper variableServiceWrapper = new VariableServiceWrapper(Variable);
            variableServiceWrapper.GetAllChildren().ForEach(variable =>
            {
                // The initializer sets _isChild before VariableName, so the setter's SetVariable
                // skips pushing an undo entry for the child.
                LoggingRecordsItemsViewModel item = new LoggingRecordsItemsViewModel(_targetService.DataLoggingService.CreateLoggingRecord(null), _unityContainer, _bindingFactory, _undoRedoStack, _parent)
                {
                    Variable = variable,
                    _isChild = true,
                    VariableName = variable.Name
                };
                Children.Add(item);
            });
        }

        /// <summary>
        /// Order matters: the undo entry needs the old value cloned before the property is replaced
        /// by the new binding.
        /// </summary>
        private void SetVariable(string value)
        {
            // Callers pass only names from Triggers, so the lookup is expected to find a variable.
            IVariable variable = VariableManager.FindByName(value);
            var binding = BindingHelper.CreateVariableBindingData(value, variable.Id, _bindingFactory, BindingMode.OneWayToSource);
            binding?.Synchronize();
            IProperty variableNameProperty = Record.Properties.FirstOrDefault(x => x.Name == "VariableName");

            if (variableNameProperty != null)
            {
                // Only top-level rows record undo; child rows never reach the stack.
                if (!IsChild)
                {
                    IPropertyValue oldValue = variableNameProperty.Value.Clone();
                    UpdateStack(oldValue, binding);
                }

                Record.Properties["VariableName"] = binding;
            }

            Variable = variable;
            // Here structures also reload children, as well as arrays.
            if ((Variable != null && Variable.ArrayEnabled) || Variable.UdtType != null)
            {
                ReloadChildren();
            }
            else
            {
                if (Children != null && Children.Any())
                {
                    Children.Clear();
                }
            }
        }

        /// <summary>
        /// Pushes a Modify entry keyed by this record's id and group id for the VariableName
        /// property.
        /// </summary>
        private void UpdateStack(object oldValue, object newValue)
        {
            ILocalizationFactory localizationFactory = _unityContainer.Resolve<ILocalizationFactory>();
            Dictionary<int, int> RecordIds = new Dictionary<int, int> { { Model.Id, Model.LoggingGroupId } };
            LoggingRecordUndoRedoCommand undoRedoCommand = new LoggingRecordUndoRedoCommand(new UndoRedoRecordArgs(Infrastructure.Defines.UndoableAction.Modify, _unityContainer, RecordIds, _groupName, UndoRedoEditorType.GroupLoggingEditor, localizationFactory, UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), "VariableName"));

            // Falls back to a fixed English format when the localized format is missing.
            undoRedoCommand.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", "Logging Record", "Variable Name");
            _undoRedoStack.Push(undoRedoCommand);
        }

        #endregion Logical Area

        #region Helper

        /// <summary>
        /// Only raises the notice; re-reading VariableName then refreshes the derived values.
        /// </summary>
        internal void UpdateVariableName()
        {
            if (_record?.Properties != null)
            {
                OnPropertyChanged("VariableName");
            }
        }

        #endregion Helper
    }

    /// <summary>
    /// Gives ReloadChildren a list copy of the variable's direct children.
    /// </summary>
    internal class VariableServiceWrapper
    {
        private IVariable _variable;

        public VariableServiceWrapper(IVariable _variable)
        {
            this._variable = _variable;
        }
        internal List<IVariable> GetAllChildren()
        {
            return _variable.Children.ToList();
        }
    }
}
