/*
 * Feedback item for a keypad, raised by the screen service and keyed by the keypad identifier. Its
 * ModelIdentifier, equality and saved extension all include that identifier, and equality also
 * compares the property name, so two reports on the same keypad but different properties stay
 * distinct.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	public class KeypadModelFeedbackItem : FeedbackItem, IEquatable<KeypadModelFeedbackItem>
	{
		/// <summary>
		/// Set only by the constructors; there is no setter.
		/// </summary>
		private string p_keyPadID;

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.Keypad;
			}
		}

		public string KeypadID
		{
			get
			{
				return p_keyPadID;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: keypad "K1" gives "Keypad_K1".
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this.ItemType, this.KeypadID);
			}
		}

		public KeypadModelFeedbackItem(ErrorIdentifier identifier, string propertyName, string keypadIdentifier) :
			base(identifier, ServiceType.ScreenService, propertyName)
		{
			p_keyPadID = keypadIdentifier;
		}

		/// <summary>
		/// KeypadID is restored from the extension section of the dictionary.
		/// </summary>
		public KeypadModelFeedbackItem(IDictionary<string, object> data) :
			base(data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			var extension = GetExtensionSectionFromDictionary(data);
			object keypadId;
			if (extension != null && extension.TryGetValue("KeypadID", out keypadId))
			{
				// A stored value that is not a string yields null here rather than throwing.
				p_keyPadID = keypadId as string;
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<KeypadModelFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		/// <summary>
		/// Equality compares the base fields, the property name and the KeypadID.
		/// </summary>
		public bool Equals(KeypadModelFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}

			// Ordinal comparison, so property names that differ only in case make different items.
			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}

			if (!string.Equals(this.KeypadID, other.KeypadID, StringComparison.Ordinal))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// The hash combines the same three parts that equality checks: base, keypad ID and
			// property name.
			return base.GetHashCode() ^
				p_keyPadID.GetHashCode() ^
				this.PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>
			{
				["PropertyName"] = PropertyName,
				["KeypadID"] = KeypadID
			};
		}
	}
}
