using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.DomainLayer.Services.Device;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Extensions;
using ErrorIdentifier = Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier;

namespace Bellero.DomainLayer.Models.Device
{
    /// <summary>
    /// Driver state
    /// </summary>
    /// <seealso cref="IDriver" />
    [Serializable]
    internal sealed class Driver : DataModel, IDriver
    {
        /// <summary>
        /// Held back from serialization and resolved again on first use through DriverService, so a
        /// deserialized driver gets a fresh service rather than a stale reference.
        /// </summary>
        [NonSerialized]
        private IDriverService driverService;

        private DataModelObservableCollection<IEquipment> _equipments;
        private int _id;
        private string _internalName;
        private string _manufacturerName;
        private string _moduleName;
        private string _portName;
        private string _equipmentInternalName;

        private IPropertyFactory _propFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="Driver"/> class.
        /// </summary>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public Driver(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            // Both constructors set the same Type and an empty equipment collection; only the
            // second keeps a property factory for use by FromDictionary.
            Type = "Driver";
            _equipments = new DataModelCollection<IEquipment>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Driver"/> class.
        /// </summary>
        /// <param name="propFactory">The property factory.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public Driver(IPropertyFactory propFactory, IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            Type = "Driver";
            _equipments = new DataModelCollection<IEquipment>();
            _propFactory = propFactory;
        }


        /// <summary>
        /// Gets or sets the equipment internal name.
        /// </summary>
        /// <value>
        /// The equipment internal name.
        /// </value>
        public string EquipmentInternalName
        {
            get { return _equipmentInternalName; }
            set { SetProperty(ref _equipmentInternalName, value); }
        }

        /// <summary>
        /// Gets the driver equipments.
        /// </summary>
        /// <value>
        /// The equipments.
        /// </value>
        public IEnumerable<IEquipment> Equipments { get { return _equipments; } }

        /// <summary>
        /// Gets the feedback item identifier.
        /// </summary>
        /// <value>
        /// The feedback item identifier.
        /// </value>
        public override string FeedbackItemIdentifier { get { return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", FeedbackItemType, "Driver", ID, 0); } }

        /// <summary>
        /// Gets the type of the feedback item.
        /// </summary>
        /// <value>
        /// The type of the feedback item.
        /// </value>
        public override FeedbackItemType FeedbackItemType { get { return FeedbackItemType.Sav; } }

        /// <summary>
        /// Gets or sets the driver id.
        /// </summary>
        /// <value>
        /// The driver id.
        /// </value>
        public int ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public override string Identifier { get { return InternalName; } }

 

        /// <summary>
        /// Gets or sets the driver internal name.
        /// </summary>
        /// <value>
        /// The driver internal name.
        /// </value>
        public string InternalName
        {
            get { return _internalName; }
            set { SetProperty(ref _internalName, value); }
        }

     

        /// <summary>
        /// Gets or sets the driver manufacturer name.
        /// </summary>
        /// <value>
        /// The driver manufacturer name.
        /// </value>
        public string ManufacturerName
        {
            get { return _manufacturerName; }
            set { SetProperty(ref _manufacturerName, value); }
        }

        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <value>
        /// The model id.
        /// </value>
        public override int ModelId { get { return _id; } }

        /// <summary>
        /// Gets or sets the driver module name.
        /// </summary>
        /// <value>
        /// The driver module name.
        /// </value>
        public string ModuleName
        {
            get { return _moduleName; }
            set { SetProperty(ref _moduleName, value); }
        }


        /// <summary>
        /// Gets or sets the port name.
        /// </summary>
        /// <value>
        /// The port name.
        /// </value>
        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value); }
        }




        /// <summary>
        /// Gets or sets the property conditions.
        /// </summary>
        /// <value>
        /// The property conditions.
        /// </value>
        public IDictionary<string, string> PropertyConditions { get; set; }


        private IDriverService DriverService
        {
            // Resolved lazily and cached in the field; a null result is not cached, so the locator
            // is asked again on the next access.
            get { return driverService ?? (driverService = DomainServiceLocator.Default.Resolve<IDriverService>()); }
        }

     



        /// <summary>
        /// Gets the validate targets.
        /// </summary>
        /// <value>
        /// The validate targets.
        /// </value>
        public override IEnumerable<IValidate> ValidateTargets
        {
            // Union and Distinct keep a target that is both a base target and an equipment from
            // being validated twice; a null equipment collection contributes nothing.
            get { return base.ValidateTargets.Union(_equipments?.OfType<IValidate>() ?? new List<IValidate>()).Distinct();}
        }

        internal override string ModelName => Name;


        /// <summary>
        /// Adds an equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        public void AddEquipment(IEquipment equipment)
        {
            _equipments.Add(equipment);
            equipment.Parent = this;
            // The new equipment's current errors are announced so that error views include them as
            // soon as it is attached; Parent is set first so those errors can refer to this
            // driver.
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((equipment as IValidate).GetErrorsOrEmpty()));

        }



        /// <summary>
        /// Finds the equipment by id.
        /// </summary>
        /// <param name="equipmentId">The equipment id.</param>
        /// <returns></returns>
        public IEquipment FindEquipmentById(int equipmentId)
        {
            IEquipment found;
            _equipments.TryFindItemById(equipmentId, out found);
            return found;
        }

        /// <summary>
        /// Finds the equipment by name.
        /// </summary>
        /// <param name="equipmentName">Name of the equipment.</param>
        /// <returns></returns>
        public IEquipment FindEquipmentByName(string equipmentName)
        {
            IEquipment found;
            _equipments.TryFindItemByName(equipmentName, out found);
            return found;
        }



        /// <summary>
        /// Load state from a dictionary.
        /// </summary>
        /// <param name="data">The state of driver to load.</param>
        public void FromDictionary(IDictionary<string, object> data)
        {
            // Plain fields are set first, then the extension overload restores the rest using the
            // property factory; a driver built without a factory passes null to that call.
            SetProperties(data);
            this.FromDictionary(data, _propFactory, false);
        }






        /// <summary>
        /// Removes the equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <returns>true if the item is successfully removed; otherwise, false. This method also returns false if item was not found in the original IDataModelCollection IDictionary`2.</returns>
        public bool RemoveEquipment(IEquipment equipment)
        {
            // Presence is checked by ID, but the removal itself uses the collection's own
            // equality; if the two disagree, the error-removal event is still published and false
            // is returned.
            if (_equipments.Any(x => x.ID == equipment.ID))
            {
                // The equipment's errors are withdrawn before removal so error views stop showing
                // errors for equipment that is no longer attached.
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((equipment as IValidate).GetErrorsOrEmpty()));
                return _equipments.Remove(equipment);
            }
            return false;
        }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="ArgumentException"></exception>
        public void SetProperties(IDictionary<string, object> data)
        {
            // The "Type" key is the only required entry; every other key is optional and, when
            // absent, leaves the current value unchanged.
            if (data == null || !data.ContainsKey("Type")) {   throw new ArgumentException(); }

            // The "as string" casts turn a value of any other type into null rather than throwing.
            Type = data["Type"] as string;
            if (data.ContainsKey("Name")) Name = data["Name"] as string;
            if (data.ContainsKey("EquipmentInternalName")) EquipmentInternalName = data["EquipmentInternalName"] as string;
            // The value is converted through ToString, so a boxed int, a long or a numeric string
            // all load; a null value or a non-numeric text throws here, after Type and the earlier
            // optional keys have already been applied.
            if (data.ContainsKey("ID")) ID = Convert.ToInt32(data["ID"].ToString(), CultureInfo.InvariantCulture);
            if (data.ContainsKey("InternalName")) InternalName = data["InternalName"] as string;
            if (data.ContainsKey("ModuleName")) ModuleName = data["ModuleName"] as string;
            if (data.ContainsKey("PortName")) PortName = data["PortName"] as string;
            ValidatePropertiesCollection(Properties);
        }


        /// <summary>
        /// Creates the feedback item.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns></returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new SystemArchitectureFeedbackItem(errorIdentifier, ServiceType.DriverService, Type, ID, 0, propertyName);
        }


        /// <summary>
        /// Gets the existing errors.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // A driver whose ID is not yet assigned (zero or negative) cannot be matched to stored
            // feedback, so no existing errors are reported.
            if (ID <= 0)
            {
                return null;
            }

            // Only driver-level feedback is matched: EquipmentID 0 excludes items that belong to
            // attached equipment, and the Type and PropertyName checks keep items for other
            // drivers of the same ID apart.
            var errors = TargetService?.GetFeedbackItemsByType(FeedbackItemType.Sav)?.OfType<SystemArchitectureFeedbackItem>().Where(feedback => feedback.DriverID == ID &&
                    feedback.EquipmentID == 0 && feedback.Type == Type && feedback.PropertyName == propertyName);

            // Falls back to the base lookup only when there is no target service or it returns
            // null; an empty match is returned as is.
            return errors ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Raises the data changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // Every property change on any driver also notifies listeners through the globally
            // resolved publisher, not only through the instance's own publisher.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new DriverServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            List<IFeedbackItem> errors = new List<IFeedbackItem>();
            if (CanValidateModel())
            {
                // UpdateValidationResults may change the entries, so the key is checked again
                // before reading; the caller must make sure the key set itself is not altered
                // while iterating.
                foreach (string key in this.errors.Keys)
                {
                    IEnumerable<IFeedbackItem> propErrors = GetPropertyErrors(key);
                    UpdateValidationResults(key, propErrors, true);
                    if (this.errors.ContainsKey(key))
                    {
                        List<IFeedbackItem> validationErrors = this.errors[key];
                        if (validationErrors != null)
                        {
                            errors.AddRange(validationErrors);
                        }
                    }
                }


                foreach (var validateTarget in ValidateTargets)
                {
                    if (validateTarget is IProperty property)
                    {
                        // Errors marked with the Skiped level are left out for properties; an item
                        // with no identifier is always kept.
                        errors.AddRange(GetPropertyErrors(property.Name).Where(e =>
                        {
                            var identifier = e.Identifier;
                            return identifier == null || identifier.Level != ErrorLevels.Skiped;
                        }));
                    }

                    errors.AddRange(validateTarget.GetErrors());

                }


                // PortName and InternalName are validated again at the end so validator results
                // for them are always included, even when they are not in the error map.
                errors.AddRange(GetPropertyErrors("PortName").Where(e =>
                {
                    var identifier = e.Identifier;
                    return identifier == null || identifier.Level != ErrorLevels.Skiped;
                }));
                // Unlike PortName, skipped-level errors for InternalName are not filtered out.
                errors.AddRange(GetPropertyErrors("InternalName"));
            }
            return errors;
        }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            Dictionary<string, object> driverDict = new Dictionary<string, object>();

            driverDict["Type"] = Type;
            driverDict["Name"] = Name;
            driverDict["EquipmentInternalName"] = EquipmentInternalName;
            driverDict["ID"] = ID;
            driverDict["InternalName"] = InternalName;
            driverDict["ModuleName"] = ModuleName;
            driverDict["PortName"] = PortName;
            List<object> propertyList = new List<object>();
            if (Properties is not null)
            {
                // Properties with a null value are left out of the save, so they load back as
                // absent rather than null.
                foreach (var prop in Properties.Where(x => x.Value is not null))
                    propertyList.Add(prop.GetSaveDictionary());
            }
            driverDict.Add("Properties", propertyList);


            // The "Children" key is written only when equipment exists; readers must treat a
            // missing key as no equipment.
            if (Equipments != null && Equipments.Count() > 0)
            {
                List<object> equipSaves = new List<object>();
                foreach (var equip in Equipments)
                    equipSaves.Add(equip.GetSaveDictionary());
                driverDict.Add("Children", equipSaves);

            }




            return driverDict;
        }

        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            List<IFeedbackItem> errs = new List<IFeedbackItem>();

            if (CanValidateModel())
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }

                if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
                {
                    errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name,
                                                                x => CreateFeedbackItem(propertyName, x)));
                }




                // Dotted names such as "A.B" are split so nested properties can be looked up by
                // path.
                IProperty prop = Properties.GetProperty(propertyName.Split('.'));

                if (prop is not null)
                {
                    // A bound value is validated through its binding, so the value checks are
                    // skipped here.
                    if (prop.Value is not IBinding)
                    {
                        UpdatePropertyErrors(this, errs, prop);
                        UpdateValidationResults(propertyName, errs, true);
                    }
                }


                if (propertyName == "PortName")
                {
                    //we need to validate the current property(PortName) Again with the new validator api. After all the data model property checks have passed.
                    var data = new Dictionary<string, object>();
                    data.Add("Driver", this);


                    // The driver itself is passed as context so the validator can compare against
                    // sibling settings; a null validator yields no extra errors.
                    var validationErrors = Validator?.Validate(GetType().Name, propertyName, PortName, new ReadOnlyDictionary<string, object>(data));
                    validationErrors?.ForEach(error => errs.Add(CreateFeedbackItem(propertyName, error)));
                    UpdateValidationResults(propertyName, errs, true);
                }

                if (propertyName == "InternalName")
                {
                    //we need to validate the current property(InternalName) again with the new validator api. After all the data model property checks have passed.
                    var data = new Dictionary<string, object>();
                    data.Add("Driver", this);


                    var validationErrors = Validator?.Validate(GetType().Name, propertyName,
                                                               InternalName, new ReadOnlyDictionary<string, object>(data));
                    validationErrors?.ForEach(error => errs.Add(CreateFeedbackItem(propertyName, error)));
                    UpdateValidationResults(propertyName, errs, true);
                }
                // Runs after all checks so the property is marked as handled only once every
                // validator has reported.
                SkipValidation(propertyName);

            }
            return errs;
        }


        /// <summary>
        /// Validates the property and returns a list of errors for the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> driveErrors = new List<IFeedbackItem>();
            (DriverService as IValidate)?.GetErrors();
            // Service-level errors are computed first for their side effects; their result is
            // discarded and only the errors for this property are returned.
            var errors = GetErrors(propertyName)?.Cast<object>().ToList();
            if (errors != null && errors.Any())
            {
                driveErrors.AddRange(errors.OfType<IFeedbackItem>());
            }
            return driveErrors;
        }
    }
}
