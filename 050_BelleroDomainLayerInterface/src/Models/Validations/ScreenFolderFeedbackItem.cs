namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="ScreenFolderFeedbackItem"/> class.
    /// </summary>
    public class ScreenFolderFeedbackItem : FeedbackItem, IEquatable<ScreenFolderFeedbackItem>
    {
        /// <summary>
        /// Defines the folderName.
        /// </summary>
        private string folderName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFolderFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="_folderName">The _folderName<see cref="string"/>.</param>
        /// <param name="_propertyName">The _propertyName<see cref="string"/>.</param>
        public ScreenFolderFeedbackItem(ErrorIdentifier identifier, string _folderName, string _propertyName)
            : base(identifier, ServiceType.ScreenService, _propertyName)
        {
            // A null folder name is stored as given, unlike the empty default used when reading
            // from a dictionary.
            this.folderName = _folderName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFolderFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public ScreenFolderFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var extension = GetExtensionSectionFromDictionary(data);
            // Stays empty when "FolderName" is missing from the extension.
            this.folderName = string.Empty;

            string stringInput;
            if (extension.TryGetValue<string>("FolderName", out stringInput))
            {
                this.folderName = stringInput;
            }
        }

        /// <summary>
        /// Gets or sets the FolderName.
        /// </summary>
        public string FolderName
        {
            get { return this.folderName; }

            // The folder name feeds equality and the hash; changing it on an item already in a
            // hashed set strands that item.
            set { this.folderName = value; }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.ScreenFolder; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: folder "Alarms" gives "ScreenFolder_Alarms".
                return string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    this.ItemType,
                    this.FolderName
                );
            }
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            var other = this.Equals<ScreenFolderFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="ScreenFolderFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(ScreenFolderFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(this.FolderName, other.FolderName, StringComparison.Ordinal))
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
            // Throws if the folder name or property name is null.
            return base.GetHashCode() ^ this.FolderName.GetHashCode() ^ this.PropertyName.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            result["FolderName"] = this.FolderName;
            result["PropertyName"] = this.PropertyName;
            return result;
        }
    }
}
