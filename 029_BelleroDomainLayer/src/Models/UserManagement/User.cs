/*
 * Models one user whose data mostly lives in the shared Properties store (Description, GroupId,
 * Password, LastUpdate), while UserId and IsHashedPassword live in fields and are announced
 * through OnPropertyChanged. Setters that really change a stored value call UpdateLastUpdate,
 * which stamps the current time unless LastUpdate still reads the Unix epoch. SetPropertyValue
 * validates a proposed value through Validator, writes it, and turns any errors into
 * UserFeedbackItem records keyed by GroupId and UserId. ValidateProperty checks Name through a
 * script-supplied name function and other unbound properties through UpdatePropertyErrors.
 * Data-change notifications leave the object only once UserInitiated is true, and then also
 * publish a UserManagementServiceDataChangedArgs event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.UserManagement;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using JetBrains.Annotations;

namespace Bellero.DomainLayer.Models.UserManagement
{
    [UsedImplicitly]
    [Serializable()]
    internal sealed class User : DataModel, IUser
    {
        /// <summary>
        /// Shared by every User instance: each constructor overwrites it from the script accessor,
        /// and ValidateUserNameFunc refills it when it is still null.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> validateUserNameFunc;

        private int userId;

        private bool isHashedPassword;


        /// <summary>
        /// UserInitiated starts false, so RaiseDataChanged stays silent until a caller sets it to
        /// true.
        /// </summary>
        public User(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            Type = "User";
            UserInitiated = false;

            IsHashedPassword = false;
    
            validateUserNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");

        }


        /// <summary>
        /// Same setup as the other constructor, with the default property list handed to the base
        /// class.
        /// </summary>
        public User(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher) : base(defaults, scriptService, publisher)
        {
            Type = "User";
            UserInitiated = false;
            IsHashedPassword = false;

            validateUserNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
        }


        #region IUser Members

        public string Description
        {
            get { return this.Properties["Description"].ToString(); }
            set
            {
                // Only a value that differs from the stored one is written, so an unchanged
                // assignment leaves LastUpdate alone.
                if (!this.Properties["Description"].Equals(value))
                {
                    this.Properties["Description"] = value;
                    UpdateLastUpdate();
                }
            }
        }

        /// <summary>
        /// Combines type, group and user ids, so group 3 and user 7 give the type text followed by
        /// "_3_7".
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                //Used to help combine 'group specific' and 'user specific infrormation that is related
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", FeedbackItemType.User, GroupId, UserId);
            }
        }

        public override FeedbackItemType FeedbackItemType => FeedbackItemType.User;

        public int GroupId
        {
            get
            {
                // A null stored GroupId reads as -1; any other stored value is unboxed as int.
                if (this.Properties["GroupId"] == null)
                {
                    return -1;
                }
                return (int)this.Properties["GroupId"];
            }
            set
            {
                // The two-argument static object.Equals compares the boxed value, so only a real
                // change writes and touches LastUpdate.
                if (!Equals(this.Properties["GroupId"], value))
                {
                    this.Properties["GroupId"] = value;
                    UpdateLastUpdate();
                }
            }
        }

        public bool IsHashedPassword
        {
            get { return isHashedPassword; }
            set
            {
                if (isHashedPassword != value)
                {
                    isHashedPassword = value;
                    OnPropertyChanged(nameof(this.IsHashedPassword));
                }
            }
        }

        public DateTime LastUpdate
        {
            // Stored as a UInt32 and converted through the Unix-time helpers; the setter writes
            // the store directly rather than calling UpdateLastUpdate, which itself assigns
            // LastUpdate.
            get { return Convert.ToUInt32(this.Properties["LastUpdate"], CultureInfo.InvariantCulture).FromUnixUtcTime(); }
            // Convert.ToUInt32 throws OverflowException if the helper yields a number outside the
            // UInt32 range.
            set { this.Properties["LastUpdate"] = Convert.ToUInt32(value.ToUtcUnixTime()); }
        }

        public override int ModelId => UserId;

        public string Password
        {
            get { return this.Properties["Password"].ToString(); }
            set
            {
                if (!this.Properties["Password"].Equals(value))
                {
                    this.Properties["Password"] = value;
                    UpdateLastUpdate();
                }
            }
        }

        public int UserId
        {
            get { return userId; }
            // Raises a change notification on every assignment, even when the id is unchanged.
            set
            {
                userId = value;
                OnPropertyChanged(nameof(this.UserId));
            }
        }

        public bool UserInitiated { get; set; }

        /// <summary>
        /// Reads scriptAccessor from a static context, so that accessor is a static member
        /// reachable from the base class.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> ValidateUserNameFunc
        {
            get 
            { 
                if (validateUserNameFunc == null)
                {
                    validateUserNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
                }

                return validateUserNameFunc; 
            }
        }


        #endregion

        /// <summary>
        /// Saves Type, Name and IsHashedPassword, then each property with a non-null value as its
        /// own dictionary (an empty list if Properties is null), and adds "Children" only when
        /// PropertyObjects has entries.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var groupDictionary = new Dictionary<string, object>
                                {
                                    {nameof(Type), Type},
                                    {nameof(Name), Name},
                                    {nameof(IsHashedPassword), IsHashedPassword},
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

        /// <summary>
        /// Lets outside code raise PropertyChanged under any name it passes.
        /// </summary>
        public void OnExternalPropertyChanged(string name)
        {
            OnPropertyChanged(name);
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list is ignored, keeping whatever defaults are already set.
            if (defaults == null)
            {
                return;
            }
            this.Properties.Defaults = defaults;
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // An equal value returns false without validating or writing.
            if (Equals(property.Value, value))
            {
                return false;
            }
            // The validator sees the store before the write, reached through the read-only keys
            // "UserManagement" and "Properties".
            var globalDictionary = new Dictionary<string, object>();
            globalDictionary.Add("UserManagement", this);
            globalDictionary.Add("Properties", this.Properties);
            var validationErrors = this.Validator?.Validate(this, property, value, new ReadOnlyDictionary<string, object>(globalDictionary));
            var errs = new List<IFeedbackItem>();
            // The value is stored even when validation reports errors.
            this.Properties[property.Name] = value;
            validationErrors?.ForEach(error => errs.Add(new UserFeedbackItem(error, GroupId, UserId, Name, property.Name)));
            UpdateValidationResults(property.Name, errs);
            // True only when a Validator exists and reported nothing; with no Validator the value
            // is stored but false is returned.
            return validationErrors != null && !validationErrors.Any();
        }

        public void UpdateLastUpdate()
        {
            // While LastUpdate still reads the Unix epoch it is left untouched, so stamping begins
            // only after a real time has been set.
            if (this.LastUpdate == UnixTime.UnixEpoch)
            {
                return;
            }
            this.LastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Only a null or empty property name is skipped.
        /// </summary>
        protected override bool CanSkipValidation(string propertyName)
        {
            return string.IsNullOrEmpty(propertyName);
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new UserFeedbackItem(errorIdentifier, GroupId, UserId, Name, propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // Notifications are suppressed until UserInitiated is true.
            if (!this.UserInitiated)
            {
                return;
            }
            base.RaiseDataChanged(propertyName);
            // Publishes through the service locator's publisher, not the injected one; nothing is
            // published when none is registered.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?
                .Publish(new UserManagementServiceDataChangedArgs());
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return UserValidator.GetAllValidationFunctions();
        }

        protected override List<string> GetIgnoredProperties()
        {
            // Password is the only property reported as ignored to the base class.
            return new List<string>() { "Password" };
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var errors = new List<IFeedbackItem>();
            // Name is checked through the shared script function; every other property goes
            // through its registered validation functions.
            if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
            {
                errors.AddRange(ValidationHelper.ValidateName(ValidateUserNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                var property = Properties.FirstOrDefault(prop => prop.Name == propertyName);
                // Missing properties and those whose value is an IBinding produce no errors here.
                if (property != null && !(property.Value is IBinding))
                {
                    var globalDictionary = new Dictionary<string, object>();
                    globalDictionary.Add("UserManagement", this);
                    globalDictionary.Add("Properties", this.Properties);
                    UpdatePropertyErrors(this, errors, property, globalDictionary);
                }
            }
            // Called on both paths once the checks have run.
            SkipValidation(propertyName);
            return errors;
        }
    }
}
