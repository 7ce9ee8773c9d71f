/*
 * Builds typed property lists for users and user groups on top of an injected IPropertyFactory,
 * using three type labels, Int, String and Date, where dates are carried as UTC Unix seconds.
 * Values come from a static dictionary of defaults, from IDataRecord rows of the user and
 * user_group tables, from a dictionary of entries that each carry a name, type and value, and from
 * the SecuritySettings properties of a target service. Every property this class builds itself
 * goes through one of the three private CreateProperty overloads, which choose the type label. The
 * two Shared methods cache their lists per instance, while the other default methods build a new
 * list on each call.
 */
namespace Bellero.DomainLayer.Services.UserManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using PropertyCollection = Bellero.DomainLayer.Models.ScreenDesign.Properties.PropertyCollection;

    /// <summary>
    /// Defines the <see cref="UserManagementPropertyFactory" />.
    /// </summary>
    public class UserManagementPropertyFactory : IUserManagementPropertyFactory
    {
        /// <summary>
        /// The DefaultValue.
        /// </summary>
        private static IDictionary<string, object> DefaultValue;

        /// <summary>
        /// The _userDefaults.
        /// </summary>
        private IList<IProperty> _userDefaults;

        /// <summary>
        /// The _userGroupDefaults.
        /// </summary>
        private IList<IProperty> _userGroupDefaults;

        /// <summary>
        /// The propertyFactory.
        /// </summary>
        private IPropertyFactory propertyFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementPropertyFactory"/> class.
        /// </summary>
        /// <param name="factory">The factory<see cref="IPropertyFactory"/>.</param>
        public UserManagementPropertyFactory(IPropertyFactory factory)
        {
            // DefaultValue is static yet reassigned by every constructor, so all instances read
            // the dictionary from the latest construction; its contents are the same each time.
            // Indexer assignments overwrite, so a key listed more than once keeps its last value.
            // -1 serves as the id default for GroupId and UserId.
            DefaultValue = new Dictionary<string, object>
                               {
                                   ["GroupId"] = -1,
                                   ["UserId"] = -1,
                                   ["Name"] = string.Empty,
                                   ["Name"] = string.Empty,
                                   ["Level"] = 0,
                                   ["Description"] = string.Empty,
                                   ["Name"] = string.Empty,
                                   ["LastUpdate"] = UnixTime.UnixEpoch,
                                   ["Password"] = string.Empty,
                               };
            propertyFactory = factory;
        }

        /// <summary>
        /// The GetDefaultUserGroupProperties.
        /// </summary>
        /// <returns>The <see cref="IList{IProperty}"/>.</returns>
        public IList<IProperty> GetDefaultUserGroupProperties()
        {
            // A new list on each call; GroupId goes through ToString, so here it is a String
            // property holding "-1", while Level is an Int property holding 0.
            return new List<IProperty>
                       {
                           this.CreateProperty("GroupId", DefaultValue["GroupId"].ToString()),
                           this.CreateProperty("Name", DefaultValue["Name"].ToString()),
                           this.CreateProperty("Level", (int)DefaultValue["Level"]),
                       };
        }

        /// <summary>
        /// The GetProperties.
        /// </summary>
        /// <param name="data">The data<see cref="Dictionary{string, object}"/>.</param>
        /// <returns>The <see cref="IPropertyCollection"/>.</returns>
        public IPropertyCollection GetProperties(Dictionary<string, object> data)
        {
            // The result is empty when data has no Properties key or its value is not an
            // IList<object>; list items that are not string-keyed dictionaries are skipped.
            var collection = new PropertyCollection();

            if (data.TryGetValue("Properties", out var properties))
            {
                if (properties is IList<object> propertyList)
                {
                    foreach (var item in propertyList)
                    {
                        if (item is IDictionary<string, object> itemDictionary)
                        {
                            // Each item is read through the indexer for Type, Name and Value, so
                            // every entry must carry all three keys; the Type text picks the
                            // conversion.
                            if (itemDictionary["Type"].ToString() == "Int")
                            {
                                // Example: an entry with Type Int, Name Level and Value "3" is
                                // converted with the invariant culture to 3 and becomes an Int
                                // property.
                                collection.Add(
                                    this.CreateProperty(
                                        itemDictionary["Name"].ToString(),
                                        Convert.ToInt32(
                                            itemDictionary["Value"],
                                            CultureInfo.InvariantCulture)));
                            }
                            else if (itemDictionary["Type"].ToString() == "Date")
                            {
                                // Date values arrive as Unix seconds in a uint range; a negative
                                // or larger value makes ToUInt32 throw OverflowException. The
                                // value becomes a DateTime here and is turned back into UTC Unix
                                // seconds by the DateTime overload of CreateProperty.
                                collection.Add(
                                    this.CreateProperty(
                                        itemDictionary["Name"].ToString(),
                                        UnixTime.FromUnixUtcTime(
                                            Convert.ToUInt32(
                                                itemDictionary["Value"],
                                                        CultureInfo.InvariantCulture))));
                            }
                            else
                            {
                                // Any other Type, including String, keeps the value as text.
                                collection.Add(
                                    this.CreateProperty(
                                        itemDictionary["Name"].ToString(),
                                        itemDictionary["Value"].ToString()));
                            }
                        }
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// The GetSettingProperties.
        /// </summary>
        /// <param name="service">The service<see cref="ITargetService"/>.</param>
        /// <returns>The <see cref="IPropertyCollection"/>.</returns>
        public IPropertyCollection GetSettingProperties(ITargetService service)
        {
            var collection = new PropertyCollection();

            // These calls fetch existing SecuritySettings properties from the target by name
            // rather than creating new ones; the order of the calls is the order of the returned
            // collection.
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "Enable"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "Mode"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "AutoPopupDialog"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "ShowSecurityIcon"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "EnableAutoLogout"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "AutoLogoutTime"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "AutoLogoutNavigationID"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "EnablePasswordExpiration"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "PasswordExpirationPeriod"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "EnableLockout"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "LockoutNumber"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "UnlockLevel"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "UnlockTime"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "PasswordManagement"));
            collection.Add(service.Target.Properties.GetProperty("SecuritySettings", "PasswordComplexity"));

            return collection;
        }

        /// <summary>
        /// The GetUserGroupProperties.
        /// </summary>
        /// <param name="record">The record<see cref="IDataRecord"/>.</param>
        /// <returns>The <see cref="IPropertyCollection"/>.</returns>
        public IPropertyCollection GetUserGroupProperties(IDataRecord record)
        {
            // name and security_level are read by column name, so column order in user_group does
            // not matter; group_id is not part of the result.
            var collection = new PropertyCollection
                                 {
                                     this.CreateProperty("Name", record.GetString(record.GetOrdinal("name"))),
                                     this.CreateProperty(
                                         "Level",
                                         record.GetInt32(record.GetOrdinal("security_level")))
                                 };

            return collection;
        }

        /// <summary>
        /// The GetUserProperties.
        /// </summary>
        /// <param name="record">The record<see cref="IDataRecord"/>.</param>
        /// <returns>The <see cref="IPropertyCollection"/>.</returns>
        public IPropertyCollection GetUserProperties(IDataRecord record)
        {
            var collection = new PropertyCollection();

            string description = string.Empty;

            // description is read only when GetOrdinal does not return -1; otherwise the property
            // holds an empty string.
            if (record.GetOrdinal("description") != -1)
            {
                description = record.GetString(record.GetOrdinal("description"));
            }

            collection.Add(this.CreateProperty("Description", description));

            collection.Add(this.CreateProperty("GroupId", record.GetInt32(record.GetOrdinal("group_id"))));

            // Used when last_update holds -1, the value UserRepository.Add writes to the users
            // table; this is local time, not a Unix value.
            DateTime datetime = DateTime.Now;

            // last_update is read as a decimal and compared with -1; any other value is converted
            // to uint and passed to UnixTime.FromUnixUtcTime, and a negative value other than -1
            // makes ToUInt32 throw.
            if (record.GetDecimal(record.GetOrdinal("last_update")) != -1)
            {
                datetime = UnixTime.FromUnixUtcTime(
                            Convert.ToUInt32(record.GetDecimal(record.GetOrdinal("last_update"))));
            }

            // The DateTime overload stores this as UTC Unix seconds.
            collection.Add(this.CreateProperty("LastUpdate", datetime));

            // Password is copied exactly as stored, hashed or not; GroupId above became an Int
            // property, unlike the String GroupId of the group defaults.
            collection.Add(this.CreateProperty("Password", record.GetString(record.GetOrdinal("password"))));

            collection.Add(this.CreateProperty("Name", record.GetString(record.GetOrdinal("name"))));

            return collection;
        }

        /// <summary>
        /// The GetUserProperties.
        /// </summary>
        /// <returns>The <see cref="IList{IProperty}"/>.</returns>
        public IList<IProperty> GetUserProperties()
        {
            // Builds a new list on each call with the same five defaults that SharedUserDefaults
            // caches, so changing the returned list affects no other caller.
            return new List<IProperty>
                       {
                           this.CreateProperty("Description", DefaultValue["Description"].ToString()),
                           this.CreateProperty("LastUpdate", (DateTime)DefaultValue["LastUpdate"]),
                           this.CreateProperty("Password", DefaultValue["Password"].ToString()),
                           this.CreateProperty("Name", DefaultValue["Name"].ToString()),
                           this.CreateProperty("GroupId", (int)DefaultValue["GroupId"])
                       };
        }

        /// <summary>
        /// The SharedUserDefaults.
        /// </summary>
        /// <returns>The <see cref="IList{IProperty}"/>.</returns>
        public IList<IProperty> SharedUserDefaults()
        {
            // Built on the first call, after which the same list instance is returned every time,
            // so a change made by one caller is seen by all later callers on this instance.
            if (this._userDefaults == null)
            {
                this._userDefaults = new List<IProperty>
                                         {
                                             this.CreateProperty("Description", DefaultValue["Description"].ToString()),
                                             this.CreateProperty(
                                                 "LastUpdate",
                                                 (DateTime)DefaultValue["LastUpdate"]),
                                             this.CreateProperty("Password", DefaultValue["Password"].ToString()),
                                             this.CreateProperty("Name", DefaultValue["Name"].ToString()),
                                             this.CreateProperty("GroupId", (int)DefaultValue["GroupId"])
                                         };
            }

            return this._userDefaults;
        }

        /// <summary>
        /// The SharedUserGroupDefaults.
        /// </summary>
        /// <returns>The <see cref="IList{IProperty}"/>.</returns>
        public IList<IProperty> SharedUserGroupDefaults()
        {
            // Same lazy caching as SharedUserDefaults; GroupId is again a String property here,
            // matching GetDefaultUserGroupProperties.
            if (this._userGroupDefaults == null)
            {
                this._userGroupDefaults = new List<IProperty>
                                              {
                                                  this.CreateProperty(
                                                      "GroupId",
                                                      DefaultValue["GroupId"].ToString()),
                                                  this.CreateProperty("Name", DefaultValue["Name"].ToString()),
                                                  this.CreateProperty("Level", (int)DefaultValue["Level"])
                                              };
            }

            return this._userGroupDefaults;
        }

        /// <summary>
        /// The CreateProperty.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <param name="dateTime">The dateTime<see cref="DateTime"/>.</param>
        /// <returns>The <see cref="IProperty"/>.</returns>
        private IProperty CreateProperty(string name, DateTime dateTime)
        {
            // Date properties carry UTC Unix seconds from UnixTime.ToUtcUnixTime, not the DateTime
            // itself.
            return this.propertyFactory.GetProperty(name, "Date", UnixTime.ToUtcUnixTime(dateTime));
        }

        /// <summary>
        /// The CreateProperty.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <param name="value">The value<see cref="int"/>.</param>
        /// <returns>The <see cref="IProperty"/>.</returns>
        private IProperty CreateProperty(string name, int value)
        {
            // The int is handed to the factory unchanged under the Int label.
            return this.propertyFactory.GetProperty(name, "Int", value);
        }

        /// <summary>
        /// The CreateProperty.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <param name="value">The value<see cref="string"/>.</param>
        /// <returns>The <see cref="IProperty"/>.</returns>
        private IProperty CreateProperty(string name, string value)
        {
            // The text is handed to the factory unchanged under the String label.
            return this.propertyFactory.GetProperty(name, "String", value);
        }
    }
}
