using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.Device
{
    /// <summary>
    /// Defines the <see cref="Equipment" />
    /// </summary>
    [Serializable]
    internal sealed class Equipment : DataModel, IEquipment
    {
        #region Fields

        /// <summary>
        /// Defines the validateNameFunc
        /// </summary>
        private static Func<string, System.Collections.Generic.IEnumerable<ErrorIdentifier>> validateNameFunc;

        /// <summary>
        /// Defines the _id
        /// </summary>
        private int _id;

        /// <summary>
        /// Defines the _propFactory
        /// </summary>
        private IPropertyFactory _propFactory;

        /// <summary>
        /// Defines the driverService
        /// </summary>
        [NonSerialized]
        private IDriverService driverService;

        /// <summary>
        /// Defines the driverServiceModelHandler
        /// </summary>
        [NonSerialized]
        private IDriverServiceModelHandler driverServiceModelHandler;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Equipment"/> class.
        /// </summary>
        /// <param name="scriptService">The script service</param>
        /// <param name="publisher">The publisher<see cref="IEventPublisher"/></param>
        public Equipment(IScriptAccessService scriptService, IEventPublisher publisher)
            : this(null, scriptService, publisher)
        {
            // This constructor chains to the one below with a null property factory, so these
            // assignments repeat what that constructor already did.
            this.Type = "Equipment";
            this.ChecksumValues = new Checksum();
            // validateNameFunc is static, so every new Equipment replaces the function shared by
            // all instances.
            validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfDevice");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Equipment"/> class.
        /// </summary>
        /// <param name="propFactory">The propFactory<see cref="IPropertyFactory"/></param>
        /// <param name="scriptService">The script service</param>
        /// <param name="publisher">The publisher<see cref="IEventPublisher"/></param>
        public Equipment(IPropertyFactory propFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.Type = "Equipment";
            this._propFactory = propFactory;
            this.ChecksumValues = new Checksum();
            validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfDevice");

            // Both constructors pass through here, so an Equipment cannot be created before an
            // IDriverServiceModelHandler is registered with the locator.
            driverServiceModelHandler = DomainServiceLocator.Default.Resolve<IDriverServiceModelHandler>();
            if (driverServiceModelHandler == null)
            {
                throw new ArgumentNullException(nameof(IDriverServiceModelHandler));
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the ChecksumValues
        /// </summary>
        public Checksum ChecksumValues { get; private set; }

        /// <summary>
        /// Gets the FeedbackItemIdentifier
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                // This produces values like "Sav_Equipment_3_7" for driver 3 and
                // equipment 7. Driver 0 is used when the parent is not a Driver.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}_{3}",
                    FeedbackItemType.Sav,
                    "Equipment",
                    (Parent as Driver)?.ID ?? 0,
                    ID);
            }
        }

        /// <summary>
        /// Gets the FeedbackItemType
        /// </summary>
        public override FeedbackItemType FeedbackItemType
        {
            get { return FeedbackItemType.Sav; }
        }

        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { this.SetProperty(ref _id, value, nameof(ID)); }
        }

        /// <summary>
        /// Gets the Identifier
        /// </summary>
        public override string Identifier
        {
            get { return this.InternalName; }
        }

        /// <summary>
        /// Gets or sets the InternalName
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Gets the ModelId
        /// </summary>
        public override int ModelId
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                // The old name is read before base.Name is assigned, so the rename event can carry
                // both the previous and the new name.
                var oldName = Name;
                base.Name = value;

                // Only this internal name gets a derived export file name. SetProperties assigns
                // Name before InternalName, so during loading this check sees the InternalName the
                // object held before the load.
                if (InternalName == "SiemensTIAEquipment")
                {
                    SetEquipmentProperty();
                }

                DomainServiceLocator.Default.Resolve<IEventPublisher>()
                ?.Publish(new SymbolFolderRenamedEvent(oldName, this.Name));
            }
        }

        /// <summary>
        /// The SetEquipmentProperty
        /// </summary>
        public void SetEquipmentProperty()
        {
            // An existing file name is never overwritten. The derived name uses the ID current at
            // the time of the call. For example, ID 12 gives "MultiByteEquipment12.AGLink", and ID
            // 0 gives "MultiByteEquipment0.AGLink".
            if (InternalName == "SiemensTIAEquipment"
                && string.IsNullOrEmpty(ChecksumValues.SL_ExternalFileName))
            {
                ChecksumValues.SL_ExternalFileName = "MultiByteEquipment" + ID + ".AGLink";
            }
        }

        /// <summary>
        /// Gets or sets the PropertyConditions
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> PropertyConditions { get; set; }

        /// <summary>
        /// Gets the ModelName
        /// </summary>
        internal override string ModelName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Gets the DriverService
        /// </summary>
        private IDriverService DriverService
        {
            get
            {
                // The resolved service is cached. If the locator returns null, resolution is tried
                // again on the next access.
                return driverService = driverService ?? DomainServiceLocator.Default.Resolve<IDriverService>();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The FromDictionary
        /// </summary>
        /// <param name="data">The data<see cref="System.Collections.Generic.IDictionary{string,object}"/></param>
        public void FromDictionary(System.Collections.Generic.IDictionary<string, object> data)
        {
            // The order matters. Type, Name, ID and InternalName are set first, then the
            // properties are loaded, and only then is the validate list rebuilt from the loaded
            // properties.
            this.SetProperties(data);
            DataModelExtension.FromDictionary(this, data, this._propFactory, false);
            this.UpdateValidatePropertyList(this.Properties);
        }

        /// <summary>
        /// The SetProperties
        /// </summary>
        /// <param name="data">The data<see cref="System.Collections.Generic.IDictionary{string,object}"/></param>
        public void SetProperties(System.Collections.Generic.IDictionary<string, object> data)
        {
            // A dictionary without "Type" is rejected, so every saved entry must carry its type.
            if (data == null || !data.ContainsKey("Type"))
            {
                throw new System.ArgumentException();
            }
            this.Type = data["Type"] as string;
            if (data.ContainsKey("Name"))
            {
                this.Name = (data["Name"] as string);
            }
            if (data.ContainsKey("ID"))
            {
                // The value goes through ToString and an invariant-culture parse. Non-numeric text
                // throws FormatException, and values outside the int range throw
                // OverflowException.
                this.ID = System.Convert.ToInt32(data["ID"].ToString(), CultureInfo.InvariantCulture);
            }
            if (data.ContainsKey("InternalName"))
            {
                this.InternalName = (data["InternalName"] as string);
            }
            this.ValidatePropertiesCollection(this.Properties);
        }

        /// <summary>
        /// The CreateFeedbackItem
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <param name="errorIdentifier">The errorIdentifier<see cref="ErrorIdentifier"/></param>
        /// <returns>The <see cref="IFeedbackItem"/></returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Feedback for equipment without a Driver parent is filed under driver ID 0.
            var driverID = (this.Parent as Driver)?.ID ?? 0;
            return new SystemArchitectureFeedbackItem(
                errorIdentifier,
                ServiceType.DriverService,
                this.Type,
                driverID,
                this.ID,
                propertyName);
        }

        /// <summary>
        /// The GetExistingErrors
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable{IFeedbackItem}"/></returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            var driverID = (this.Parent as Driver)?.ID;
            // Returns null for an unsaved ID (zero or below) or when there is no Driver parent. If
            // the target service or its feedback list is missing, the base lookup is used instead.
            // Matching needs driver, equipment ID, type and property name to all agree.
            return ID <= 0 || driverID == null
                ? null
                : TargetService?.GetFeedbackItemsByType(FeedbackItemType.Sav)?
                    .Cast<SystemArchitectureFeedbackItem>()
                    .Where(
                        feedback =>
                        feedback.DriverID == driverID.Value &&
                        feedback.EquipmentID == this.ID &&
                        feedback.Type == this.Type &&
                        feedback.PropertyName == propertyName)
                    ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// The PreviewPropertyChanged
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <param name="value">The value<see cref="T"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool PreviewPropertyChanged<T>(string propertyName, T value)
        {
            return base.PreviewPropertyChanged(propertyName, value);
        }

        /// <summary>
        /// The RaiseDataChanged
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The driver-level change event is published before the base notification.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()
            ?.Publish(new DriverServiceDataChangedArgs());

            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// The GetSaveDictionary
        /// </summary>
        /// <returns>The <see cref="System.Collections.Generic.IDictionary{string, object}"/></returns>
        public override System.Collections.Generic.IDictionary<string, object> GetSaveDictionary()
        {
            // "Properties" is always written, even as an empty list, and entries with a null Value
            // are left out. "Children" is written only when there is at least one property object.
            System.Collections.Generic.IDictionary<string, object> objDict = new System.Collections.Generic.Dictionary<string, object>();
            objDict["Type"] = this.Type;
            objDict["Name"] = this.Name;
            objDict["ID"] = this.ID;
            objDict["InternalName"] = this.InternalName;
            var dictList = new List<object>();

            if (this.Properties != null)
            {
                foreach (var item in this.Properties.Where(x => x.Value != null))
                {
                    dictList.Add(item.GetSaveDictionary());
                }
            }

            objDict.Add("Properties", dictList);
            if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
            {
                var childrenList = new List<object>();
                foreach (IPropertyObject item in this.PropertyObjects)
                {
                    childrenList.Add(item.GetSaveDictionary());
                }

                objDict.Add("Children", childrenList);
            }

            return objDict;
        }

        /// <summary>
        /// The GetPropertyErrors
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable{IFeedbackItem}"/></returns>
        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            // When the model cannot be validated, an empty list is returned rather than null.
            return this.CanValidateModel()
                ? this.ValidateEquipmentProperty(propertyName)
                : new List<IFeedbackItem>();
        }

        /// <summary>
        /// The ValidateProperty
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable{IFeedbackItem}"/></returns>
        protected override System.Collections.Generic.IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var feedbackItems = this.ValidateEquipmentProperty(propertyName);
            // The feedback items are copied first so that revalidating other equipment below does
            // not enumerate the live collection.
            var systemArchitectureList = new List<SystemArchitectureFeedbackItem>();
            if (this.TargetService != null)
            {
                foreach (var item in this.TargetService?.FeedbackItems?.OfType<SystemArchitectureFeedbackItem>()
                    ?? Enumerable.Empty<SystemArchitectureFeedbackItem>())
                {
                    systemArchitectureList.Add(item);
                }
            }

            foreach (var feedbackItem in systemArchitectureList)
            {
                if (feedbackItem.Type == "Equipment")
                {
                    if (feedbackItems != null)
                    {
                        // Other equipment that already has feedback is revalidated, for example
                        // because of name clashes. This instance is skipped because it is being
                        // validated by the current call.
                        if (DriverService.GetEquipment(feedbackItem.DriverID, feedbackItem.EquipmentID) is IValidate equipment
                            && !Equals(equipment, this))
                            equipment.GetErrors();
                    }
                }
            }

            // A default-valued event is published after every property validation, including when
            // no feedback was found.
            this.EventPublisher.Publish(default(ValidateTargetPropertyEvent));
            return feedbackItems;
        }

        /// <summary>
        /// The ValidateEquipmentProperty
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable{IFeedbackItem}"/></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private IEnumerable<IFeedbackItem> ValidateEquipmentProperty(string propertyName)
        {
            // An empty name is rejected the same way as null.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var feedbackItems = new List<IFeedbackItem>();

            // Names are checked only once the equipment has a parent.
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal)
                && this.Parent != null)
            {
                feedbackItems.AddRange(ValidationHelper.ValidateName(validateNameFunc, Name, x => this.CreateFeedbackItem(propertyName, x)));
            }

            // Dotted names address nested properties, so "A.B" is looked up as the path ["A",
            // "B"].
            var property = this.Properties?.GetProperty(propertyName.Split('.'));
            if (property != null)
            {
                if (property.Value is IBinding)
                {
                    // For a bound value the stored errors replace the list. Any name results are
                    // then dropped, and null is returned when no entry exists for this property.
                    this.errors.TryGetValue(propertyName, out feedbackItems);
                }
                else
                {
                    // Plain values are validated directly and their errors are appended to the
                    // list.
                    UpdatePropertyErrors(this, feedbackItems, property);
                }
            }

            this.SkipValidation(propertyName);

            return feedbackItems;
        }
        #endregion Methods
    }

    /// <summary>
    /// Defines the <see cref="PlcDeviceInfo" />
    /// </summary>
    [Utilities.CoverageExcludeAttribute]
    internal class PlcDeviceInfo : IPlcDeviceInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the CpuName
        /// </summary>
        public string CpuName { get; internal set; }

        /// <summary>
        /// Gets or sets the DriverInternalName
        /// </summary>
        public string DriverInternalName { get; set; }

        /// <summary>
        /// Gets or sets the EquipmentInternalName
        /// </summary>
        public string EquipmentInternalName { get; set; }

        /// <summary>
        /// Gets the LinkInterfaces
        /// </summary>
        public string LinkInterfaces { get; internal set; }

        /// <summary>
        /// Gets or sets the Manufacturer
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets the ModelName
        /// </summary>
        public string ModelName { get; internal set; }

        /// <summary>
        /// Gets or sets the NoEquipments
        /// </summary>
        public string NoEquipments { get; set; }

        /// <summary>
        /// Gets the SeriesName
        /// </summary>
        public string SeriesName { get; internal set; }

        /// <summary>
        /// Gets or sets the SupportedPorts
        /// </summary>
        public PortType SupportedPorts { get; set; }

        /// <summary>
        /// Gets or sets the Version
        /// </summary>
        public string Version { get; set; }

        #endregion Properties
    }
}
