/*
 * Extends BaseUserRepository so users are written to two tables of the same SQLite file: a users
 * table holding the hashed password, and the BT_users table the base class manages. Add, Create
 * and DeleteTable each handle users first and then call the base method for BT_users, so both
 * tables change together. Generate works on a separate database path, blanking and dropping any
 * BT_users table found there. Passwords not yet hashed are turned into lowercase SHA-256 hex
 * before they reach the users table.
 */
namespace Bellero.DomainLayer.Services.UserManagement.Repository
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="UserRepository" />
    /// </summary>
    internal class UserRepository : BaseUserRepository
    {
        /// <summary>
        /// The _dbconnector
        /// </summary>
        private readonly IDbConnector _dbconnector;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserRepository" /> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/></param>
        /// <param name="fileName">The fileName<see cref="string"/></param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/></param>
        public UserRepository(IDbConnector connector, string fileName, IUserManagementFactory factory)
            : base(connector, fileName, factory)
        {
            // The base class keeps its connector private, so a copy is held here for Generate,
            // which connects to a path other than the configured file.
            this._dbconnector = connector;
        }

        /// <summary>
        /// The Add.
        /// </summary>
        /// <param name="row">The row<see cref="IUser"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public override int Add(IUser row)
        {
            // The two tables are written in separate transactions: this one commits before
            // base.Add opens its own connection and transaction.
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbTransaction transaction = databaseConnection.BeginTransaction())
                {
                    using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                    {
                        // Unlike the BT_users insert, this one has no description or hash flag
                        // columns and no rowid query; the method's result comes from base.Add.
                        selectCommand.CommandText =
                        "INSERT INTO users\n" +
                        "                             (group_id,\n" +
                        "                             name,\n" +
                        "                             password,\n" +
                        "                             last_update,user_id)\n" +
                        "                             VALUES (@GroupId,@UserName,@Password,@LastUpdate,@userId);";

                        selectCommand.Parameters.Add(new SQLiteParameter("@GroupId", row.GroupId));
                        selectCommand.Parameters.Add(new SQLiteParameter("@UserName", row.Name));
                        // The users table receives the hashed form produced by
                        // GetHashValueForProperty.
                        selectCommand.Parameters.Add(new SQLiteParameter("@Password", this.GetHashValueForProperty(row)));
                        // last_update is stored as -1 here;
                        // UserManagementPropertyFactory.GetUserProperties treats -1 as no
                        // timestamp and substitutes the current time.
                        selectCommand.Parameters.Add(new SQLiteParameter("@LastUpdate", -1));
                        selectCommand.Parameters.Add(new SQLiteParameter("@userId", row.UserId));

                        selectCommand.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }

            // base.Add stores the same row in BT_users with the password as given plus
            // IsHashedPassword, and its returned user_id becomes this method's result.
            return base.Add(row);
        }

        /// <summary>
        /// The Create.
        /// </summary>
        public override void Create()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // Same columns as BT_users except description and PasswordHashed.
                    selectCommand.CommandText =
                        "CREATE TABLE IF NOT EXISTS users (\n" +
                        "                         user_id\tINTEGER PRIMARY KEY,\n" +
                        "                         name\tTEXT NOT NULL,\n" +
                        "                         group_id\tINTEGER NOT NULL,\n" +
                        "                         password\tTEXT,\n" +
                        "                         last_update\tINTEGER,\n" +
                        "                         FOREIGN KEY(group_id) REFERENCES user_group\n" +
                        "                        );";

                    selectCommand.ExecuteNonQuery();
                }
            }

            // Then creates BT_users through the base class, so one call makes both user tables.
            base.Create();
        }

        /// <summary>
        /// The DeleteTable.
        /// </summary>
        public override void DeleteTable()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // users is dropped first and the base call then drops BT_users; either DROP
                    // throws if its table is missing, and a throw here skips the base call.
                    selectCommand.CommandText = "DROP TABLE users;";
                    selectCommand.ExecuteNonQuery();
                }
            }

            base.DeleteTable();
        }

        /// <summary>
        /// The Generate.
        /// </summary>
        /// <param name="databasePath">The databasePath<see cref="string"/>.</param>
        public override void Generate(string databasePath)
        {
            // Connects to databasePath, not to the repository's own file.
            using (IDbConnection databaseConnection = this._dbconnector.GetConnection(databasePath))
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // Counts sqlite_master entries of type table named BT_users, so the update
                    // below runs only when that table exists; a count of 0 skips it.
                    selectCommand.CommandText =
                        "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='BT_users';";

                    if (Convert.ToInt64(selectCommand.ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture) > 0)
                    {
                        selectCommand.CommandText =
                            "UPDATE BT_users SET password=''";

                        // Every password in BT_users is set to empty text before the table is
                        // dropped.
                        selectCommand.ExecuteNonQuery();
                    }
                }

                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // IF EXISTS lets this run whether or not the table was found above.
                    selectCommand.CommandText =
                        "DROP TABLE IF EXISTS BT_users;";

                    selectCommand.ExecuteNonQuery();
                }
            }

            base.Generate(databasePath);
        }

        /// <summary>
        /// The GetHashValueForProperty.
        /// </summary>
        /// <param name="user">The user<see cref="IUser"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string GetHashValueForProperty(IUser user)
        {
            string passwordHash;
            // Hashes only when the row is marked unhashed and has a nonempty password; a password
            // already marked hashed, or a null or empty one, is returned unchanged.
            if (!user.IsHashedPassword && !string.IsNullOrEmpty(user.Password))
            {
                // The UTF-8 bytes of the password feed SHA-256, giving a 32-byte digest.
                var byteValue = System.Text.Encoding.UTF8.GetBytes(user.Password);
                using (var hashProvider = new System.Security.Cryptography.SHA256CryptoServiceProvider())
                {
                    // SoapHexBinary renders the digest as hex text, two characters per byte, so 32
                    // bytes become 64 characters, which are lowercased with the invariant culture.
                    passwordHash = new System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary(hashProvider.ComputeHash(byteValue)).ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                return user.Password;
            }

            return passwordHash;
        }
    }
}
