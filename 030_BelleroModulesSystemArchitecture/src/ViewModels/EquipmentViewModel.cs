/*
 * Wraps one equipment model as a grid row. It shows its Name and IpAddress, and records each edit
 * made through them on an undo/redo stack before the model changes. The view model listens to the
 * model in two ways: directly through its Properties collection, and weakly through the model's
 * own change events. It forwards these changes to the view and publishes
 * EquipmentPropertyChangedEvent. It also asks the driver service to reconcile the equipment, and
 * refreshes variable addresses when the service reports an address change. A model-side veto
 * handler blocks names that are not unique in their folder. Dispose and
 * ReplaceWithNewModelInstance remove both subscriptions before the model reference is dropped or
 * swapped.
 */
using System.Runtime.CompilerServices;
using Bellero.Infrastructure.Interfaces.ConditionExecutors;
using Bellero.Modules.SystemArchitecture.SystemArchitectureUndoableCommands;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Services.Device;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows; 
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.Infrastructure.Attributes;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Bellero.SharedInterfaces.Events;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;


    using BRASANO.BRASANOCore.Interfaces.Internal;

    public sealed class EquipmentViewModel : WeakViewModelBase<IEquipment>, IRowViewModel, IDisposable
    {
        private const string IecAddress = "IecAddress";
        private readonly IList<string> mAddressProperty = new List<string> { "Address Mode", "Addressing Mode" };
        private IUnityContainer mContainer;
        /// <summary>
        /// Identifies the owning driver in mDriverService.Drivers. If no driver has this ID,
        /// GetPropertyValue finds nothing and returns default values.
        /// </summary>
        private int mDriverId;
        private IDriverService mDriverService;
        private IEquipmentConditionExecutor mEquipmentConditionExecutor;
        private IEventAggregator mEventAggregator;
        private IDevicesViewModel mParent;
        private IUndoRedoStack mUndoRedoStack;
        private bool isEnable;
        public EquipmentViewModel(IEquipment model, int driverId, IDriverService driverService, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IDevicesViewModel parent = null)
            : base(model)
        {
            mParent = parent;
            mEventAggregator = eventAggregator;
            DriverId = driverId;
            mUndoRedoStack = undoRedoStack;
            mContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            mEquipmentConditionExecutor =
                mContainer.Resolve<IEquipmentConditionExecutor>();
            IsDetailsButtonVisible = false;
            // mDriverService must be assigned before InitializeDefaultProperties. GetPropertyValue
            // reads mDriver, which goes through the driver service.
            mDriverService = driverService;
            InitializeDefaultProperties();
            SubscribePropertyChange();
            SubscribeCancelNameChangeEvent();
        }
        public int DriverId
        {
            get { return mDriverId; }
            private set { mDriverId = value; }
        }

        public IUndoRedoStack UndoRedoStack
        {
            get { return mUndoRedoStack; }
        }

        public override void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Raises a change notification for the property whose errors changed before the base
            // handles the error change, so bindings read the value again together with its new
            // error state.
            OnPropertyChanged(e.PropertyName);
            base.OnErrorChanged(sender, e);
        }

        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            // Only renames are vetoed, and only when the new name already exists in the folder.
            // Changes to other properties always pass.
            if (e.Name == "Name")
            {
                e.Cancel = CheckNameAlreadyExist(e.Value as string);
            }
        }

        public IEquipment Equipment
        {
            get { return Model; }
        }

        public int ID
        {
            get
            {
                return Model.ID;
            }
        }

        /// <summary>
        /// Gets or sets IpAddress. (Property Grid / Device tabs)
        /// </summary>
        [ConditionalProperty(DependentOnProperties = "ConnectMode")]
        public string IpAddress
        {
            get
            {
                IProperty property;
                // The running accessor is named "get_IpAddress" or "set_IpAddress". Cutting off
                // the first four characters gives "IpAddress", the property name looked up in the
                // model's property tree.
                return GetPropertyValue<string>(MethodBase.GetCurrentMethod().Name.Substring(4), out property);
            }

            set
            {
                IProperty property;
                var oldVal = GetPropertyValue<string>(MethodBase.GetCurrentMethod().Name.Substring(4), out property);
                // The write happens only if the value changed, the property exists, and the parent
                // asks for grid editing. With no parent, or with grid editing off, the assignment
                // is silently dropped.
                if (value != oldVal
                    && property != null
                    && mParent?.IsGridEditingRequired == true)
                {
                    // Set IsUnderPropertyCollection to true when the grid edit option used
                    PushPropertyChangedUndoableCommand(property.GetFullName(), oldVal, value, true, nameof(IpAddress));
                    // The new text goes into the existing value container rather than replacing
                    // Value. If the value is not a container, the model keeps its old data,
                    // although the undo entry was pushed and the notification below is still
                    // raised.
                    if (property.Value is IValueContainer valueContainer)
                    {
                        valueContainer.Data = value;
                    }

                    OnPropertyChanged(() => IpAddress);
                }
            }
        }

        public bool IsDetailsButtonVisible { get; set; }

        public bool IsEnabled
        {
            get {                
                return isEnable;
            }
            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                // A rename needs a unique name, one that is not blank, a false result from
                // ValidationHelper.NameValidation, and an actual change. isUnderPropertyCollection
                // is false because Name is a direct member of the model and not an entry in its
                // property collection.
                if (!CheckNameAlreadyExist(value) && !string.IsNullOrWhiteSpace(value)
                    && !ValidationHelper.NameValidation(value) && Model.Name != value)
                {
                    PushPropertyChangedUndoableCommand("Name", Model.Name, value, false);
                    Model.Name = value;
                }
            }
        }

        /// <summary>
        /// Gets the Driver
        /// </summary>
        private IDriver mDriver
        {
            // Searched again on every access. It is null when the driver list holds no driver with
            // mDriverId.
            get { return mDriverService.Drivers.FirstOrDefault(x => x.ID == mDriverId); }
        }

        private IVariableService VariableService => mContainer?.Resolve<IVariableService>();

        public override bool ConditionPropertyExecute(string propertyName)
        {
            // Falls back to the base rule only when the container had no equipment condition
            // executor.
            return mEquipmentConditionExecutor != null ? mEquipmentConditionExecutor.ConditionPropertyExecute(Model, propertyName) : base.ConditionPropertyExecute(propertyName);
        }

        private bool CheckNameAlreadyExist(string value)
        {
            // Returns true when the name is NOT unique in the folder, which is the case that
            // blocks a rename.
            return !VariableService.QueryProvider.IsNameUniqueForFolder(value);
        }

        private void PushPropertyChangedUndoableCommand(
            string propertyName,
            object oldValue,
            object newValue,
            bool isUnderPropertyCollection = true,
            [CallerMemberName] string viewModelPropertyName = null)
        {
            // After Dispose sets Model to null, edits record nothing. The command arguments map
            // this equipment's ID to its driver ID so the command can find both again on undo or
            // redo.
            if (Model != null)
            {
                var propertyChangedUndoableCommand = new SystemArchitectureUndoableCommand(
                    new SystemArchitectureUndoableCommandArgs(
                        UndoableAction.Property,
                        mDriverService,
                        new Dictionary<int, int>() { { Model.ID, DriverId } },
                        mContainer)
                    {
                        DriverId = DriverId,
                        DevicesViewModel = mParent,
                        PropertyName = propertyName,
                        OldValue = oldValue,
                        NewValue = newValue,
                        IsUnderPropertyCollection = isUnderPropertyCollection,
                        ViewModelPropertyName = viewModelPropertyName
                    });
                UndoRedoStack.Push(propertyChangedUndoableCommand, false);
            }
        }
        
        public void Dispose()
        {
            // Handlers are removed while Model still points at the source they were attached to.
            // Nulling Model first would leave them attached to the old model.
            UNSubscribePropertyChanged();
            UNSubscribeCancelNameChangeEvent();
            CleanUp();
            Model = null;
        }

        public void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only PropertyChangedWithNameEventArgs are forwarded. With an ActualPropertyName, the
            // change is re-raised under its last dotted segment and also published on the event
            // aggregator with the original name. Without one, only a "Name" change is re-raised.
            if (e is PropertyChangedWithNameEventArgs propertyChangedWithNameEventArgs)
            {
                var propertyName = propertyChangedWithNameEventArgs.ActualPropertyName;
                if (!String.IsNullOrEmpty(propertyName))
                {
                    propertyName = MapPropertyName(propertyName);

                    switch (propertyName.ToUpperInvariant())
                    {
                        case "IPADDRESS":
                            if (!SetDefaultIpAddressIfNullOrEmpty())
                            {
                                OnPropertyChanged(() => IpAddress);
                            }
                            break;
                    }

                    OnPropertyChanged(propertyName);
                    HandleConditionalProperties(propertyName);
                    mEventAggregator?.GetEvent<EquipmentPropertyChangedEvent>()?.Publish(new DataGridItemPropertyChangeEventArgs(this, e.PropertyName));
                }
                else
                {
                    propertyName = propertyChangedWithNameEventArgs.PropertyName;
                    if (!String.IsNullOrEmpty(propertyName) && propertyName.Equals("Name", StringComparison.Ordinal))
                    {
                        OnPropertyChanged(propertyName);
                    }
                }
            }
            
            // Runs for every change event, whatever its argument type. Only the Address result
            // code triggers an address refresh of this equipment's variables.
            if (mDriverService.UpdateEquipmentProperties(Model?.Parent as IDriver, Model) == (int)ModelPropertyChangeResult.Address)
            {
                VariableService.UpdateAddressOnPropertyChanged(Equipment);
            }
        }

        public void ReplaceWithNewModelInstance(IEquipment equipment)
        {
            // Swapping in the same instance would only unsubscribe and subscribe again, so it
            // returns early.
            if (Model == equipment)
            {
                return;
            }

            UNSubscribePropertyChanged();
            UNSubscribeCancelNameChangeEvent();
            CleanUp();
            Model = equipment;
            SubscribePropertyChange();
            SubscribeCancelNameChangeEvent();
        }

        public void SubscribeCancelNameChangeEvent()
        {
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>
                .AddHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
        }

        public void SubscribePropertyChange()
        {
            if (Model != null)
            {
                // Removing before adding keeps the handler from being attached twice when this
                // method is called more than once.
                Model.Properties.PropertyChanged -= this.OnPropertiesPropertyChanged;
                Model.Properties.PropertyChanged += this.OnPropertiesPropertyChanged;
            }

            // An empty property name makes the WPF weak event manager deliver changes for all
            // properties of the model itself, in addition to the changes from its Properties
            // collection.
            PropertyChangedEventManager
                .AddHandler(Model, OnPropertiesPropertyChanged, string.Empty);
        }

        public void UNSubscribeCancelNameChangeEvent()
        {
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>
                .RemoveHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
        }



        public void UNSubscribePropertyChanged()
        {
            if (Model != null)
            {
                Model.Properties.PropertyChanged -= this.OnPropertiesPropertyChanged;
            }

            PropertyChangedEventManager
                .RemoveHandler(Model, OnPropertiesPropertyChanged, string.Empty);
        }

        private T GetPropertyValue<T>(string name, out IProperty property)
        {
            property = null;
            T value = default(T);
            if (mDriver != null && Model != null)
            {
                var properties = new List<IProperty>();
                // The whole property tree is flattened so that nested properties match by exact
                // name. The first match wins.
                CommonHelper.PropertiesDescendantsAndSelf(Model.Properties, properties);

                property = properties.FirstOrDefault(x => x.Name == name);
                if (property == null)
                {
                    return value;
                }

                if (!property.Hidden)
                {
                    if (property.Value is IValueContainer valueContainer)
                    {
                        value = (T)valueContainer.Data;
                    }
                }
                else
                {
                    if (name.Equals("IpAddress"))
                    {
                        value = (T)(object)"0.0.0.0";
                    }
                }
            }

            return value;
        }

        private void InitializeDefaultProperties()
        {
            IProperty property;
            var ipAddressStr = GetPropertyValue<string>(nameof(IpAddress), out property);
            if (property != null)
            {
                // isEnable is set here without a notification because no binding exists yet. A
                // hidden IpAddress property disables the row, and a missing one leaves it false.
                isEnable = !property.Hidden;

                if (string.IsNullOrEmpty(ipAddressStr))
                {
                    property.Value = new StringValue("127.0.0.1");
                }
            }
        }

        private string MapPropertyName(string propertyName)
        {
            var strippedPropertyName = propertyName;

            // For example, "Network.IpAddress" maps to "IpAddress", and a name without dots comes
            // back unchanged.
            var strArr = propertyName.Split('.');
            if (strArr != null)
            {
                strippedPropertyName = strArr[strArr.Length - 1];
            }

            return strippedPropertyName;
        }

        private bool SetDefaultIpAddressIfNullOrEmpty()
        {
            if (Model?.Properties == null)
            {
                return false;
            }

            var prop = Model.Properties.GetPropertyFromCollection("IpAddress");

            // Only a StringValue holding null or an empty string is replaced. A missing property
            // or another value type returns false and leaves the model untouched.
            if (prop?.Value is StringValue name && string.IsNullOrEmpty(name.Value))
            {
                prop.Value = new StringValue("127.0.0.1");
                return true;
            }

            return false;
        }
    }
}
