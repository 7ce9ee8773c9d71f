/*
 * View model for a dialog that duplicates a chosen set of variables. From those variables it
 * builds a list of binding entries and keeps a tri-state "select all" flag in step with each
 * entry's selection. It reports a single validation message against NumberOfDuplicates through
 * INotifyDataErrorInfo and asks the variable service for the new names. The service and event
 * aggregator come from a container stored as a resource. A shared re-entry flag stops the master
 * flag and the entries from updating each other in a loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Variables.Helper;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BindingHelper = Bellero.Modules.Variables.Helper.BindingHelper;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class VariableDuplicateDialogViewModel : BindableBase, INotifyDataErrorInfo, IDuplicateViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IVariableService _variableService;
        private Dictionary<string, List<string>> _errors;
        private bool? _isAllBindingsSelected;
        private int _numberOfDuplicates;
        private Helper.VariableBindingInfo _selectedVariable;
        private string _errorMessage;
        /// <summary>
        /// Shared by the IsAllBindingsSelected setter and OnBindingSelectionChanged. When the
        /// master flag pushes a value to every entry, the SelectionChanged events this raises
        /// return at once instead of recomputing the master halfway through the loop, and the
        /// reverse also holds.
        /// </summary>
        private bool _isReEntry;
        /// <summary>
        /// Static, so every instance of this dialog shares it. It is set here in the constructor
        /// and whenever NumberOfDuplicates changes, and nothing in this class clears it.
        /// </summary>
        public static bool IsDirty { get; set; }
        public VariableDuplicateDialogViewModel(List<VariableItemViewModel> variablesToDuplicate)
        {
            // If the resource is missing or is not a Unity container, both service fields stay
            // null because of the null-conditional calls.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            _variableService = container?.Resolve<IVariableService>();
            _eventAggregator = container?.Resolve<IEventAggregator>();
            _errors = new Dictionary<string, List<string>>();
            // Assigned to the field directly, so no PropertyChanged is raised; IsDirty is set
            // explicitly further down instead.
            _numberOfDuplicates = 5;
            VariablesToDuplicate = variablesToDuplicate;
            // Must follow the VariablesToDuplicate assignment, because RefreshBindings reads that
            // list.
            RefreshBindings();
            IsDirty = true;
        }
        private void OnAllBindingsSelectionChanged()
        {
            foreach (var variable in BindingInfo)
            {
                // Null is the mixed state. It leaves every entry as it is; only true or false is
                // pushed down to the entries.
                if (_isAllBindingsSelected != null)
                    variable.IsSelected = _isAllBindingsSelected.Value;
            }
        }
        /// <summary>
        /// Works out the master flag from all entries. The loop stops at the first entry whose
        /// selection is null, or as soon as it has seen both a selected and a deselected entry. For
        /// example, [true,false] gives null, [true,true] gives true, [false,false] gives false, and
        /// an empty list gives false.
        /// </summary>
        private void OnBindingSelectionChanged(object sender, System.EventArgs e)
        {
            if (_isReEntry)
            {
                // Prevent re-entry
                return;
            }
            try
            {
                _isReEntry = true;
                bool selected = false;
                bool deselected = false;
                bool @null = false;
                foreach (var bind in BindingInfo)
                {
                    if (bind.IsSelected == null)
                    {
                        @null = true;
                        break;
                    }
                    if (bind.IsSelected.Value)
                    {
                        selected = true;
                    }
                    else
                    {
                        deselected = true;
                    }
                    if (selected && deselected)
                    {
                        @null = true;
                        break;
                    }
                }
                if (@null)
                {
                    // _isReEntry is still true here, so the setter raises PropertyChanged but
                    // returns before writing back to the entries.
                    IsAllBindingsSelected = null;
                }
                else if (selected)
                {
                    IsAllBindingsSelected = true;
                }
                else
                {
                    IsAllBindingsSelected = false;
                }
            }
            finally
            {
                _isReEntry = false;
            }
        }
        public event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;
        public IList<IVariableBindingInfo> BindingInfo { get; private set; }
        /// <summary>
        /// Used only as the starting capacity of each per-variable list in
        /// GenerateNewDuplicateVariableNames.
        /// </summary>
        public int DuplicateVariableCount { get; set; }
        public Dictionary<int, IList<DuplicateVariableKeyValuePair>> DuplicateVariableNames { get; private set; }
        public bool? IsAllBindingsSelected
        {
            get => _isAllBindingsSelected;
            set
            {
                // The cascade to the entries runs only when the value actually changes, because
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _isAllBindingsSelected, value))
                {
                    if (_isReEntry)
                    {
                        // Prevent re-entry
                        return;
                    }
                    try
                    {
                        _isReEntry = true;
                        OnAllBindingsSelectionChanged();
                    }
                    finally
                    {
                        _isReEntry = false;
                    }
                }
            }
        }
        public int NumberOfDuplicates
        { 
            get => _numberOfDuplicates; 
            set
            {
                if (SetProperty(ref _numberOfDuplicates, value))
                {
                    IsDirty = true;
                }
            }
        }
        public Helper.VariableBindingInfo SelectedBindingInfo
        { 
            get => _selectedVariable; 
            set => SetProperty(ref _selectedVariable, value);
        }
        public List<VariableItemViewModel> VariablesToDuplicate { get; }
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }
        /// <summary>
        /// SetError only ever writes the NumberOfDuplicates key, so this is true exactly while a
        /// SetError is still in force.
        /// </summary>
        public bool HasErrors => _errors.Any();
        public void ClearErrors()
        {
            _errors.Clear();
            ErrorMessage = "";
            OnPropertyChanged("HasErrors");
            // Raised so that a control bound to NumberOfDuplicates queries GetErrors again, which
            // now returns null.
            OnErrorsChanged(nameof(NumberOfDuplicates));
        }
        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name, which INotifyDataErrorInfo uses for object-level errors,
            // always gets null here.
            if (string.IsNullOrEmpty(propertyName) || !HasErrors)
                return null;
            if (_errors.TryGetValue(propertyName, out var errors))
                return errors;
            return null;
        }
        public void RefreshBindings()
        {
            BindingInfo = RefreshBindingInfo(VariablesToDuplicate);
            // Writes the backing field directly. This raises no PropertyChanged and does not set
            // IsSelected on any of the new entries.
            _isAllBindingsSelected = true;
        }
        public void SetError(string text)
        {
            ErrorMessage = text;
            // Replaces any earlier message, so the key always holds exactly one message.
            _errors[nameof(NumberOfDuplicates)] = new List<string> { ErrorMessage };
            OnPropertyChanged("HasErrors");
            OnErrorsChanged(nameof(NumberOfDuplicates));
        }
        private static bool IsDeviceAddressEnabled(VariableItemViewModel variable)
        {
            // Both conditions are needed: the flag must be on and the address must be non-empty.
            return variable.IsDeviceAddressEnabled && !string.IsNullOrEmpty(variable.Address);
        }
        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Looks at each variable in priority order. A device address gives one entry, with its
        /// last child's model as the third argument. Otherwise, a binding is merged into
        /// groupedBindings. Otherwise, its children are examined one by one. Entries for all
        /// grouped bindings are appended after all the per-variable entries.
        /// </summary>
        private IList<IVariableBindingInfo> RefreshBindingInfo(IList<VariableItemViewModel> selectedVariables)
        {
            var bindings = new List<IVariableBindingInfo>();
            var groupedBindings = new Dictionary<string, IDictionary<string, BindingGroupDetails>>();
            foreach (var selectedVariable in selectedVariables)
            {
                Helper.VariableBindingInfo binding = null;
                if (IsDeviceAddressEnabled(selectedVariable))
                {
                    IVariable subArray = null;
                    if (selectedVariable.Children.Any())
                    {
                        subArray = selectedVariable.Children.Last().Model;
                    }
                    binding = new Helper.VariableBindingInfo(selectedVariable.Model, null, subArray);
                    bindings.Add(binding);
                }
                else if (BindingHelper.HasBinding(selectedVariable.Model, out IBinding bind))
                {
                    // The shared dictionary is passed by ref, so variables whose bindings fall
                    // into the same group contribute to one structure and get entries only in the
                    // loop at the end.
                    Bellero.DomainLayer.Interface.Helpers.BindingHelper.UpdateBindingGroupDictionary(ref groupedBindings, bind);
                }
                else if (selectedVariable.Children.Any())
                {
                    IList<IVariableBindingInfo> arrayBinding = new List<IVariableBindingInfo>();
                    foreach (var arrayElement in selectedVariable.Children)
                    {
                        if (IsDeviceAddressEnabled(arrayElement))
                        {
                            binding = new Helper.VariableBindingInfo(arrayElement.Model, null, null);
                            arrayBinding.Add(binding);
                        }
                        else if (BindingHelper.HasBinding(arrayElement.Model, out IBinding arrayBind))
                        {
                            Bellero.DomainLayer.Interface.Helpers.BindingHelper.UpdateBindingGroupDictionary(ref groupedBindings, arrayBind);
                        }
                    }
                    // An array entry is made only when at least one element has a device address.
                    // Elements with bindings go into the groups instead. If neither applies to any
                    // element, binding stays null and this variable adds nothing.
                    if (arrayBinding.Any())
                    {
                        binding = new Helper.VariableBindingInfo(selectedVariable.Model, arrayBinding, null);
                        bindings.Add(binding);
                    }
                }
                // Only entries created for this variable get the handler, so the master flag
                // tracks their selection changes.
                if (binding != null)
                {
                    binding.SelectionChanged += OnBindingSelectionChanged;
                }
            }
            // A two-level dictionary: each value in every inner dictionary becomes its own entry
            // and is subscribed in the same way.
            foreach (var iDictionary in groupedBindings.Values)
            {
                foreach (var variable in iDictionary)
                {
                    var binding = new Helper.VariableBindingInfo(variable.Value);
                    bindings.Add(binding);
                    binding.SelectionChanged += OnBindingSelectionChanged;
                }
            }
            return bindings;
        }
        /// <summary>
        /// The outer loop counts copies and the inner loop walks the variables, so names are
        /// requested round-robin. With variables A and B and NumberOfDuplicates 3, the order is
        /// A,B,A,B,A,B, and each list ends up with 3 names. A count of zero or less returns an
        /// empty dictionary.
        /// </summary>
        public IDictionary<int, IList<DuplicateVariableKeyValuePair>> GenerateNewDuplicateVariableNames()
        {
            // Rebuilt on every call, so earlier results are discarded. Keys are variable Ids, so
            // variables sharing an Id would add to one list.
            DuplicateVariableNames = new Dictionary<int, IList<DuplicateVariableKeyValuePair>>();
            var tempList = new HashSet<string>();
            for (var i = 1; i <= NumberOfDuplicates; i++)
            {
                foreach (var variable in VariablesToDuplicate)
                {
                    if (!DuplicateVariableNames.TryGetValue(variable.Id, out IList<DuplicateVariableKeyValuePair> variableValue))
                    {
                        variableValue = new List<DuplicateVariableKeyValuePair>(DuplicateVariableCount);
                        DuplicateVariableNames[variable.Id] = variableValue;
                    }
                    var dupVariable = _variableService.GetNextAvailableVariableName(variable.Name, CopyModelType.Variable, tempList, variable.FolderId);
                    variableValue.Add(dupVariable);
                    // Every name handed out is recorded here, and tempList is passed to each later
                    // GetNextAvailableVariableName call in this run.
                    tempList.Add(dupVariable.VariableName);
                }
            }
            return DuplicateVariableNames;
        }
    }
}
