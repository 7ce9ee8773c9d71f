/*
 * Represents a validation feedback item for the variable type service, identified by a variable id
 * and a type string. Items are built directly or rebuilt from the extension section of a saved
 * dictionary, following the same pattern as the other feedback items. ModelIdentifier uses only
 * the item type and variable id, so items with the same id but different Type share an identifier
 * even though Equals tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
    /// <summary>
    /// A special feedback item for SystemVariable, who has variable id and variable type as identifier.
    /// </summary>
    [Serializable]
    public class VariableTypeFeedbackItem : FeedbackItem, IEquatable<VariableTypeFeedbackItem>
    {
        /// <summary>
        /// Has no setter, so it keeps the value given at construction or read from the dictionary.
        /// </summary>
        private string type;

        private int variableID;

        public VariableTypeFeedbackItem(ErrorIdentifier identifier, string _type, int _variableID, string _propertyName) : base(identifier, ServiceType.VariableTypeService, _propertyName)
        {
            type = _type;
            variableID = _variableID;
        }

        /// <summary>
        /// Deserialize from dictionary.
        /// </summary>
        /// <param name="data">Serialized data from FeedbackItem.</param>
        public VariableTypeFeedbackItem(IDictionary<string, object> data) : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var customData = GetExtensionSectionFromDictionary(data);
            // Missing entries leave the id at -1 and the type empty.
            variableID = -1;
            type = string.Empty;

            long outLong;
            if (customData.TryGetValue("VariableID", out outLong))
            {
                // Saved as long by GetSaveDictionaryExtension and narrowed back to int here.
                variableID = (int)outLong;
            }

            string outString;
            if (customData.TryGetValue("Type", out outString))
            {
                type = outString;
            }
        }

        public override FeedbackItemType ItemType
        {
            get
            {
                return FeedbackItemType.VariableType;
            }
        }

        public override string ModelIdentifier
        {
            get
            {
                // Example: variable 5 gives "VariableType_5"; Type is not part of it.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", ItemType, VariableID);
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
        }

        public int VariableID
        {
            get
            {
                return variableID;
            }
        }

        public override bool Equals(object obj)
        {
            var other = this.Equals<VariableTypeFeedbackItem>(obj);
            return other != null && Equals(other);
        }

        /// <summary>
        /// The base comparison runs first, then variable id, then ordinal comparisons of type and
        /// property name.
        /// </summary>
        public bool Equals(VariableTypeFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (VariableID != other.VariableID)
            {
                return false;
            }

            if (!string.Equals(Type, other.Type, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(PropertyName, other.PropertyName, StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Uses the same fields Equals compares, so equal items give equal hashes.
            return base.GetHashCode() ^ Type.GetHashCode() ^ VariableID ^ PropertyName.GetHashCode();
        }

        /// <summary>
        /// Type and VariableID use the keys the dictionary constructor reads, with the id widened
        /// to long.
        /// </summary>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            return new Dictionary<string, object>()
            {
                {"Type", Type},
                {"VariableID", (long) VariableID },
                {"PropertyName", PropertyName }
            };
        }
    }
}
