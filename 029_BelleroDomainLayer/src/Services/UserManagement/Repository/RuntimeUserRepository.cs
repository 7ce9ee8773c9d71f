namespace Bellero.DomainLayer.Services.UserManagement.Repository
{
    using System.Collections.Generic;
    using System.Data;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement;

    /// <summary>
    /// Defines the <see cref="RuntimeUserRepository" />
    /// </summary>
    internal class RuntimeUserRepository : BaseUserRepository
    {
        /// <summary>
        /// The _factory
        /// </summary>
        private readonly IUserManagementFactory _factory;

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeUserRepository" /> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/></param>
        /// <param name="fileName">The fileName<see cref="string"/></param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/></param>
        public RuntimeUserRepository(IDbConnector connector, string fileName, IUserManagementFactory factory)
            : base(connector, fileName, factory)
        {
            // The base keeps its factory private, so this class stores its own reference for
            // GetAll.
            this._factory = factory;
        }

        /// <summary>
        /// The GetAll.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{IUser}"/>.</returns>
        public override IEnumerable<IUser> GetAll()
        {
            // This reads the users table, not BT_users. The list is filled completely before the
            // connection is disposed, and an empty table gives an empty list.
            List<IUser> users = new List<IUser>();
            using (IDbConnection databaseConnection = this.Connector)
            {
                databaseConnection.Open();

                using (IDbCommand selectCommand = databaseConnection.CreateCommand())
                {
                    selectCommand.CommandText = "SELECT * FROM users";

                    using (IDataReader reader = selectCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            users.Add(this._factory.CreateUser(reader));
                        }
                    }
                }
            }

            return users;
        }
    }
}
