/*
 * Feedback item from the user service about one user group, identified by group ID and carrying
 * the group name and a property name, which all take part in equality and hashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class UserGroupFeedbackItem : FeedbackItem, IEquatable<UserGroupFeedbackItem>
	{
		private readonly int _groupId;
		private readonly string _name;


		public UserGroupFeedbackItem(ErrorIdentifier identifier, int groupId, string name, string propertyName) :
			base(identifier, ServiceType.UserService, propertyName)
		{
			_groupId = groupId;
			_name = name;
		}

		public UserGroupFeedbackItem(IDictionary<string, object> data) :
			base(data)
		{
			var ext = GetExtensionSectionFromDictionary(data);
			// Fallbacks used when the saved data lacks an entry.
			_groupId = -1;
			_name = string.Empty;
			long groupId;
			if (ext.TryGetValue("GroupId", out groupId))
			{
				// The long is formatted with the invariant culture and parsed back as an int; a
				// value outside the int range fails to parse and TryParse then writes 0, so
				// 5000000000 gives 0 rather than -1.
				int.TryParse(groupId.ToString(CultureInfo.InvariantCulture), out _groupId);
			}

			string name;
			if (ext.TryGetValue("Name", out name))
			{
				_name = name;
			}
		}

		public int GroupId
		{
			get
			{
				return _groupId;
			}
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.UserGroup;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: group 3 gives "UserGroup_3"; the name is not included.
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", ItemType, GroupId);
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<UserGroupFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(UserGroupFeedbackItem other)
		{
			if (!base.Equals(other))
			{
				return false;
			}

			// These checks are skipped when other is null, which leaves the result to base
			// equality.
			if (other != null && (GroupId != other.GroupId || Name != other.Name))
			{
				return false;
			}

			if (other != null && !string.Equals(PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^
				GroupId ^
				Name.GetHashCode() ^
				PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>()
			{
				["GroupId"] = GroupId,
				["Name"] = Name,
				["PropertyName"] = PropertyName
			};
		}
	}
}
