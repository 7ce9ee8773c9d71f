namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="LanguageTextFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public class LanguageTextFeedbackItem : FeedbackItem, IEquatable<LanguageTextFeedbackItem>
    {
        #region Fields

        /// <summary>
        /// Defines the regionID.
        /// </summary>
        private int regionID;

        /// <summary>
        /// Defines the textID.
        /// </summary>
        private int textID;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="_regionID">The _regionID<see cref="int"/>.</param>
        /// <param name="_textID">The _textID<see cref="int"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public LanguageTextFeedbackItem(ErrorIdentifier identifier, int _regionID, int _textID, string _propertyName)
            : base(identifier, ServiceType.LanguageService, _propertyName)
        {
            // Both ids are stored unchecked and together make up the model identifier.
            this.regionID = _regionID;
            this.textID = _textID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public LanguageTextFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            // A missing "Extension" section leaves region at -1 and text at 0.
            var extension = GetExtensionSectionFromDictionary(data);
            // Only the region id gets the -1 default; the text id stays at its field default of 0
            // when absent.
            this.regionID = -1;

            long longInput;
            if (extension.TryGetValue<long>("RegionID", out longInput))
            {
                // Truncates silently if the saved long lies outside the int range.
                this.regionID = (int)longInput;
            }

            if (extension.TryGetValue<long>("TextID", out longInput))
            {
                this.textID = (int)longInput;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.LanguageText; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: region 2, text 40 gives "LanguageText_2_40".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}",
                    this.ItemType,
                    this.RegionID,
                    this.TextID
                );
            }
        }

        /// <summary>
        /// Gets the RegionID.
        /// </summary>
        public int RegionID
        {
            get { return this.regionID; }
        }

        /// <summary>
        /// Gets the TextID.
        /// </summary>
        public int TextID
        {
            get { return this.textID; }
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
            var other = this.Equals<LanguageTextFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="LanguageTextFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(LanguageTextFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            // Both ids must match in addition to the service, identifier and case-sensitive
            // property name.
            if (this.RegionID != other.RegionID)
            {
                return false;
            }

            if (this.TextID != other.TextID)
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
            // The two ids are combined by XOR, so region 1 with text 2 hashes like region 2 with
            // text 1; equality still tells them apart.
            return base.GetHashCode() ^
                this.RegionID ^
                this.TextID ^
                PropertyName.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // The ids are saved as long to round-trip through TryGetValue<long>.
            result["RegionID"] = (long)this.RegionID;
            result["PropertyName"] = this.PropertyName;
            result["TextID"] = (long)this.TextID;
            return result;
        }

        #endregion
    }
}
