namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="SystemArchitectureFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public class SystemArchitectureFeedbackItem : FeedbackItem, IEquatable<SystemArchitectureFeedbackItem>
    {
        #region Fields

        /// <summary>
        /// Defines the driverID.
        /// </summary>
        private int driverID;

        /// <summary>
        /// Defines the equipmentID.
        /// </summary>
        private int equipmentID;

        /// <summary>
        /// Defines the type.
        /// </summary>
        private string type;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemArchitectureFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="service">The service<see cref="ServiceType"/>.</param>
        /// <param name="_type">The _type<see cref="string"/>.</param>
        /// <param name="_driverID">The _driverID<see cref="int"/>.</param>
        /// <param name="_equipmentID">The _equipmentID<see cref="int"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public SystemArchitectureFeedbackItem(ErrorIdentifier identifier, ServiceType service, string _type, int _driverID, int _equipmentID, string _propertyName)
            : base(identifier, service, _propertyName)
        {
            // The service is passed in by the caller rather than fixed, so equality also depends
            // on which service raised the item.
            this.type = _type ?? string.Empty;
            this.driverID = _driverID;
            this.equipmentID = _equipmentID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemArchitectureFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public SystemArchitectureFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // A missing extension keeps the -1 ids and the empty type.
            var extension = GetExtensionSectionFromDictionary(data);

            this.driverID = -1;
            this.equipmentID = -1;
            this.type = string.Empty;

            long longInput;
            if (extension.TryGetValue<long>("DriverID", out longInput))
            {
                this.driverID = (int)longInput;
            }

            if (extension.TryGetValue<long>("EquipmentID", out longInput))
            {
                this.equipmentID = (int)longInput;
            }

            string stringInput;
            if (extension.TryGetValue<string>("Type", out stringInput))
            {
                // A stored null string replaces the empty default, and GetHashCode would then
                // throw.
                this.type = stringInput;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the DriverID.
        /// </summary>
        public int DriverID
        {
            get { return this.driverID; }
            // DriverID takes part in equality and the hash, so changing it on an item already in a
            // hashed set strands that item.
            set { this.driverID = value; }
        }

        /// <summary>
        /// Gets the EquipmentID.
        /// </summary>
        public int EquipmentID
        {
            get { return this.equipmentID; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            // Items of this class report the Sav item type.
            get { return FeedbackItemType.Sav; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: type "PLC", driver 2, equipment 8 gives "Sav_PLC_2_8".
                return string.Format
                    (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}_{3}",
                    this.ItemType,
                    this.Type,
                    this.DriverID,
                    this.EquipmentID
                    );
            }
        }

        /// <summary>
        /// Gets the Type.
        /// </summary>
        public string Type
        {
            get { return this.type; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            var other = this.Equals<SystemArchitectureFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="SystemArchitectureFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(SystemArchitectureFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            // Driver and equipment must both match; the type and property name are then compared
            // case-sensitively.
            if (this.DriverID != other.DriverID || this.equipmentID != other.EquipmentID)
            {
                return false;
            }

            if (!string.Equals(this.Type, other.Type, System.StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The GetHashCode.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        public override int GetHashCode()
        {
            // The two ids are combined by XOR, so swapping them gives the same hash.
            return base.GetHashCode() ^
                this.Type.GetHashCode() ^
                this.DriverID ^
                this.EquipmentID ^
                this.PropertyName.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // The ids are saved as long for the TryGetValue<long> reads in the constructor.
            result["DriverID"] = (long)this.DriverID;
            result["EquipmentID"] = (long)this.EquipmentID;
            result["Type"] = this.Type;
            result["PropertyName"] = this.PropertyName;
            return result;
        }

        #endregion
    }
}
