/*
 * Builds an unopened SQLite connection from a file path, and returns null instead of throwing when
 * the path is null or empty or the connection cannot be created.
 */
using System.Data;
using System.Data.SQLite;
using Bellero.DomainLayer.Interface;

namespace Bellero.DatabaseAdapter.DBConnectors
{
    public class SQLiteConnector : IDbConnector
    {
        public IDbConnection GetConnection(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            try
            {
                return new SQLiteConnection("Data Source=" + path);
            }
            catch
            {
                return null;
            }
        }
    }
}
