using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.Helper
{
    /// <summary>
    /// One row of the older duplicate dialog (VariableDuplicateDialogViewModel): a variable whose device address each copy
    /// steps by <see cref="BitOffset"/> (a parent holds the rows of its array elements), or one bound source that each copy
    /// steps by <see cref="Increment"/>. The variable service's Duplicate reads the selected rows.
    /// </summary>
    public sealed class VariableBindingInfo : BindableBase, IVariableBindingInfo, INotifyDataErrorInfo
    {
        private static IUnityContainer _unityContainer;
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
        private readonly IVariable _lastVariable;
        private readonly bool? _isBindingIncrement;
        private bool? _isSelected = true;

        /// <summary>
        /// A row that steps the device address of <paramref name="variable"/>: with <paramref name="children"/> (the rows of
        /// its array elements) the children step, else the copy starts past <paramref name="subArray"/> (the last element,
        /// whose address lies furthest) or past the variable itself.
        /// </summary>
        public VariableBindingInfo(IVariable variable, IList<IVariableBindingInfo> children, IVariable subArray)
        {
            Variables = new List<IVariable> { variable };
            Children = children;
            TargetProperties = new List<IProperty>();
            SourceType = "DeviceAddress";
            SourceVariableName = variable.FullName;
            StartAddress = variable.Address;
            Value = variable.Address;
            _isBindingIncrement = false;
            _lastVariable = subArray ?? variable;
            if (children == null)
            {
                BitOffset = GetBitOffset(variable, _lastVariable);
            }
            else
            {
                foreach (var child in children.OfType<VariableBindingInfo>())
                {
                    child.SelectionChanged += OnChildSelectionChanged;
                }
            }
        }

        /// <summary>
        /// A row that steps the source that the properties of <paramref name="details"/> are bound to ("Var1.Value" gives
        /// "Var2.Value", "Var3.Value", ...).
        /// </summary>
        public VariableBindingInfo(BindingGroupDetails details)
        {
            TargetProperties = details.TargetProperties ?? new List<IProperty>();
            Variables = TargetProperties.Select(p => (p as IBindableProperty)?.GetPropertyObject?.Invoke() as IVariable)
                .Where(v => v != null).Distinct().ToList();
            SourceType = details.BindingType;
            var startIndex = DuplicateHelper.GetStartVariableNameIndex(details.BindingSource, out var sourceVariableName);
            SourceVariableName = sourceVariableName;
            Value = details.BindingSource.ElementName;
            Increment = new IncrementExpression(Value, startIndex, details.BindingType);
            _isBindingIncrement = true;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>Raised when the row's check changes, so the dialog can set its "all bindings" check.</summary>
        public event EventHandler SelectionChanged;

        public int BitOffset { get; }

        public IList<IVariableBindingInfo> Children { get; }

        public IncrementExpression Increment { get; set; }

        public bool? IsBindingIncrement => Children == null ? _isBindingIncrement : Common(Children.Select(c => c.IsBindingIncrement));

        /// <summary>A parent is checked when all its children are, unchecked when none is, and null for a mix.</summary>
        public bool? IsSelected
        {
            get => Children == null ? _isSelected : Common(Children.Select(c => c.IsSelected));
            set
            {
                if (Children == null)
                {
                    SetProperty(ref _isSelected, value);
                }
                else
                {
                    foreach (var child in Children)
                    {
                        child.IsSelected = value;
                    }

                    OnPropertyChanged(nameof(IsSelected));
                }

                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string SourceType { get; }

        public string SourceVariableName { get; }

        public string StartAddress { get; }

        public IList<IProperty> TargetProperties { get; set; }

        public IList<string> TargetPropertyNames => TargetProperties.Select(p => p.Name).ToList();

        public string Value { get; }

        public IList<IVariable> Variables { get; }

        public bool HasErrors => _errors.Count > 0;

        private static IUnityContainer UnityContainer => _unityContainer ?? (_unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer);

        private static IVariableService VariableService => UnityContainer.Resolve<IVariableService>();

        private static IDriverService DriverService => UnityContainer.Resolve<IDriverService>();

        public void ClearError()
        {
            if (_errors.Remove(nameof(Increment)))
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(Increment)));
                OnPropertyChanged(nameof(HasErrors));
            }
        }

        public void SetError(string error)
        {
            _errors[nameof(Increment)] = error;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(Increment)));
            OnPropertyChanged(nameof(HasErrors));
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return _errors.TryGetValue(string.IsNullOrEmpty(propertyName) ? nameof(Increment) : propertyName, out var error)
                ? new[] { error }
                : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Whether the last copy's device address is still one the device holds (the last element shifted by
        /// <see cref="BitOffset"/> times <paramref name="duplicateCount"/>); a parent checks each child. A binding row is
        /// checked by the wizard against the next sources.
        /// </summary>
        public bool Validate(uint duplicateCount)
        {
            if (Children != null)
            {
                return Children.Count(c => !c.Validate(duplicateCount)) == 0;
            }

            if (_isBindingIncrement == true)
            {
                return true;
            }

            var equipment = DriverService.GetEquipmentBasedOnName(_lastVariable.Source);
            var lastAddress = VariableService.CalculateAddress(equipment, _lastVariable.Address, BitOffset * (int)duplicateCount, VariableService.GetFirstVariableType(_lastVariable));
            if (string.IsNullOrEmpty(lastAddress))
            {
                SetError(LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDeviceAddressOutOfRange));
                return false;
            }

            ClearError();
            return true;
        }

        public void Dispose()
        {
            if (Children == null)
            {
                return;
            }

            foreach (var child in Children)
            {
                if (child is VariableBindingInfo row)
                {
                    row.SelectionChanged -= OnChildSelectionChanged;
                }

                child.Dispose();
            }
        }

        private static bool? Common(IEnumerable<bool?> values)
        {
            var distinct = values.Distinct().ToList();
            return distinct.Count == 1 ? distinct[0] : null;
        }

        /// <summary>
        /// The bits from the variable's address to the address past <paramref name="last"/> (the copy's start), as
        /// DuplicateDeviceAddressItemViewModel steps a start address; 0 when the driver can place no copy.
        /// </summary>
        private static int GetBitOffset(IVariable variable, IVariable last)
        {
            var equipment = DriverService.GetEquipmentBasedOnName(variable.Source);
            var type = VariableService.GetFirstVariableType(last);
            var nextAddress = DuplicateHelper.GetDefaultStartAddress((uint)last.Size, last.Address, type, equipment, DriverService);
            int offset = 0;
            if (string.IsNullOrEmpty(nextAddress) || !VariableService.CalculateAddressOffset(equipment, variable.Address, nextAddress, 1, ref offset, type))
            {
                return 0;
            }

            return offset;
        }

        private void OnChildSelectionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(IsSelected));
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
