/*
 * Backs one row of a device-address duplication tree. A row holds a source variable, a cloned copy
 * whose address is edited, the start address for the duplicate, the address that follows it, and
 * one child row per child mapper. Changing StartAddress recomputes the offset from the source
 * address, refreshes NextDeviceAddress, range-checks the last variable and pushes the same offset
 * to every child, which repeats the cascade. The popup command builds the clone's address
 * properties, OK turns them into an address fed back through StartAddress, and cancel or Dispose
 * drops event subscriptions. Services sit in static fields shared by all rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.Device;
using Bellero.DomainLayer.Models.Variable;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.Variables.Helper;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.DeviceAddress;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class DuplicateDeviceAddressItemViewModel : BindableBase, IDuplicateDeviceAddressItemViewModel, INotifyDataErrorInfo, IDisposable
    {
        private static readonly IDeviceInfo DeviceInfo;
        /// <summary>
        /// Static and shared by every instance: each constructor overwrites _variableService, while
        /// the driver service, event aggregator and container are resolved once on first use
        /// through the properties below.
        /// </summary>
        private static IDriverService _driverService;
        private static IEventAggregator _eventAggregator;
        private static IUnityContainer _unityContainer;
        private static IVariableService _variableService;

        private readonly DeviceAddressPropertyViewModel _deviceAddressPropVm;
        /// <summary>
        /// Number of duplicates to be made; ValidateDeviceAddress multiplies the offset by it to
        /// find the furthest address reached.
        /// </summary>
        private readonly uint _duplicateCount = default;
        /// <summary>
        /// Variable whose address is range-checked: the last visible child when incrementing a
        /// variable that has children, otherwise the source itself.
        /// </summary>
        private readonly IVariable _lastVariable;
        /// <summary>
        /// Holds at most one message per property name; GetErrors wraps it in a one-element
        /// sequence.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        /// <summary>
        /// Edited copy of the source. Its address starts at the default start address and is
        /// rewritten on OK; Dispose releases it and sets it to null.
        /// </summary>
        private ClonedDuplicateVariable _clonedVariable;
        private bool _isDetailsButtonVisible;
        private ObservableCollection<AbstractPropertyViewModel> _selectedVariableDeviceAddressProperties;
        private string _startAddress;

        /// <summary>
        /// Child rows are built recursively with the same duplicate count before this row computes
        /// its own start address.
        /// </summary>
        public DuplicateDeviceAddressItemViewModel(SourceMapper sourceMapper, uint duplicateCount)
        {
            // Overwrites the shared static field; a null container leaves it null.
            _variableService = UnityContainer?.Resolve<IVariableService>();
            SourceVariable = sourceMapper.SourceVariable;
            SourceParent = sourceMapper.SourceParent;
            _duplicateCount = duplicateCount;

            _clonedVariable = new ClonedDuplicateVariable(SourceVariable);
            _deviceAddressPropVm = new DeviceAddressPropertyViewModel(EventAggregator);

            OkCommand = new DelegateCommand(OkCommandExecuted);
            PopupCommand = new DelegateCommand(InitializeEvent);
            CancelCommand = new DelegateCommand(Unsubscribe);

            Children = new List<IDuplicateDeviceAddressItemViewModel>();
            foreach (var child in sourceMapper.Children)
            {
                Children.Add(new DuplicateDeviceAddressItemViewModel(child, duplicateCount));
            }

            if (Children.Count > 0)
            {
                _isDetailsButtonVisible = true;
            }

            Source = SourceVariable.FullName;
            SourceDeviceAddress = SourceVariable.Address;
            IsIncrementEnabled = sourceMapper.CanIncrementDeviceAddress;
            // GetAllVisibleChildren must yield at least one item here, because Last() throws on an
            // empty sequence.
            if (IsIncrementEnabled && SourceVariable.Children?.Count > 0)
            {
                _lastVariable = _variableService.GetAllVisibleChildren(SourceVariable).Last();
            }
            else
            {
                _lastVariable = SourceVariable;
            }

            // Writes the backing field directly, so no change event fires and the children keep
            // the start addresses they computed themselves.
            SetStartAddress();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Always None; errors are reported only through INotifyDataErrorInfo.
        /// </summary>
        public ErrorLevels FirstErrorLevel => ErrorLevels.None;

        public void ClearError()
        {
            // Keys are copied before clearing so ErrorsChanged can still be raised for each
            // property that had an error; with no errors only HasErrors is announced.
            List<string> propertyNames = _errors.Keys.ToList();
            _errors.Clear();
            propertyNames.ForEach(p => { ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(p)); });

            OnPropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Returns an empty sequence when the property has no error, otherwise its single message.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (!_errors.TryGetValue(propertyName, out var error))
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable<string> result = new[] { error };
            return result;
        }

        /// <summary>
        /// Commits the edited clone. UpdateAddress may set StartAddress and start the cascade to
        /// the children, and then the property view model stops listening.
        /// </summary>
        public void OkCommandExecuted()
        {
            UpdateAddress();
            _deviceAddressPropVm.Unsubscribe();
        }

        /// <summary>
        /// A null or empty message removes the property's error and any other text replaces it;
        /// both cases raise ErrorsChanged and announce HasErrors.
        /// </summary>
        public void SetError(string propertyName, string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                _errors.Remove(propertyName);
            }
            else
            {
                _errors[propertyName] = error;
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            OnPropertyChanged(nameof(HasErrors));
        }

        public void Unsubscribe()
        {
            _deviceAddressPropVm?.Unsubscribe();
        }

        /// <summary>
        /// Unsubscribes before InitializeEvent so each call starts from a fresh subscription. The
        /// property list is rebuilt only when the helper reports true; otherwise the cached list
        /// stays. _driverService is already set here because the constructor reached DriverService
        /// through SetStartAddress.
        /// </summary>
        public void UpdateDeviceAddressProperties(IVariable variable)
        {
            _deviceAddressPropVm.Unsubscribe();
            _deviceAddressPropVm.InitializeEvent();
            if (Infrastructure.Helpers.DuplicateHelper.UpdateDeviceAddressProperties(variable, _driverService, _variableService))
            {
                _selectedVariableDeviceAddressProperties = DeviceAddressHelper.GetDeviceAddressProperties(variable, DeviceInfo, _deviceAddressPropVm, _variableService,
                    UnityContainer, _eventAggregator);
            }
        }

        /// <summary>
        /// Lazy static resolution: the first caller resolves and caches the instance, and later
        /// callers get the cached one.
        /// </summary>
        private static IDriverService DriverService => _driverService ?? (_driverService = UnityContainer.Resolve<IDriverService>());

        private static IEventAggregator EventAggregator => _eventAggregator ?? (_eventAggregator = UnityContainer.Resolve<IEventAggregator>());

        private static IUnityContainer UnityContainer => _unityContainer ?? (_unityContainer = (ResourceHelper.GetResource("IocContainer") as IUnityContainer));

        /// <summary>
        /// Offset between the source address and the start address, as left by
        /// CalculateAddressOffset. It stays 0 until a default start address is found or
        /// StartAddress changes.
        /// </summary>
        public int BitOffset { get; private set; }

        public DelegateCommand CancelCommand { get; }

        public IList<IDuplicateDeviceAddressItemViewModel> Children { get; }

        public bool HasErrors => _errors.Count > 0;

        public bool IsDetailsButtonVisible
        {
            get => _isDetailsButtonVisible;
            set => SetProperty(ref _isDetailsButtonVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether increment is enabled or not.
        /// </summary>
        public bool IsIncrementEnabled { get; set; }

        public string NextDeviceAddress { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand PopupCommand { get; private set; }

        public ObservableCollection<AbstractPropertyViewModel> SelectedVariableDeviceAddressProperties
        {
            get
            {
                // Built lazily from the clone on first read, unless UpdateDeviceAddressProperties
                // has already filled it.
                return _selectedVariableDeviceAddressProperties ?? (_selectedVariableDeviceAddressProperties =
                    DeviceAddressHelper.GetDeviceAddressProperties(_clonedVariable, DeviceInfo, _deviceAddressPropVm, _variableService, UnityContainer, _eventAggregator));
            }
        }

        public string Source { get; }

        public string SourceDeviceAddress { get; }

        public IVariable SourceParent { get; }

        public IVariable SourceVariable { get; }

        public string StartAddress
        {
            get => _startAddress;
            set
            {
                // All recalculation happens only when the value actually changes, because
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _startAddress, value))
                {
                    // The variable from GetFirstVisibleChildren supplies the variable type for the
                    // offset and next-address calculations.
                    IVariable lastVariable = _variableService.GetFirstVisibleChildren(SourceVariable);
                    IEquipment equipment = DriverService.GetEquipmentBasedOnName(SourceVariable.Source);

                    // offset starts at -1 and is passed by ref. Whatever value the service leaves
                    // becomes BitOffset, and ValidateDeviceAddress range-checks any negative
                    // value.
                    int offset = -1;
                    _variableService.CalculateAddressOffset(equipment, SourceVariable.Address, _startAddress, 1, ref offset, lastVariable.VariableType);
                    BitOffset = offset;

                    NextDeviceAddress = Infrastructure.Helpers.DuplicateHelper.GetNextDeviceAddress(_variableService, equipment, SourceVariable.Address, lastVariable.VariableType, BitOffset, true);
                    // NextDeviceAddress has a private setter that raises no event, so the change
                    // is announced here.
                    OnPropertyChanged(() => NextDeviceAddress);

                    ValidateDeviceAddress();
                    // Each child gets its own source address shifted by this row's BitOffset, and
                    // its setter repeats these steps for its own children. For example, a
                    // BitOffset of 16 moves every child 16 past its own source address.
                    foreach (DuplicateDeviceAddressItemViewModel child in Children)
                    {
                        child.StartAddress = GetChildStartAddress(child);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes, disposes the clone once (the field is nulled so a second call skips it)
        /// and disposes all child rows recursively.
        /// </summary>
        public void Dispose()
        {
            Unsubscribe();

            if (_clonedVariable != null)
            {
                _clonedVariable.Dispose();
                _clonedVariable = null;
            }

            if (Children != null)
            {
                foreach (IDuplicateDeviceAddressItemViewModel child in Children)
                {
                    child.Dispose();
                }
            }
        }

        /// <summary>
        /// Bound to PopupCommand: refreshes the clone's address properties and announces the list
        /// so the view rebinds to it.
        /// </summary>
        public void InitializeEvent()
        {
            UpdateDeviceAddressProperties(_clonedVariable);
            OnPropertyChanged(() => SelectedVariableDeviceAddressProperties);
        }

        private string GetChildStartAddress(DuplicateDeviceAddressItemViewModel duplicateDeviceAddressItemViewModel)
        {
            IEquipment equipment = DriverService.GetEquipmentBasedOnName(duplicateDeviceAddressItemViewModel.SourceVariable.Source);
            // A null result from CalculateAddress becomes an empty string.
            return _variableService.CalculateAddress(equipment, duplicateDeviceAddressItemViewModel.SourceVariable.Address, BitOffset,
                duplicateDeviceAddressItemViewModel.SourceVariable.VariableType) ?? string.Empty;
        }

        /// <summary>
        /// Computes a default start address from the first visible child's size and type. When one
        /// is found it becomes the start address, the clone's address and the basis of BitOffset;
        /// otherwise the start address is the source address and BitOffset stays 0.
        /// NextDeviceAddress is computed in both cases.
        /// </summary>
        private void SetStartAddress()
        {
            IVariable lastVariable = _variableService.GetFirstVisibleChildren(SourceVariable);
            IEquipment equipment = DriverService.GetEquipmentBasedOnName(SourceVariable.Source);
            string address = Infrastructure.Helpers.DuplicateHelper.GetDefaultStartAddress((uint)lastVariable.Size, SourceVariable.Address, lastVariable.VariableType, equipment, DriverService);
            if (!string.IsNullOrEmpty(address))
            {
                _startAddress = address;
                int offset = -1;
                _variableService.CalculateAddressOffset(equipment, SourceVariable.Address, _startAddress, 1, ref offset, lastVariable.VariableType);
                BitOffset = offset;
                _clonedVariable.Address = _startAddress;
            }
            else
            {
                _startAddress = SourceVariable.Address;
            }

            NextDeviceAddress = Infrastructure.Helpers.DuplicateHelper.GetNextDeviceAddress(_variableService, equipment, SourceVariable.Address, lastVariable.VariableType, BitOffset, true);
        }

        /// <summary>
        /// Builds an address from the clone's current properties, and a null result leaves
        /// everything unchanged. Assigning StartAddress recalculates the offset, validation and
        /// children only if the address differs.
        /// </summary>
        private void UpdateAddress()
        {
            IEquipment equipment = DriverService.GetEquipmentBasedOnName(SourceVariable.Source);
            string address = _variableService.CreateAddress(equipment, _clonedVariable);
            if (address != null)
            {
                _clonedVariable.Address = address;
                StartAddress = address;
            }
        }

        private void ValidateDeviceAddress()
        {
            // Does nothing when increment is disabled.
            if (IsIncrementEnabled)
            {
                VariableTypes variableTypes = _variableService.GetFirstVariableType(_lastVariable);
                IEquipment equipment = DriverService.GetEquipmentBasedOnName(_lastVariable.Source);
                int offsetForLastVisibleChildren = Infrastructure.Helpers.DuplicateHelper.GetOffsetForLastVisibleChildren(_lastVariable, _variableService, DriverService);
                // An offset from 0 up to but not including the last visible child's offset always
                // clears the error. Otherwise the last variable's address is shifted by BitOffset
                // times the duplicate count, and if no address results StartAddress gets the
                // localized out-of-range error. For example, a BitOffset of 8 with 4 duplicates
                // tests the address 32 past the last variable.
                if (BitOffset < 0 || BitOffset >= offsetForLastVisibleChildren)
                {
                    if (string.IsNullOrEmpty(_variableService.CalculateAddress(equipment, _lastVariable.Address, BitOffset * (int)_duplicateCount, variableTypes)))
                    {
                        string error = Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDeviceAddressOutOfRange;
                        SetError(nameof(StartAddress), LocExtension.GetLocalizedValue<string>(error));
                    }
                    else
                    {
                        ClearError();
                    }
                }
                else
                {
                    ClearError();
                }
            }
        }
    }
}
