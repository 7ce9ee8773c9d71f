/*
 * Holds one row of a variable binding list: the source data (variable, equipment, driver, value,
 * device address) and the targets bound to it along with their display texts. When an increment
 * expression is set, each Incremented event refreshes NextValue with a preview of the next three
 * values. Validation messages are stored by property name and reported through
 * INotifyDataErrorInfo; SetError and ClearError raise the matching change events. Rows form a
 * tree: AddChild adds a child to the list and sets its ParentBinding, and Level comes from the
 * variable's ParentId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Controls;
using Bellero.Core.Device;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Helpers;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class VariableBindingInfo : BindableBase, INotifyDataErrorInfo
    {
        private IncrementExpression _increment;
        private bool _isSelected;
        private string _nextValue;
        private string _deviceAddressNextValue;
        private string _nextDeviceAddress;
        private DeviceAddressPropertyEditorItem _deviceAddressContext;
        /// <summary>
        /// Holds one message per property name; when no name is given, "Increment" is the key.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
        private bool _isExpanded;

        public VariableBindingInfo(BindingType bindingType)
        {
            BindingType = bindingType;
            // Being sets, adding the same target and property name pair or the same text twice
            // keeps only one copy.
            TargetVarList = new HashSet<(PropertyObject Target, string PropertyFullName)>();
            BindingTexts = new HashSet<string>();
            UndefinedBindingSources = new List<UndefinedSourceInfo>();
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                // IsDeviceAddressEnabled depends on IsSelected, so its change is announced here as
                // well.
                OnPropertyChanged(nameof(IsDeviceAddressEnabled));
            }
        }

        public string TargetName
        {
            get
            {
                // For example the texts "A" and "B" give "A, B"; with no texts the result is an
                // empty string.
                return string.Join(", ", BindingTexts);
            }
        }

        public object SourceType { get; set; }
        public string Value { get; set; }
        public string DeviceAddress { get; set; }
        public Guid? BindingSourceId { get; set; }
        public DuplicateType VariableDuplicateType { get; set; }
        public int BitOffset { get; set; }
        public string DuplicateVariableName { get; set; }
        public Variable Variable { get; set; }
        public Equipment Equipment { get; set; }
        public Driver Driver { get; set; }
        public VariableTypes VariableDataType { get; set; }
        public DeviceAddressPropertyEditorItem DeviceAddressContext { get => _deviceAddressContext;
            set
            {
                _deviceAddressContext = value;
                // The change is raised on every assignment, even when the same context is set
                // again.
                OnPropertyChanged(nameof(DeviceAddressContext));
            }
        }

        /// <summary>
        /// The null check only covers DeviceAddressContext; its Context is read directly.
        /// </summary>
        public ILocalizationTextProvider LocalizationProvider => DeviceAddressContext?.Context.LocalizationProvider;
        public Variable DeviceAddressSourceVariable { get; set; }
        public ISet<(PropertyObject Target, string PropertyFullName)> TargetVarList { get; }
        public ISet<string> BindingTexts { get; }
        public string NextValue { get => _nextValue;
            set
            {
                SetProperty(ref _nextValue, value);
            } }
        public string NextDeviceAddress { get => _nextDeviceAddress; set
            {
                SetProperty(ref _nextDeviceAddress, value);
            } }

        /// <summary>
        /// Only IsSelected's setter announces a change to this value; CanIncrementDeviceAddress
        /// raises no notification.
        /// </summary>
        public bool IsDeviceAddressEnabled => IsSelected && CanIncrementDeviceAddress;

        public bool CanIncrementDeviceAddress { get; set; }

        public string DeviceAddressNextValue { get => _deviceAddressNextValue; set
            {
                SetProperty(ref _deviceAddressNextValue, value);
            } }

        public IncrementExpression Increment
        {
            get => _increment;
            set
            {
                // The handler is detached from the old expression first, so only the current
                // expression can update NextValue; the assignment itself does not refresh
                // NextValue.
                if (_increment != null)
                {
                    _increment.Incremented -= Increment_Incremented;
                }

                _increment = value;

                if (_increment != null)
                {
                    _increment.Incremented += Increment_Incremented;
                }
            }
        }

        /// <summary>
        /// Gives one of the stored messages, or null when there are none.
        /// </summary>
        public string ErrorMessage => _errors.Values.FirstOrDefault();

        public IList<UndefinedSourceInfo> UndefinedBindingSources { get; }

        public BindingType BindingType { get; }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty property name is read as "Increment"; the result has either one
            // message or none.
            var v = string.IsNullOrEmpty(propertyName) ? "Increment" : propertyName;
            if (_errors.TryGetValue(v, out var error))
                return new[] {error};

            return Enumerable.Empty<string>();
        }

        public bool HasErrors => _errors.Count > 0;

        public void AddChild([NotNull] VariableBindingInfo child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));

            _children.Add(child);
            child.ParentBinding = this;
        }

        public IReadOnlyList<VariableBindingInfo> Children => _children;

        public VariableBindingInfo ParentBinding { get; private set; }

        /// <summary>
        /// Only two levels exist: 0 when there is no variable or it has no ParentId, and 1
        /// otherwise.
        /// </summary>
        public int Level => Variable?.ParentId == null ? 0 : 1;

        public bool HasItems => _children.Any();

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        private readonly List<VariableBindingInfo> _children = new List<VariableBindingInfo>();

        public void AddBindingTarget(PropertyObject target, string propFullName, string targetBindingText)
        {
            TargetVarList.Add((target, propFullName));
            BindingTexts.Add(targetBindingText);
        }

        private void Increment_Incremented(object sender, EventArgs e)
        {
            // The preview is worked out again after every increment.
            NextValue = GetNextSources(Increment);
        }

        public static string GetNextSources(IncrementExpression increment)
        {
            // With no expression the preview is empty; otherwise it is the next three values, e.g.
            // "first, second, third" from NextString(1), (2) and (3).
            if (increment == null)
                return string.Empty;

            string first = increment.NextString(1);
            string second = increment.NextString(2);
            string third = increment.NextString(3);

            return $"{first}, {second}, {third}";
        }

        public void SetError(string message, string propName = "Increment")
        {
            // A new message replaces any earlier one for the same property.
            _errors[propName] = message;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propName));
            OnPropertyChanged(nameof(HasErrors));
            OnPropertyChanged(nameof(ErrorMessage));
        }

        public void ClearError()
        {
            if (HasErrors)
            {
                // The keys are copied before clearing so that each cleared property still gets its
                // own ErrorsChanged event.
                var keys = _errors.Keys.ToList();
                _errors.Clear();
                keys.ForEach(p => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(p)));
                OnPropertyChanged(nameof(HasErrors));
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }
    }
}
