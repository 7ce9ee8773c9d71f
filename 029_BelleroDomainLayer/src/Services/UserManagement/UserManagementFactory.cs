/*
 * Builds settings, user and user group objects, each wired to the script access service and event
 * publisher injected in the constructor. Users and groups start from the property factory's shared
 * defaults. They are then filled in one of three ways: from explicit arguments, from a property
 * dictionary run through the property factory, or from a database row read by column name. Every
 * user and group path sets its initiated flag to true just before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Models.UserManagement;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// UserManagementFactory
    /// </summary>
    public class UserManagementFactory : IUserManagementFactory
    {
        /// <summary>
        /// EventPublisher
        /// </summary>
        private readonly IEventPublisher _eventPublisher;
        /// <summary>
        /// PropertyFactory
        /// </summary>
        private readonly IUserManagementPropertyFactory _propertyFactory;
        /// <summary>
        /// scriptService
        /// </summary>
        private readonly IScriptAccessService _scriptService;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementFactory"/> class.
        /// </summary>
        /// <param name="propertyFactory">PropertyFactory</param>
        /// <param name="scriptService">Script</param>
        /// <param name="eventPublisher">EventPublisher</param>
        public UserManagementFactory(IUserManagementPropertyFactory propertyFactory, IScriptAccessService scriptService, IEventPublisher eventPublisher)
        {
            _propertyFactory = propertyFactory;
            _eventPublisher = eventPublisher;
            _scriptService = scriptService;
        }

        /// <summary>
        /// CreateSettings
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns>New Setting</returns>
        public ISettings CreateSettings(Interface.Services.ITargetService service)
        {
            // The settings object is constructed first and only then receives its properties,
            // which the property factory derives from the given target service.
            Settings newSetting = new Settings(_scriptService, _eventPublisher, service);
            newSetting.SetProperties(_propertyFactory.GetSettingProperties(service));
            return newSetting;
        }

        /// <summary>
        /// CreateUser
        /// </summary>
        /// <param name="data">Data</param>
        /// <returns>New User</returns>
        public IUser CreateUser(IDataRecord data)
        {
            // Name is first taken from the row's "Name" value through the indexer.
            // Properties["Name"] is set further down from the "name" column.
            User newUser = new User(_propertyFactory.SharedUserDefaults(), _scriptService, _eventPublisher)
            {
                Name = Convert.ToString(data["Name"], CultureInfo.InvariantCulture),
            };

            string description = string.Empty;

            // An ordinal of -1 is treated as an absent column, which leaves the description as an
            // empty string rather than null.
            if (data.GetOrdinal("description") != -1)
            {
                description = data.GetString(data.GetOrdinal("description"));
            }

            newUser.Properties["Description"] = description;
            newUser.Properties["GroupId"] = data.GetInt32(data.GetOrdinal("group_id"));

            // Falls back to the current local time when the row carries no usable timestamp.
            DateTime lastUpdated = DateTime.Now;

            // A value of -1 in last_update marks a missing timestamp. Any other value is converted
            // through its invariant string form to uint. A negative value, a value above
            // uint.MaxValue, or text with a decimal part fails that parse and keeps the current
            // time.
            if (data.GetDecimal(data.GetOrdinal("last_update")) != -1)
            {
                decimal utcLastModified = data.GetDecimal(data.GetOrdinal("last_update"));
                uint uintLastModifued;
                if (uint.TryParse(utcLastModified.ToString(CultureInfo.InvariantCulture), out uintLastModifued))
                {
                    lastUpdated = uintLastModifued.FromUnixUtcTime();
                }
            }

            // LastUpdate is stored as a Unix time converted back from lastUpdated, whether that
            // came from the row or from the current time.
            newUser.Properties["LastUpdate"] = lastUpdated.ToUtcUnixTime();
            newUser.Properties["Password"] = data.GetString(data.GetOrdinal("password"));
            newUser.Properties["Name"] = data.GetString(data.GetOrdinal("name"));

            if (data.GetOrdinal("user_id") != -1)
            {
                newUser.UserId = data.GetInt32(data.GetOrdinal("user_id"));
            }

            if (data.GetOrdinal("PasswordHashed") != -1)
            {
                // The stored flag is an integer. Convert.ToBoolean maps any non-zero value to true
                // and 0 to false.
                newUser.IsHashedPassword = Convert.ToBoolean(data.GetInt32(data.GetOrdinal("PasswordHashed")));
            }

            newUser.UserInitiated = true;
            return newUser;
        }

        /// <summary>
        /// CreateUser
        /// </summary>
        /// <param name="groupId">Group_Id</param>
        /// <param name="userName">User_Name</param>
        /// <param name="lastUpdate">Last_Update</param>
        /// <returns>New User</returns>
        public IUser CreateUser(int groupId, string userName, DateTime lastUpdate)
        {
            // Builds a user purely from arguments and marks the password as not hashed.
            return new User(_propertyFactory.SharedUserDefaults(), _scriptService, _eventPublisher) { GroupId = groupId, Name = userName, IsHashedPassword = false, LastUpdate = lastUpdate, UserInitiated = true };
        }

        /// <summary>
        /// CreateUser
        /// </summary>
        /// <param name="groupId">GroupId</param>
        /// <param name="properties">Properties</param>
        /// <returns>New User</returns>
        public IUser CreateUser(int groupId, Dictionary<string, object> properties)
        {
            User user = new User(_propertyFactory.SharedUserDefaults(), _scriptService, _eventPublisher);
            user.SetProperties(_propertyFactory.GetProperties(properties));
            // The group id is assigned after the property dictionary is applied, so the groupId
            // argument is written last.
            user.GroupId = groupId;
            user.UserInitiated = true;
            return user;
        }

        /// <summary>
        /// CreateUserGroup
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>New UserGroup</returns>
        public IUserGroup CreateUserGroup(string name)
        {
            return new UserGroup(_propertyFactory.SharedUserGroupDefaults(), _scriptService, _eventPublisher) { Name = name, UserGroupInitiated = true };
        }

        /// <summary>
        /// CreateUserGroup
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="properties">Properties</param>
        /// <returns>New UserGroup</returns>
        public IUserGroup CreateUserGroup(string name, Dictionary<string, object> properties)
        {
            UserGroup user = new UserGroup(_propertyFactory.SharedUserGroupDefaults(), _scriptService, _eventPublisher);
            user.SetProperties(_propertyFactory.GetProperties(properties));
            // As with users, the name is assigned after the property dictionary, so the name
            // argument is written last.
            user.Name = name;
            user.UserGroupInitiated = true;
            return user;
        }

        /// <summary>
        /// CreateUserGroup
        /// </summary>
        /// <param name="data">Data</param>
        /// <returns>New UserGroup</returns>
        public IUserGroup CreateUserGroup(IDataRecord data)
        {
            UserGroup newGroup = new UserGroup(_propertyFactory.SharedUserGroupDefaults(), _scriptService, _eventPublisher);

            // The Properties bag gets Name and Level from the name and security_level columns. The
            // GroupId, Name and SecurityLevel members are read separately through the indexer.
            newGroup.Properties["Name"] = data.GetString(data.GetOrdinal("name"));
            newGroup.Properties["Level"] = data.GetInt32(data.GetOrdinal("security_level"));

            newGroup.GroupId = Convert.ToInt32(data["group_id"], CultureInfo.InvariantCulture);
            newGroup.Name = Convert.ToString(data["Name"], CultureInfo.InvariantCulture);
            // When security_level is reported as ordinal -1, SecurityLevel falls back to 0.
            if (data.GetOrdinal("security_level") != -1)
            {
                newGroup.SecurityLevel = Convert.ToInt32(data["security_level"], CultureInfo.InvariantCulture);
            }
            else
            {
                newGroup.SecurityLevel = 0;
            }

            newGroup.UserGroupInitiated = true;
            return newGroup;
        }
    }
}
