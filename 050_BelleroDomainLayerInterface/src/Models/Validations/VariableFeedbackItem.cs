/*
 * Represents a validation feedback item for the variable service, identified by folder id,
 * variable id, property name and an optional name. Items are built directly or rebuilt from a
 * dictionary whose extension section GetSaveDictionaryExtension writes; ids are stored as long and
 * narrowed back to int. Equality and hashing combine these fields with the base item, and
 * ModelIdentifier joins the item type, folder, variable and name into one string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
    [Serializable]
    public sealed class VariableFeedbackItem : FeedbackItem, IEquatable<VariableFeedbackItem>
    {
        private int folderID;
        /// <summary>
        /// Starts empty, so ModelIdentifier and the hash work when no name is given.
        /// </summary>
        private string _name = string.Empty;
        private int variableID;

        public VariableFeedbackItem(ErrorIdentifier identifier, int _folderID, int _variableID, string _propertyName) : base(identifier, ServiceType.VariableService, _propertyName)
        {
            folderID = _folderID;
            variableID = _variableID;
        }

        public VariableFeedbackItem(ErrorIdentifier identifier, int _folderID, int _variableID, string _propertyName, string name) : this(identifier, _folderID, _variableID, _propertyName)
        {
            _name = name;
        }

        /// <summary>
        /// Deserialize from dictionary.
        /// </summary>
        /// <param name="data">Serialized data from FeedbackItem.</param>
        public VariableFeedbackItem(IDictionary<string, object> data) : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var customData = GetExtensionSectionFromDictionary(data);
            // Missing ids fall back to -1, and a missing name leaves _name empty.
            variableID = -1;
            folderID = -1;

            long outLong;
            if (customData.TryGetValue("VariableID", out outLong))
            {
                // GetSaveDictionaryExtension writes ids as long, so they are narrowed back to int
                // here.
                variableID = (int)outLong;
            }

            if (customData.TryGetValue("FolderID", out outLong))
            {
                folderID = (int)outLong;
            }

            string outString;
            if (customData.TryGetValue("Name", out outString))
            {
                _name = outString;
            }
        }

        public int FolderID
        {
            get
            {
                return folderID;
            }
        }

        public override FeedbackItemType ItemType
        {
            get
            {
                return FeedbackItemType.Variable;
            }
        }

        public override string ModelIdentifier
        {
            get
            {
                // Example: folder 3, variable 12, name "Speed" gives "Variable_3_12_Speed"; with
                // an empty name it ends in "_".
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", ItemType, FolderID, VariableID, Name);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public int VariableID
        {
            get
            {
                return variableID;
            }

            set
            {
                variableID = value;
            }
        }

        /// <summary>
        /// The typed overload does the field comparison only when the helper yields a non-null
        /// item.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = this.Equals<VariableFeedbackItem>(obj);

            return other != null && Equals(other);
        }

        /// <summary>
        /// The cheap id checks run first, then ordinal comparisons of property name and name, and
        /// the base comparison last.
        /// </summary>
        public bool Equals(VariableFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (FolderID != other.FolderID || VariableID != other.VariableID)
            {
                return false;
            }

            if (!string.Equals(PropertyName, other.PropertyName, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(Name, other.Name, StringComparison.Ordinal))
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The name joins the hash only when non-empty; since XOR is symmetric, folder 1 with
        /// variable 2 hashes like folder 2 with variable 1.
        /// </summary>
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return base.GetHashCode() ^ FolderID ^ VariableID ^ PropertyName.GetHashCode() ^ Name.GetHashCode();
            }

            return base.GetHashCode() ^ FolderID ^ VariableID ^ PropertyName.GetHashCode();
        }

        /// <summary>
        /// Folder and variable id and Name use the keys the dictionary constructor reads, with ids
        /// widened to long.
        /// </summary>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            return new Dictionary<string, object>()
            {
                {"FolderID", (long) FolderID },
                {"VariableID", (long) VariableID },
                {"PropertyName", PropertyName },
                {"Name", Name}
            };
        }
    }
}
