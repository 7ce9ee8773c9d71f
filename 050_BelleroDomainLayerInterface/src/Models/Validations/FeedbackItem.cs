namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="FeedbackItem" />.
    /// </summary>
    [Serializable]
    public abstract class FeedbackItem : IFeedbackItem, IDictionarySerializer, IEquatable<FeedbackItem>
    {
        #region Fields

        /// <summary>
        /// Defines the propertyName.
        /// </summary>
        private string _propertyName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="service">The service<see cref="ServiceType"/>.</param>
        /// <param name="propertyName">The propertyName<see cref="string"/>.</param>
        protected FeedbackItem(ErrorIdentifier identifier, ServiceType service, string propertyName = null)
        {
            // A null property name is kept as null here, while the dictionary constructor defaults
            // it to empty.
            this._propertyName = propertyName;

            this.Identifier = identifier;
            this.Service = service;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        protected FeedbackItem(IDictionary<string, object> data)
        {
            // Set before the null check so the field is never left null, even though the check
            // throws on null data.
            _propertyName = string.Empty;

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            IDictionary<string, object> identifierData;
            // Without an "Identifier" section, Identifier stays null and Equals and GetHashCode
            // would throw on it.
            if (data.TryGetValue<IDictionary<string, object>>("Identifier", out identifierData))
            {
                this.Identifier = new ErrorIdentifier(identifierData);
            }

            long serviceValue;
            if (data.TryGetValue<long>("Service", out serviceValue))
            {
                // The saved long is cast straight back to the enum; values outside its defined
                // members are not checked.
                this.Service = (ServiceType)serviceValue;
            }

            var extension = GetExtensionSectionFromDictionary(data);

            string stringInput;
            // The extension section is never null here, since GetExtensionSectionFromDictionary
            // falls back to a new dictionary.
            if (extension != null && extension.TryGetValue<string>("PropertyName", out stringInput))
            {
                this._propertyName = stringInput;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the propertyName.
        /// </summary>
        public string PropertyName
        {
            get { return this._propertyName; }
            set { this._propertyName = value; }
        }

        /// <summary>
        /// Gets the Identifier.
        /// </summary>
        public ErrorIdentifier Identifier { get; private set; }

        /// <summary>
        /// Gets a value indicating whether IsBuildValidationFeedback.
        /// </summary>
        public virtual bool IsBuildValidationFeedback
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public abstract FeedbackItemType ItemType { get; }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public virtual string ModelIdentifier
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the Service.
        /// </summary>
        public ServiceType Service { get; private set; }

        /// <summary>
        /// Gets the Type.
        /// </summary>
        private string Type
        {
            // The runtime class name is saved under "Type", so a reader can choose which subclass
            // to build.
            get { return GetType().Name; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="IFeedbackItem"/>.</returns>
        public IFeedbackItem Clone()
        {
            // A shallow copy: the clone shares its ErrorIdentifier instance with the original.
            return this.MemberwiseClone() as IFeedbackItem;
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="FeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(FeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            // Items from different services are never equal, even when their identifiers match.
            if (this.Service != other.Service)
            {
                return false;
            }

            // Assumes Identifier is set; a null Identifier throws here.
            return this.Identifier.Equals(other.Identifier);
        }

        /// <summary>
        /// The GetHashCode.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        public override int GetHashCode()
        {
            // Throws if Identifier is null.
            return this.Identifier.GetHashCode() ^ this.Service.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected abstract IDictionary<string, object> GetSaveDictionaryExtension();

        /// <summary>
        /// The GetExtensionSectionFromDictionary.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected static IDictionary<string, object> GetExtensionSectionFromDictionary(IDictionary<string, object> data)
        {
            IDictionary<string, object> extension;
            if (!data.TryGetValue<IDictionary<string, object>>("Extension", out extension))
            {
                // A fresh empty dictionary lets callers look up keys without checking for null.
                return new Dictionary<string, object>();
            }

            return extension;
        }

        /// <summary>
        /// The GetSaveDictionary.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            var result = new Dictionary<string, object>();
            result["Type"] = this.Type;
            result["Identifier"] = this.Identifier.GetSaveDictionary();
            result["Service"] = (long)this.Service;
            // The subclass fields are nested under "Extension", which the reading constructors
            // look up through GetExtensionSectionFromDictionary.
            result["Extension"] = GetSaveDictionaryExtension();
            return result;
        }

        /// <summary>
        /// The ToString.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            // Always returns an empty string, whatever the item holds.
            return string.Empty;
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="T"/>.</returns>
        protected T Equals<T>(object obj) where T : class
        {
            if (obj == null)
            {
                return null;
            }

            // Returns null both for null and for objects of another type, so callers need only one
            // check.
            var other = obj as T;
            if (other == null)
            {
                return null;
            }

            return other;
        }

        #endregion
    }
}
