namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="LoggingRecordFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public sealed class LoggingRecordFeedbackItem : FeedbackItem, IEquatable<LoggingRecordFeedbackItem>
    {
        #region Fields

        /// <summary>
        /// Defines the loggingGroupId.
        /// </summary>
        private int loggingGroupId;

        /// <summary>
        /// Defines the loggingRecordID.
        /// </summary>
        private int loggingRecordID;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingRecordFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="id">The id<see cref="int"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        /// <param name="loggingGroupID">The loggingGroupID<see cref="int"/>.</param>
        public LoggingRecordFeedbackItem(ErrorIdentifier identifier, int id, string _propertyName, int loggingGroupID)
           : base(identifier, ServiceType.DataLoggingService, _propertyName)
        {
            // The record and group ids are stored as given; neither is range-checked, so negative
            // values pass through into the model identifier.
            this.loggingRecordID = id;
            this.loggingGroupId = loggingGroupID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingRecordFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public LoggingRecordFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // A missing "Extension" section yields an empty dictionary, so every field below falls
            // back to its default instead of throwing.
            var extension = GetExtensionSectionFromDictionary(data);

            // -1 marks a record id that was absent from the saved data.
            this.loggingRecordID = -1;
            this.loggingGroupId = -1;

            long longInput;
            if (extension.TryGetValue<long>("LoggingRecordID", out longInput))
            {
                // The value is saved as a long; the cast truncates silently if it lies outside the
                // int range.
                this.loggingRecordID = (int)longInput;
            }

            // Unlike the record id, the group id is read with GetInt and defaults to 0, not -1,
            // when absent; it is also saved without the long cast.
            this.loggingGroupId = extension.GetInt("LoggingGroupID", 0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.LoggingRecord; }
        }

        /// <summary>
        /// Gets the LoggingGroupID.
        /// </summary>
        public int LoggingGroupID
        {
            get { return this.loggingGroupId; }
        }

        /// <summary>
        /// Gets the LoggingRecordID.
        /// </summary>
        public int LoggingRecordID
        {
            get { return this.loggingRecordID; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: group 3, record 12 gives "LoggingRecord_3_12".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}",
                    this.ItemType,
                    LoggingGroupID,
                    LoggingRecordID
                );
            }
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
            var other = this.Equals<LoggingRecordFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="LoggingRecordFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(LoggingRecordFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            // The base check compares the service and the error identifier before any
            // item-specific fields.
            if (!base.Equals(other))
            {
                return false;
            }

            if (this.LoggingRecordID != other.LoggingRecordID)
            {
                return false;
            }

            if (this.LoggingGroupID != other.LoggingGroupID)
            {
                return false;
            }

            // Property names match case-insensitively here, and the hash below uses the same
            // comparer so equal items hash alike.
            if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.OrdinalIgnoreCase))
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
            // The group id is left out of the hash; items differing only by group share a hash but
            // still compare unequal.
            return base.GetHashCode() ^
                this.LoggingRecordID ^
                (this.PropertyName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.PropertyName));
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // Saved as long so the dictionary-reading constructor can read it back with
            // TryGetValue<long>.
            result["LoggingRecordID"] = (long)this.LoggingRecordID;
            result["PropertyName"] = this.PropertyName;
            result["LoggingGroupID"] = this.LoggingGroupID;
            return result;
        }

        #endregion
    }
}
