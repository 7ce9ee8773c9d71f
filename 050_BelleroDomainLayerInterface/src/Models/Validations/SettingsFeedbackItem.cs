/*
 * Feedback item from the user service about a settings property; beyond the base data it carries
 * only the property name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class SettingsFeedbackItem : FeedbackItem, IEquatable<SettingsFeedbackItem>
	{
		public SettingsFeedbackItem(ErrorIdentifier identifier, string propertyName) :
			base(identifier, ServiceType.UserService, propertyName)
		{
		}

		public SettingsFeedbackItem(IDictionary<string, object> data) : base(data)
		{
			GetExtensionSectionFromDictionary(data);
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.Settings;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Always "Settings", so items that differ only in property name share this
				// identifier.
				return string.Format(CultureInfo.InvariantCulture, "{0}", this.ItemType);
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<SettingsFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(SettingsFeedbackItem other)
		{
			// Base equality runs first, and the property name is compared only when other is not
			// null.
			if (!base.Equals(other))
			{
				return false;
			}

			if (other != null && !string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this.PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			// Only the property name goes into the extension section.
			return new Dictionary<string, object>
			{
				["PropertyName"] = this.PropertyName
			};
		}
	}
}
