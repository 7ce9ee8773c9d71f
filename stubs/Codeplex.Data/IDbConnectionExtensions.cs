// Stand-in for Codeplex.Data's extension methods on IDbConnection: each runs one statement on the
// connection, as the static members of DbExecutor do.
using System.Collections.Generic;
using System.Data;

namespace Codeplex.Data
{
    public static class IDbConnectionExtensions
    {
        public static int ExecuteNonQuery(this IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            return DbExecutor.ExecuteNonQuery(connection, query, parameter, commandType);
        }

        public static IEnumerable<IDataRecord> ExecuteReader(this IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text, CommandBehavior commandBehavior = CommandBehavior.Default)
        {
            return DbExecutor.ExecuteReader(connection, query, parameter, commandType, commandBehavior);
        }

        public static T ExecuteScalar<T>(this IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            return DbExecutor.ExecuteScalar<T>(connection, query, parameter, commandType);
        }
    }
}
