/*
 * Models a user group whose id lives in a field, whose security level lives in Properties under
 * "Level", and whose member users sit in a private UserCollection. AddUser and RemoveUser change
 * that collection, raise CollectionChanged with the item and its index, and then publish a
 * ValidateTargetPropertyEvent. The static constructor registers the group's validation functions
 * with ValidationHelper under "UserGroup" once for the type. Equality compares GroupId, Name and
 * SecurityLevel, while the hash uses GroupId alone. As with User, change notifications leave the
 * object only once UserGroupInitiated is true. GetExistingErrors reads earlier feedback for this
 * group from TargetService.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.UserManagement;
using Bellero.DomainLayer.Interface.Models;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Services;
using Bellero.Utilities;
using JetBrains.Annotations;

namespace Bellero.DomainLayer.Models.UserManagement
{
    [UsedImplicitly]
    [Serializable()]
    internal sealed class UserGroup : DataModel, IUserGroup
    {

        /// <summary>
        /// Shared by every group instance; each constructor overwrites it, and
        /// ValidateUserGroupNameFunc refills it when null.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> validateUserGroupNameFunc;

        /// <summary>
        /// Readonly, so the same collection lives as long as the group; Users hands it out only as
        /// IEnumerable.
        /// </summary>
        private readonly UserCollection _users;

        private int groupId;

        /// <summary>
        /// Backing field passed to SetProperty alongside the "Level" entry in Properties.
        /// </summary>
        private int level;

        public event NotifyCollectionChangedEventHandler CollectionChanged;


        /// <summary>
        /// Runs once before the type is first used, so the "UserGroup" validation functions are
        /// registered before any instance exists.
        /// </summary>
        static UserGroup()
        {
            UpdateValidationFunctions();
        }


        /// <summary>
        /// UserGroupInitiated starts false, keeping RaiseDataChanged silent until a caller enables
        /// it.
        /// </summary>
        public UserGroup(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            _users = new UserCollection();
            Type = "UserGroup";
            validateUserGroupNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
            UserGroupInitiated = false;
        }

        public UserGroup(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher) : base(defaults, scriptService, publisher)
        {
            _users = new UserCollection();
            Type = "UserGroup";
            validateUserGroupNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");  
            UserGroupInitiated = false;
        }

        #region IUserGroup Members

        public override string FeedbackItemIdentifier
        {
            get
            {
                // Group 4 gives the type text followed by "_4".
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", FeedbackItemType.UserGroup, GroupId);
            }
        }

        public override FeedbackItemType FeedbackItemType => FeedbackItemType.UserGroup;

        public int GroupId
        {
            get { return groupId; }
            set
            {
                groupId = value;
                OnPropertyChanged(nameof(this.GroupId));
            }
        }

        public override int ModelId => GroupId;

        public int SecurityLevel
        {
            get
            {
                // Unboxes the stored value; a null throws NullReferenceException and a non-int
                // throws InvalidCastException.
                return (int)this.Properties["Level"];
            }
            set
            {
                // Writes the store first, then calls SetProperty with the field and the name
                // "Level" rather than "SecurityLevel".
                this.Properties["Level"] = value;
                this.SetProperty(ref level, value, "Level");
            }
        }

        public bool UserGroupInitiated { get; set; }

        public IEnumerable<IUser> Users => _users;

        private static Func<string, IEnumerable<ErrorIdentifier>> ValidateUserGroupNameFunc
        {
            get 
            { 
                if (validateUserGroupNameFunc == null)
                {
                    validateUserGroupNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
                }

                return validateUserGroupNameFunc; }
        }
        #endregion

        #region IEquatable<IUserGroup> Members

        public bool Equals([CanBeNull] IUserGroup other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Name is compared with ordinal string.Equals; all three of GroupId, Name and
            // SecurityLevel must match.
            return GroupId == other.GroupId && string.Equals(Name, other.Name) && other.SecurityLevel == SecurityLevel;
        }

        public override bool Equals([CanBeNull] object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires the exact runtime type, and since the class is sealed only another
            // UserGroup can pass.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals(obj as IUserGroup);
        }

        public override int GetHashCode()
        {
            // Uses GroupId alone, which equal groups always share; since int hashes to itself,
            // GroupId 1 gives ShiftAndWrap(1, 2) = 4, and 4 ^ 1 = 5.
            return ShiftAndWrap(this.GroupId.GetHashCode(), 2) ^ this.GroupId.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Same layout as a user's save dictionary, without an IsHashedPassword entry.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var groupDictionary = new Dictionary<string, object>
                                {
                                    {nameof(Type), Type},
                                    {nameof(Name), Name}
                                };
            var propertyList = new List<object>();
            if (Properties != null)
            {
                propertyList.AddRange(
                    (from item in Properties.Where(x=>x.Value!=null) select item.GetSaveDictionary()).Cast<object>());
            }
            groupDictionary.Add(nameof(Properties), propertyList);
            if (PropertyObjects != null && PropertyObjects.Count > 0)
            {
                var childList =
                    (from childCondition in PropertyObjects
                     select childCondition.GetSaveDictionary()).Cast<object>().ToList();
                groupDictionary.Add("Children", childList);
            }
            return groupDictionary;
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            if (defaults == null)
            {
                return;
            }
            this.Properties.Defaults = defaults;
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // An equal value returns false without writing or validating.
            if (Equals(property.Value, value))
            {
                return false;
            }
            var globalDictionary = new Dictionary<string, object>();
            globalDictionary.Add("UserManagement", this);
            globalDictionary.Add("Properties", this.Properties);
            var errs = new List<IFeedbackItem>();
            // The value is written before validation, so UpdatePropertyErrors checks the updated
            // store.
            this.Properties[property.Name] = value;
            UpdatePropertyErrors(this, errs, property, globalDictionary);
            UpdateValidationResults(property.Name, errs);
            // True when UpdatePropertyErrors added no feedback items.
            return !errs.Any();
        }

        protected override bool CanSkipValidation(string propertyName)
        {
            return string.IsNullOrEmpty(propertyName);
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new UserGroupFeedbackItem(errorIdentifier, GroupId, Name, propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Cast is lazy, so an item that is not a UserGroupFeedbackItem throws only when the
            // result is enumerated.
            var convertedResults = TargetService?.GetFeedbackItemsByType(FeedbackItemType.UserGroup)?.Cast<UserGroupFeedbackItem>();
            var results = convertedResults?.Where(item => item.GroupId == GroupId && item.PropertyName == propertyName && item.Name == Name);
            // Falls back to the base only when TargetService or its lookup is null; a lookup with
            // no matches returns an empty sequence.
            return results ?? base.GetExistingErrors(propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            if (!this.UserGroupInitiated)
            {
                return;
            }
            base.RaiseDataChanged(propertyName);
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?
                .Publish(new UserManagementServiceDataChangedArgs());
        }

        /// <summary>
        /// Rotates the bits left by the given amount; for 0x80000001 and 2, number &lt;&lt; 2 is 4
        /// and number &gt;&gt; 30 is 2, giving 6.
        /// </summary>
        private int ShiftAndWrap(int value, int positions)
        {
            // Keeps the rotation in 0 to 31; at 0 the shift by 32 is masked to 0 by C#, so the
            // value comes back unchanged.
            positions = positions & 0x1F;

            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }

        public void AddUser(IUser user)
        {
            // Adds without checking for an existing member.
            _users.Add(user);
            // Reports the new user at the last position of Users after the add.
            OnCollectionChanged(NotifyCollectionChangedAction.Add, user, Users.Count() - 1);
        }

        public bool ContainsUser(IUser user)
        {
            // Matches by UserId rather than by reference; a null user throws.
            return _users.ContainsId(user.UserId);
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return UserGroupValidator.GetAllValidationFunctions();
        }

        public void RemoveUser(IUser user)
        {
            // An absent user gives -1 and is ignored without raising any event.
            var index = _users.IndexOf(user);

            if (index != -1)
            {
                _users.RemoveAt(index);
                OnCollectionChanged(NotifyCollectionChangedAction.Remove, user, index);
            }
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var errors = new List<IFeedbackItem>();
            if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
            {
                // Name goes through the script-supplied name function; other properties use their
                // registered validators.
                errors.AddRange(ValidationHelper.ValidateName(ValidateUserGroupNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                var property = Properties.FirstOrDefault(prop => prop.Name == propertyName);
                // A missing property, or one whose value is an IBinding, adds no errors.
                if (property != null && !(property.Value is IBinding))
                {
                    var globalDictionary = new Dictionary<string, object>();
                    globalDictionary.Add("UserManagement", this);
                    globalDictionary.Add("Properties", this.Properties);
                    UpdatePropertyErrors(this, errors, property, globalDictionary);
                }
                // Published for every property other than Name, even one that was skipped above.
                this.EventPublisher.Publish(default(ValidateTargetPropertyEvent));
            }
            SkipValidation(propertyName);
            return errors;
        }

        private static void UpdateValidationFunctions()
        {
            // Registers under the key "UserGroup" the same function set that GetValidationFunction
            // returns.
            ValidationHelper.UpdateValidationFunctions("UserGroup", UserGroupValidator.GetAllValidationFunctions());
        }

        /// <summary>
        /// Raises CollectionChanged first, then publishes ValidateTargetPropertyEvent when an
        /// EventPublisher is set.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, IUser group, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, group, index));
            this.EventPublisher?.Publish(default(ValidateTargetPropertyEvent));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
