using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Device.PropertyProviders;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;

namespace Bellero.Core.Device
{
    /// <summary>
    /// The editor of a variable's device address. An edit of the address is told with <see cref="AddressChanged"/>, with
    /// the equipment and driver that the variable's source names (the duplicate wizard steps the copies' addresses from it).
    /// </summary>
    public class DeviceAddressPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public DeviceAddressPropertyEditorItem(DeviceAddressPropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }

        public new DeviceAddressPropertyEditorItemContext Context => (DeviceAddressPropertyEditorItemContext)base.Context;

        public event EventHandler<AddressChangedEventArgs> AddressChanged;

        public override bool IsEditable => Context.IsEditable;

        /// <summary>The address the editor shows (the context's value); setting it is an edit.</summary>
        public override object Value
        {
            get => Context.Value;
            set
            {
                if (Equals(Context.Value, value))
                {
                    return;
                }

                PreviousValue = Context.Value;
                Context.Value = value;
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(DeviceAddress));
                _ = SetValueOverrideAsync(value);
            }
        }

        public string DeviceAddress
        {
            get => Value as string;
            set => Value = value;
        }

        protected override async Task SetValueOverrideAsync(object value)
        {
            await SetValueAsync(value).ConfigureAwait(true);
            var variable = Context.PropertyObjects.FirstOrDefault() as Variable;
            var (equipment, driver) = await GetDeviceAsync(variable).ConfigureAwait(true);
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(variable, value as string, variable?.DataType, equipment, driver));
        }

        /// <summary>The equipment that the variable's source names and the driver above it; nulls when it names none.</summary>
        private static async Task<(Equipment, Driver)> GetDeviceAsync(Variable variable)
        {
            var storeInfo = AppContextProvider.CurrentContext?.CurrentStoreInfo;
            var factory = UIServiceProvider.Instance?.Resolve<IServiceClientFactory>();
            if (!(variable?.Source is BindingValue source) || factory == null)
            {
                return (null, null);
            }

            var driverService = factory.GetInstance<IDriverService>(storeInfo);
            var equipment = await driverService.GetEquipmentByName(source.BindingText).FirstOrDefaultAsync().ConfigureAwait(true);
            var driver = equipment?.ParentId == null ? null : await driverService.GetByIdAsync<Driver>(equipment.ParentId.Value).ConfigureAwait(true);
            return (equipment, driver);
        }
    }

    /// <summary>A new device address of a variable, with the equipment and driver the address belongs to.</summary>
    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(Variable variable, string deviceAddress, string variableDataType, Equipment equipment, Driver driver)
        {
            Variable = variable;
            DeviceAddress = deviceAddress;
            VariableDataType = variableDataType;
            Equipment = equipment;
            Driver = driver;
        }

        public Variable Variable { get; }

        public string DeviceAddress { get; }

        /// <summary>The variable's data type by name.</summary>
        public string VariableDataType { get; }

        public Equipment Equipment { get; }

        public Driver Driver { get; }
    }
}
