namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="AlarmFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public sealed class AlarmFeedbackItem : FeedbackItem, IEquatable<AlarmFeedbackItem>
    {
        /// <summary>
        /// Defines the alarmGroupNameID.
        /// </summary>
        private int alarmGroupNameID;

        /// <summary>
        /// Defines the alarmID.
        /// </summary>
        private int alarmID;

        /// <summary>
        /// Defines the alarmType.
        /// </summary>
        private string alarmType;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="_alarmID">The _alarmID<see cref="int"/>.</param>
        /// <param name="_alarmGroupID">The _alarmGroupID<see cref="int"/>.</param>
        /// <param name="_alarmType">The _alarmType<see cref="string"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public AlarmFeedbackItem(ErrorIdentifier identifier, int _alarmID, int _alarmGroupID, string _alarmType, string _propertyName)
            : base(identifier, ServiceType.AlarmService, _propertyName)
        {
            // The group value is kept in a field named alarmGroupNameID but is exposed and saved
            // as AlarmGroupID.
            this.alarmID = _alarmID;
            this.alarmGroupNameID = _alarmGroupID;
            // Null becomes empty so the AlarmType hash and the model identifier never see null.
            this.alarmType = _alarmType ?? string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public AlarmFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // A missing "Extension" section keeps all three defaults.
            var extension = GetExtensionSectionFromDictionary(data);

            // -1 ids and an empty type mark values absent from the saved data.
            this.alarmID = -1;
            this.alarmType = string.Empty;
            this.alarmGroupNameID = -1;

            long longInput;
            if (extension.TryGetValue<long>("AlarmID", out longInput))
            {
                this.alarmID = (int)longInput;
            }

            if (extension.TryGetValue<long>("AlarmGroupID", out longInput))
            {
                // The "AlarmGroupID" key must match the key written in GetSaveDictionaryExtension.
                this.alarmGroupNameID = (int)longInput;
            }

            string stringInput;
            if (extension.TryGetValue<string>("AlarmType", out stringInput))
            {
                // A stored null string would replace the empty default and make GetHashCode throw.
                this.alarmType = stringInput;
            }
        }

        /// <summary>
        /// Gets the AlarmGroupID.
        /// </summary>
        public int AlarmGroupID
        {
            get { return this.alarmGroupNameID; }
        }

        /// <summary>
        /// Gets the AlarmID.
        /// </summary>
        public int AlarmID
        {
            get { return this.alarmID; }
        }

        /// <summary>
        /// Gets the AlarmType.
        /// </summary>
        public string AlarmType
        {
            get { return this.alarmType; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.Alarm; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: group 1, type "Digital", alarm 9 gives "Alarm_1_Digital_9".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}_{3}",
                    this.ItemType,
                    this.AlarmGroupID,
                    this.AlarmType,
                    this.AlarmID
                );
            }
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // Ids are saved as long so TryGetValue<long> reads them back.
            result["AlarmID"] = (long)this.AlarmID;
            result["AlarmGroupID"] = (long)this.AlarmGroupID;
            result["AlarmType"] = this.AlarmType;
            result["PropertyName"] = this.PropertyName;
            return result;
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            var other = this.Equals<AlarmFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="AlarmFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(AlarmFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (this.AlarmID != other.AlarmID)
            {
                return false;
            }

            if (this.AlarmGroupID != other.AlarmGroupID)
            {
                return false;
            }

            // The alarm type and the property name both compare case-sensitively.
            if (!string.Equals(this.AlarmType, other.AlarmType, StringComparison.Ordinal))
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
            // The property name hash throws if PropertyName is null, which the first constructor
            // allows.
            return base.GetHashCode() ^
                   this.AlarmID ^
                   this.AlarmGroupID ^
                   this.AlarmType.GetHashCode() ^
                   this.PropertyName.GetHashCode();
        }
    }
}
