/*
 * Keeps user groups in the user_group table of a SQLite file reached through an IDbConnector and a
 * file name. Create makes the table, Add inserts a group under the id the caller chose, GetAll
 * streams every group and FindRowByName returns the first group with a given name, each building
 * IUserGroup objects through the injected factory. Every call opens its own connection from
 * Connector and disposes it, so only the three constructor values are shared between calls.
 */
namespace Bellero.DomainLayer.Services.UserManagement.Repository
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.SharedInterfaces.Interfaces;
    
    /// <summary>
    /// Defines the <see cref="UserGroupRepository" />
    /// </summary>
    public class UserGroupRepository : IRepository<IUserGroup>
    {
        /// <summary>
        /// The _dbconnector.
        /// </summary>
        private readonly IDbConnector _dbconnector;

        /// <summary>
        /// The _factory.
        /// </summary>
        private readonly IUserManagementFactory _factory;

        /// <summary>
        /// The _fileName.
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupRepository" /> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/>.</param>
        /// <param name="fileName">The fileName<see cref="string"/>.</param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/>.</param>
        public UserGroupRepository(IDbConnector connector, string fileName, IUserManagementFactory factory)
        {
            // The values are only stored; a connection is opened per operation.
            this._dbconnector = connector;
            this._fileName = fileName;
            this._factory = factory;
        }

        /// <summary>
        /// Gets the Connector.
        /// </summary>
        private IDbConnection Connector
        {
            get
            {
                // A new connection on every read; the calling method disposes it.
                return this._dbconnector.GetConnection(this._fileName);
            }
        }

        /// <summary>
        /// The Create.
        /// </summary>
        public void Create()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // group_id is INTEGER PRIMARY KEY, so it is the rowid; security_level has no
                    // NOT NULL constraint.
                    selectCommand.CommandText =
                        "CREATE TABLE IF NOT EXISTS user_group (\n" +
                        "                                             group_id INTEGER PRIMARY KEY,\n" +
                        "                                             name\tTEXT NOT NULL,\n" +
                        "                                             security_level\tINTEGER\n" +
                        "                                             )";
                    selectCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The GetAll.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{IUserGroup}"/>.</returns>
        public IEnumerable<IUserGroup> GetAll()
        {
            // Because this method uses yield return, nothing here runs until the caller starts
            // enumerating; the connection stays open for the whole enumeration, is closed when it
            // ends or the enumerator is disposed, and each new enumeration opens a new connection.
            using (IDbConnection connection = this.Connector)
            {
                connection.Open();

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM user_group";

                    // No CommandBehavior is passed here; the outer using closes the connection.
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return this._factory.CreateUserGroup(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Add.
        /// </summary>
        /// <param name="row">The row<see cref="IUserGroup"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int Add(IUserGroup row)
        {
            // Overwritten on every normal return; if a step throws, the exception propagates
            // instead of returning -1.
            int newGroupdId = -1;
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();

                // The insert and last_insert_rowid share one transaction and connection, so the id
                // read is this row's; disposal without Commit rolls the insert back.
                using (IDbTransaction transaction = databaseConnection.BeginTransaction())
                {
                    using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                    {
                        // The group id comes from the caller and, as the rowid alias, is what
                        // last_insert_rowid returns: GroupId 4 gives 4. A group id already in the
                        // table fails the primary key and throws.
                        selectCommand.CommandText =
                        "INSERT INTO user_group\n" +
                        "                             (name,\n" +
                        "                               security_level,group_id)\n" +
                        "                            VALUES (@GroupName,@SecurityLevel,@groupId); select last_insert_rowid()";

                        selectCommand.Parameters.Add(new SQLiteParameter("@GroupName", row.Name));
                        selectCommand.Parameters.Add(new SQLiteParameter("@SecurityLevel", row.SecurityLevel));
                        selectCommand.Parameters.Add(new SQLiteParameter("@groupId", row.GroupId));

                        // The 64-bit rowid is parsed from its text as an int with the invariant
                        // culture; a value above int.MaxValue throws OverflowException.
                        newGroupdId = int.Parse(selectCommand.ExecuteScalar().ToString(), CultureInfo.InvariantCulture);
                    }

                    transaction.Commit();
                }
            }

            return newGroupdId;
        }

        /// <summary>
        /// The DeleteTable.
        /// </summary>
        public void DeleteTable()
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();
                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // Without IF EXISTS this throws when user_group does not exist.
                    selectCommand.CommandText = "DROP TABLE user_group;";
                    selectCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The FindRowByName.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <returns>The <see cref="IUserGroup"/>.</returns>
        public IUserGroup FindRowByName(string name)
        {
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();

                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    // name is not unique in the schema, so several rows may match; only the first
                    // row read is used.
                    selectCommand.CommandText = "SELECT * FROM user_group where name = @name";

                    selectCommand.Parameters.Add(new SQLiteParameter("@name", name));
                    // CloseConnection closes the connection when the reader is disposed, which
                    // also happens on the early return from inside the loop.
                    using (IDataReader reader = selectCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // The loop acts as an if: returning on the first row leaves every
                            // using block, disposing reader, command and connection.
                            return this._factory.CreateUserGroup(reader);
                        }
                    }
                }
            }

            // Reached only when no row has this name.
            return null;
        }
    }
}
