using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// Defines the <see cref="UserManagementDbConnector" />.
    /// </summary>
    public class UserManagementDbConnector : IUserManagementDbConnector
    {
        /// <summary>
        /// The _connector.
        /// </summary>
        private readonly IDbConnector _connector;

        /// <summary>
        /// The _dbFileName.
        /// </summary>
        private readonly string _dbFileName;

        /// <summary>
        /// The _factory.
        /// </summary>
        private readonly IUserManagementFactory _factory;

        /// <summary>
        /// The _fileName.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementDbConnector"/> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/>.</param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/>.</param>
        public UserManagementDbConnector(IDbConnector connector, IUserManagementFactory factory)
            : this(connector, factory, "Security.db")
        {
            // The chained constructor has already assigned these. "Security.db" is the default
            // database file name.
            this._connector = connector;
            this._factory = factory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementDbConnector"/> class.
        /// </summary>
        /// <param name="connector">The connector<see cref="IDbConnector"/>.</param>
        /// <param name="factory">The factory<see cref="IUserManagementFactory"/>.</param>
        /// <param name="dbFileName">The dbFileName<see cref="string"/>.</param>
        public UserManagementDbConnector(IDbConnector connector, IUserManagementFactory factory, string dbFileName)
        {
            this._connector = connector;
            this._factory = factory;
            this._dbFileName = dbFileName;
        }

        /// <summary>
        /// Gets or sets the FileName.
        /// </summary>
        public string FileName
        {
            get
            {
                // The folder set through the setter is combined with the database file name. For
                // example, "C:\data" gives "C:\data\Security.db". Until a folder is set, _fileName
                // is null and Path.Combine throws ArgumentNullException.
                return Path.Combine(this._fileName, this._dbFileName);
            }

            set
            {
                this._fileName = value;
            }
        }

        /// <summary>
        /// Gets the UserGroupRepository.
        /// </summary>
        public IRepository<IUserGroup> UserGroupRepository
        {
            get
            {
                // Each access builds a new repository bound to the FileName current at that
                // moment. Changing FileName later does not affect repositories already handed out.
                return new Repository.UserGroupRepository(this._connector, this.FileName, this._factory);
            }
        }

        /// <summary>
        /// Gets the UserRepository.
        /// </summary>
        public IUserRepository UserRepository
        {
            get
            {
                return new Repository.UserRepository(this._connector, this.FileName, this._factory);
            }
        }

        /// <summary>
        /// The Create.
        /// </summary>
        /// <param name="path">The path<see cref="string"/>.</param>
        public void Create(string path)
        {
            // The folder must be set before the repositories are built. user_group is created
            // before users, whose foreign key references it.
            this.FileName = path;
            this.UserGroupRepository.Create();
            this.UserRepository.Create();
        }
    }
}
