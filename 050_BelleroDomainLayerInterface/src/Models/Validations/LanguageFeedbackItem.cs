namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="LanguageFeedbackItem"/> class.
    /// </summary>
    [Serializable]
    public class LanguageFeedbackItem : FeedbackItem, IEquatable<LanguageFeedbackItem>
    {
        /// <summary>
        /// Defines the id.
        /// </summary>
        private int id;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="id">The id<see cref="int"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public LanguageFeedbackItem(ErrorIdentifier identifier, int id, string _propertyName)
            : base(identifier, ServiceType.LanguageService, _propertyName)
        {
            // The id is stored unchecked; -1 is also the value used when it is missing from saved
            // data.
            this.id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public LanguageFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            // Falls back to an empty dictionary when "Extension" is missing, leaving the id at -1.
            var extension = GetExtensionSectionFromDictionary(data);
            this.id = -1;

            long longInput;
            if (extension.TryGetValue<long>("ID", out longInput))
            {
                // Truncates silently if the saved long lies outside the int range.
                this.id = (int)longInput;
            }
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public int ID
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.Language; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: id 7 gives "Language_7".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    this.ItemType,
                    this.ID
                );
            }
        }

        #region List-Methods

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            var other = this.Equals<LanguageFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="LanguageFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(LanguageFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (this.ID != other.ID)
            {
                return false;
            }

            // Property names compare case-sensitively here, matching the ordinal string hash
            // below.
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
            // Throws NullReferenceException if PropertyName is null, which the first constructor
            // allows.
            return base.GetHashCode() ^
                this.ID ^
                PropertyName.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            // Written as long so the reading constructor's TryGetValue<long> finds it.
            result["ID"] = (long)this.ID;
            result["PropertyName"] = this.PropertyName;
            return result;
        }

        #endregion
    }
}
