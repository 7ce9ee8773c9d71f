/*
 * Feedback item raised by the alarm service for the operation log, told apart only by its property
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	public class OperationLogFeedbackItem : FeedbackItem, IEquatable<OperationLogFeedbackItem>
	{
		public OperationLogFeedbackItem(ErrorIdentifier identifier, string propertyName) :
			base(identifier, ServiceType.AlarmService, propertyName)
		{
		}

		public OperationLogFeedbackItem(IDictionary<string, object> data) :
			base(data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			GetExtensionSectionFromDictionary(data);
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.OperationLog;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// The identifier is the item type alone, "OperationLog", so every item of this
				// kind shares it whatever its property name.
				return string.Format(CultureInfo.InvariantCulture, "{0}", ItemType);
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<OperationLogFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(OperationLogFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}

			// Unlike the model identifier, equality does separate items by property name, compared
			// ordinally.
			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			// Only the property name is written to the extension section.
			return new Dictionary<string, object>
			{
				["PropertyName"] = PropertyName
			};
		}
	}
}
