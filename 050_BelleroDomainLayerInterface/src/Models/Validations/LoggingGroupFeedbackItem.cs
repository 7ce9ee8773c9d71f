/*
 * Feedback item from the data logging service about one logging group and a property of it. The
 * group ID is saved as a long and read back as a long, falling back to -1 when the entry is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class LoggingGroupFeedbackItem : FeedbackItem, IEquatable<LoggingGroupFeedbackItem>
	{
		private int loggingGroupID;

		public LoggingGroupFeedbackItem(ErrorIdentifier identifier, int _loggingGroupID, string _propertyName) :
			base(identifier, ServiceType.DataLoggingService, _propertyName)
		{
			this.loggingGroupID = _loggingGroupID;
		}

		public LoggingGroupFeedbackItem(IDictionary<string, object> data)
			:
			base(data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			var ext = GetExtensionSectionFromDictionary(data);
			// -1 marks a group ID that was not in the saved data.
			this.loggingGroupID = -1;
			long id;
			if (ext.TryGetValue("LoggingGroupID", out id))
			{
				this.loggingGroupID = (int)id;
			}
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.LoggingGroup;
			}
		}

		public int LoggingGroupID
		{
			get
			{
				return loggingGroupID;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: group 4 gives "LoggingGroup_4"; the property name is not part of it.
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this.ItemType, this.LoggingGroupID);
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<LoggingGroupFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(LoggingGroupFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}
			if (this.LoggingGroupID != other.LoggingGroupID)
			{
				return false;
			}
			// Property names match case-insensitively, so "Value" and "value" give equal items.
			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// The property name is hashed with the same case-insensitive comparer Equals relies
			// on, so items equal under that rule get equal hashes; a null name contributes 0.
			return base.GetHashCode() ^ this.LoggingGroupID ^ (this.PropertyName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.PropertyName));
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>
			{
				["LoggingGroupID"] = (long)this.LoggingGroupID,
				["PropertyName"] = this.PropertyName
			};
		}
	}
}
