/*
 * Stores users in the BT_users table of a SQLite file reached through an IDbConnector and the file
 * name given at construction. Every operation takes a fresh connection from Connector, opens it
 * and disposes it before returning, so no connection or transaction is held between calls. Create
 * must run before Add or GetUsersByGroupId can find the table. UserRepository overrides Add,
 * Create, DeleteTable and Generate so that each also works on a second users table, then calls
 * back into these methods. Rows read back are turned into IUser objects by the injected factory.
 */
namespace Bellero.DomainLayer.Services.UserManagement.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="BaseUserRepository" />
    /// </summary>
    internal class BaseUserRepository : IUserRepository
    {
        /// <summary>
        /// The _dbconnector
        /// </summary>
        private readonly IDbConnector _dbconnector;

        /// <summary>
        /// The _factory
        /// </summary>
        private readonly IUserManagementFactory _factory;

        /// <summary>
        /// The _fileName
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseUserRepository" /> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/></param>
        /// <param name="fileName">The fileName<see cref="string"/></param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/></param>
        public BaseUserRepository(IDbConnector connector, string fileName, IUserManagementFactory factory)
        {
            // The three values are only stored; no connection is made until a method reads
            // Connector.
            this._dbconnector = connector;
            this._fileName = fileName;
            this._factory = factory;
        }

        /// <summary>
        /// Gets the Connector.
        /// </summary>
        protected IDbConnection Connector
        {
            get
            {
                // Each read asks the connector for a new connection to _fileName; the caller owns
                // it and wraps it in using so it is disposed after one operation.
                return this._dbconnector.GetConnection(this._fileName);
            }
        }

        /// <summary>
        /// The Add.
        /// </summary>
        /// <param name="row">The row<see cref="IUser"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public virtual int Add(IUser row)
        {
            // The -1 is overwritten on every normal return; if any step below throws, the
            // exception propagates instead of returning it.
            int newUserid = -1;
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();

                // The insert and the last_insert_rowid query run in one transaction on the same
                // connection, so the id read belongs to this insert; if anything throws before
                // Commit, disposing the transaction rolls the insert back.
                using (IDbTransaction transaction = databaseConnection.BeginTransaction())
                {
                    using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                    {
                        // user_id is supplied by the caller, and as the INTEGER PRIMARY KEY it is
                        // the rowid, so last_insert_rowid returns that same value: a row with
                        // UserId 7 yields 7. A user_id already present fails the primary key and
                        // throws.
                        selectCommand.CommandText =
                            "INSERT INTO BT_users\n" +
                            "                             (group_id,\n" +
                            "                             name,\n" +
                            "                             password,\n" +
                            "                             last_update,description, PasswordHashed,user_id)\n" +
                            "                             VALUES (@GroupId,@UserName,@Password,@LastUpdate,@Description,@hashedPassword,@userId);select last_insert_rowid()";

                        selectCommand.Parameters.Add(new SQLiteParameter("@GroupId", row.GroupId));
                        selectCommand.Parameters.Add(new SQLiteParameter("@UserName", row.Name));
                        selectCommand.Parameters.Add(new SQLiteParameter("@Password", row.Password));
                        // LastUpdate is stored as UTC Unix seconds through UnixTime, matching the
                        // INTEGER last_update column that
                        // UserManagementPropertyFactory.GetUserProperties converts back.
                        selectCommand.Parameters.Add(new SQLiteParameter("@LastUpdate", UnixTime.ToUtcUnixTime(row.LastUpdate)));
                        selectCommand.Parameters.Add(new SQLiteParameter("@Description", row.Description));
                        // The boolean flag is stored as 0 or 1 in the PasswordHashed column.
                        selectCommand.Parameters.Add(new SQLiteParameter("@hashedPassword", Convert.ToInt32(row.IsHashedPassword)));
                        selectCommand.Parameters.Add(new SQLiteParameter("@userId", Convert.ToInt32(row.UserId)));

                        // ExecuteScalar yields the rowid as a 64-bit value; it is turned into text
                        // and parsed as int with the invariant culture, so an id above
                        // int.MaxValue throws OverflowException.
                        newUserid = int.Parse(selectCommand.ExecuteScalar().ToString(), CultureInfo.InvariantCulture);
                    }

                    transaction.Commit();
                }
            }

            return newUserid;
        }

        /// <summary>
        /// The Create.
        /// </summary>
        public virtual void Create()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // IF NOT EXISTS makes repeated calls harmless; the foreign key names
                    // user_group, the table UserGroupRepository.Create makes.
                    selectCommand.CommandText =
                        "CREATE TABLE IF NOT EXISTS BT_users (\n" +
                        "                         user_id\tINTEGER PRIMARY KEY,\n" +
                        "                         name\tTEXT NOT NULL,\n" +
                        "                         group_id\tINTEGER NOT NULL,\n" +
                        "                         description TEXT,\n" +
                        "                         password\tTEXT,\n" +
                        "                         last_update\tINTEGER,\n" +
                        "                         PasswordHashed INTEGER,\n" +
                        "                         FOREIGN KEY(group_id) REFERENCES user_group\n" +
                        "                        );";

                    selectCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The CreateDbInformation.
        /// </summary>
        public void CreateDbInformation()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // db_information holds text key/value pairs, with KEY as the primary key.
                    selectCommand.CommandText = "CREATE TABLE IF NOT EXISTS db_information (KEY TEXT PRIMARY KEY, value TEXT);";

                    selectCommand.ExecuteNonQuery();
                }

                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // Deleting every row first means each call leaves exactly one Version entry
                    // instead of failing on the primary key with a second insert.
                    selectCommand.CommandText =
                        "Delete  from db_information;INSERT INTO db_information values('Version', @version);";

                    selectCommand.Parameters.Add(new SQLiteParameter("@version", "1.0.2"));
                    selectCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The DeleteTable.
        /// </summary>
        public virtual void DeleteTable()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // Without IF EXISTS this throws when BT_users is missing.
                    selectCommand.CommandText = "DROP TABLE BT_users;";
                    selectCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The Generate.
        /// </summary>
        /// <param name="databasePath">The databasePath<see cref="string"/>.</param>
        public virtual void Generate(string databasePath)
        {
        }

        /// <summary>
        /// The GetAll.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{IUser}"/>.</returns>
        public virtual IEnumerable<IUser> GetAll()
        {
            return null;
        }

        /// <summary>
        /// The GetUsersByGroupId.
        /// </summary>
        /// <param name="groupId">The groupId<see cref="int"/>.</param>
        /// <returns>The <see cref="IEnumerable{IUser}"/>.</returns>
        public IEnumerable<IUser> GetUsersByGroupId(int groupId)
        {
            // Results are collected eagerly into a list, so the connection is closed before the
            // caller enumerates them; a group with no users yields an empty list.
            List<IUser> users = new List<IUser>();
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    selectCommand.CommandText = "SELECT * FROM BT_users where group_id = @groupId";
                    selectCommand.Parameters.Add(new SQLiteParameter("@groupId", groupId));

                    // CloseConnection closes the connection when the reader is disposed; the outer
                    // using then disposes it as well.
                    using (IDataReader reader = selectCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // The factory reads the current row's columns by name to build each
                            // IUser.
                            users.Add(this._factory.CreateUser(reader));
                        }
                    }
                }
            }

            return users;
        }

        /// <summary>
        /// The RunVacuum.
        /// </summary>
        public void RunVacuum()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();

                // The vacuum is run by the helper on this already opened connection to the same
                // file.
                DomainLayerUtilities.RunVacuum(databaseConnection);
            }
        }
    }
}
