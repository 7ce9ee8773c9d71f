#region Using Directives

using System.Collections.Generic;
using System.Data;

#endregion

namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Represents the Interface of the CompatibilityDbMigrator
    /// </summary>
    public interface ICompatibilityDbMigrator
    {
        #region Methods

        /// <summary>
        /// Executes the Nonquery
        /// </summary>
        /// <param name="query">Specifies the query.</param>
        /// <returns>Count of affected rows.</returns>
        int ExecuteNonQuery(string query);

        /// <summary>
        /// Gets the Executes the Reader
        /// </summary>
        /// <param name="query">Specifies the query.</param>
        /// <returns>The result of the query.</returns>
        IEnumerable<IDataRecord> ExecuteReader(string query);

        /// <summary>
        /// Gets the Executes the Scalar
        /// </summary>
        /// <param name="query">Specifies the query.</param>
        /// <returns>The result of the query.</returns>
        long ExecuteScalar(string query);

        /// <summary>
        /// Gets the Connection
        /// </summary>
        /// <returns>The database connection.</returns>
        IDbConnection GetConnection();

        #endregion Methods
    }
}
