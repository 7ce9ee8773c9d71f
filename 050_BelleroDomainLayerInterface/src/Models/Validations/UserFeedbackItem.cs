/*
 * Feedback item from the user service about one user, located by group ID and user ID and also
 * carrying the user's name. The saved extension holds these three values plus the property name,
 * and the dictionary constructor parses the IDs from whatever form they were stored in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class UserFeedbackItem : FeedbackItem, IEquatable<UserFeedbackItem>
	{
		private readonly int _groupId;
		private readonly string _name;
		private readonly int _userId;

		public UserFeedbackItem(ErrorIdentifier identifier, int groupId, int userId, string name, string propertyName) :
			base(identifier, ServiceType.UserService, propertyName)
		{
			_groupId = groupId;
			_userId = userId;
			_name = name;
		}

		public UserFeedbackItem(IDictionary<string, object> data) :
			base(data)
		{
			var ext = GetExtensionSectionFromDictionary(data);
			// GroupId starts at -1 and Name at empty; UserId has no explicit start, so a missing
			// entry leaves it 0.
			_groupId = -1;
			_name = string.Empty;
			object groupId;
			if (ext.TryGetValue("GroupId", out groupId))
			{
				// The value is turned into text and parsed, so an int, a long or a numeric string
				// all work: a stored 7 or "7" gives 7. When parsing fails TryParse writes 0, so a
				// present but unparsable entry yields 0, not -1.
				int.TryParse(groupId?.ToString(), out _groupId);
			}

			object userId;
			if (ext.TryGetValue("UserId", out userId))
			{
				int.TryParse(userId?.ToString(), out _userId);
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
				return FeedbackItemType.User;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: group 3 and user 12 give "User_3_12"; Name is not part of it but does
				// count for equality.
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", ItemType, GroupId, UserId);
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public int UserId
		{
			get
			{
				return _userId;
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<UserFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(UserFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}

			if (this.GroupId != other.GroupId ||
				this.Name != other.Name ||
				this.UserId != other.UserId)
			{
				return false;
			}

			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^
				this.GroupId ^
				this.Name.GetHashCode() ^
				this.UserId ^
				this.PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>()
			{
				["UserId"] = UserId,
				["GroupId"] = GroupId,
				["Name"] = Name,
				["PropertyName"] = PropertyName
			};
		}
	}
}
