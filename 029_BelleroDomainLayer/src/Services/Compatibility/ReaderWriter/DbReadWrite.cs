/*
 * Runs SQL against one SQLite database file through DbExecutor, getting a connection from the
 * connector each time a method needs one.
 */
using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface;
using Bellero.Logging.Services;
using Codeplex.Data;

namespace Bellero.DomainLayer.Services.Compatibility.ReaderWriter
{
    internal class DbReadWrite
    {
        #region Fields

        private readonly IDbConnector _dbConnector = new SQLiteConnector();

        private readonly string _dbFilePath;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Evaluated on each access, so every query call asks the connector for a connection to the
        /// same file.
        /// </summary>
        protected IDbConnection dbConnection => _dbConnector.GetConnection(_dbFilePath);

        #endregion Properties

        #region Constructors
        public DbReadWrite(string dbFilePath)
        {
            _dbFilePath = dbFilePath;
        }
        #endregion Constructors

        #region Methods

        public int ExecuteNonQuery(string query)
        {
            var result = -1;
            using (var exec = new DbExecutor(dbConnection))
            {
                result = exec.ExecuteNonQuery(query);
                // Reached only if the query returns without throwing; an exception leaves the
                // using block before this and propagates to the caller.
                exec.TransactionComplete();
            }
            return result;
        }

        public IEnumerable<IDataRecord> ExecuteReader(string query)
        {            
            return DbExecutor.ExecuteReader(dbConnection, query);
        }

        public long ExecuteScalar(string query)
        {
            return DbExecutor.ExecuteScalar<long>(dbConnection, query);
        }

        public IDbConnection GetConnection()
        {
            return dbConnection;
        }
        #endregion Methods
    }
}
