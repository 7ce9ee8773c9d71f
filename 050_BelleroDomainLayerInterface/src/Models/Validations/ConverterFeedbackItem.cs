namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="ConverterFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public sealed class ConverterFeedbackItem : FeedbackItem, IEquatable<ConverterFeedbackItem>
    {
        #region Fields

        /// <summary>
        /// Defines the converterID.
        /// </summary>
        private int converterID;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="_converterID">The _converterID<see cref="int"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public ConverterFeedbackItem(ErrorIdentifier identifier, int _converterID, string _propertyName)
            : base(identifier, ServiceType.ConverterService, _propertyName)
        {
            // The converter id is stored as given and is the only extra key in the model
            // identifier.
            this.converterID = _converterID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public ConverterFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Returns an empty dictionary when "Extension" is missing, so the id keeps its -1
            // default.
            var extension = GetExtensionSectionFromDictionary(data);

            this.converterID = -1;

            long longInput;
            if (extension.TryGetValue<long>("ConverterID", out longInput))
            {
                // Truncates silently if the saved long lies outside the int range.
                this.converterID = (int)longInput;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ConverterID.
        /// </summary>
        public int ConverterID
        {
            get { return this.converterID; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.Converter; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: converter 5 gives "Converter_5".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    this.ItemType,
                    this.ConverterID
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
            var other = this.Equals<ConverterFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="ConverterFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(ConverterFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (this.ConverterID != other.ConverterID)
            {
                return false;
            }

            // Property names compare case-insensitively, consistent with the OrdinalIgnoreCase
            // hash below.
            if (!string.Equals(this.PropertyName, other.PropertyName, System.StringComparison.OrdinalIgnoreCase))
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
            return base.GetHashCode() ^
                this.ConverterID ^
                (this.PropertyName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.PropertyName));
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // Saved as long for the reading constructor.
            result["ConverterID"] = (long)this.ConverterID;
            result["PropertyName"] = this.PropertyName;
            return result;
        }

        #endregion
    }
}
