// Stand-in for Codeplex.Data's DbExecutor (a small micro-ORM over any IDbConnection), only the members
// that the domain layer calls. It runs the given SQL on the given connection: the properties of a parameter
// object become command parameters by name (prefixed by the parameter symbol, '@' unless told otherwise),
// Insert/Update build their statement from the property names. An executor made with new works inside one
// transaction (at the isolation level given, else the connection's default) that TransactionComplete commits;
// Dispose without it rolls the work back. The static members run one statement each, outside a transaction.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Codeplex.Data
{
    public class DbExecutor : IDisposable
    {
        private readonly IDbConnection connection;
        private readonly char parameterSymbol;
        private readonly bool openedHere;
        private IDbTransaction transaction;
        private bool disposed;

        public DbExecutor(IDbConnection connection)
            : this(connection, IsolationLevel.Unspecified, '@')
        {
        }

        public DbExecutor(IDbConnection connection, IsolationLevel isolationLevel)
            : this(connection, isolationLevel, '@')
        {
        }

        public DbExecutor(IDbConnection connection, IsolationLevel isolationLevel, char parameterSymbol)
            : this(connection, (IsolationLevel?)isolationLevel, parameterSymbol)
        {
        }

        private DbExecutor(IDbConnection connection, IsolationLevel? isolationLevel, char parameterSymbol)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            this.connection = connection;
            this.parameterSymbol = parameterSymbol;
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
                openedHere = true;
            }
            if (isolationLevel == IsolationLevel.Unspecified)
            {
                transaction = connection.BeginTransaction();
            }
            else if (isolationLevel.HasValue)
            {
                transaction = connection.BeginTransaction(isolationLevel.Value);
            }
        }

        // ---- instance members -------------------------------------------------------------------

        public int ExecuteNonQuery(string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            using (var command = CreateCommand(connection, transaction, query, parameter, commandType, parameterSymbol))
            {
                return command.ExecuteNonQuery();
            }
        }

        public IEnumerable<IDataRecord> ExecuteReader(string query, object parameter = null, CommandType commandType = CommandType.Text, CommandBehavior commandBehavior = CommandBehavior.Default)
        {
            using (var command = CreateCommand(connection, transaction, query, parameter, commandType, parameterSymbol))
            using (var reader = command.ExecuteReader(commandBehavior))
            {
                while (reader.Read())
                {
                    yield return reader;
                }
            }
        }

        public T ExecuteScalar<T>(string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            using (var command = CreateCommand(connection, transaction, query, parameter, commandType, parameterSymbol))
            {
                return ConvertScalar<T>(command.ExecuteScalar());
            }
        }

        /// <summary>Inserts one row; each readable property of <paramref name="insertItem"/> is a column.</summary>
        public int Insert(string tableName, object insertItem)
        {
            var names = PropertiesOf(insertItem).Select(p => p.Name).ToArray();
            var query = "INSERT INTO " + tableName + " (" + string.Join(", ", names) + ") VALUES ("
                + string.Join(", ", names.Select(n => parameterSymbol + n)) + ")";
            return ExecuteNonQuery(query, insertItem);
        }

        /// <summary>Sets the columns named by <paramref name="updateItem"/> on the rows that match every property of <paramref name="whereCondition"/>.</summary>
        public int Update(string tableName, object updateItem, object whereCondition)
        {
            var values = ToParameters(updateItem).ToList();
            var where = ToParameters(whereCondition).Select(kv => new KeyValuePair<string, object>("where_" + kv.Key, kv.Value)).ToList();
            var query = "UPDATE " + tableName + " SET " + string.Join(", ", values.Select(kv => kv.Key + " = " + parameterSymbol + kv.Key))
                + (where.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", where.Select(kv => kv.Key.Substring("where_".Length) + " = " + parameterSymbol + kv.Key)));
            using (var command = CreateCommand(connection, transaction, query, null, CommandType.Text, parameterSymbol))
            {
                AddParameters(command, values.Concat(where), parameterSymbol);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Commits the transaction that this executor was opened with.</summary>
        public void TransactionComplete()
        {
            if (transaction != null)
            {
                transaction.Commit();
                transaction.Dispose();
                transaction = null;
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (transaction != null)
            {
                transaction.Rollback();
                transaction.Dispose();
                transaction = null;
            }
            if (openedHere)
            {
                connection.Close();
            }
        }

        // ---- static members: one statement on a connection ----------------------------------------

        public static int ExecuteNonQuery(IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            using (var exec = new DbExecutor(connection, null, '@'))
            {
                return exec.ExecuteNonQuery(query, parameter, commandType);
            }
        }

        public static IEnumerable<IDataRecord> ExecuteReader(IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text, CommandBehavior commandBehavior = CommandBehavior.Default)
        {
            using (var exec = new DbExecutor(connection, null, '@'))
            {
                foreach (var record in exec.ExecuteReader(query, parameter, commandType, commandBehavior))
                {
                    yield return record;
                }
            }
        }

        public static T ExecuteScalar<T>(IDbConnection connection, string query, object parameter = null, CommandType commandType = CommandType.Text)
        {
            using (var exec = new DbExecutor(connection, null, '@'))
            {
                return exec.ExecuteScalar<T>(query, parameter, commandType);
            }
        }

        // ---- helpers ------------------------------------------------------------------------------

        private static IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction, string query, object parameter, CommandType commandType, char parameterSymbol)
        {
            var command = connection.CreateCommand();
            command.CommandText = query;
            command.CommandType = commandType;
            command.Transaction = transaction;
            AddParameters(command, ToParameters(parameter), parameterSymbol);
            return command;
        }

        private static void AddParameters(IDbCommand command, IEnumerable<KeyValuePair<string, object>> parameters, char parameterSymbol)
        {
            foreach (var kv in parameters)
            {
                var p = command.CreateParameter();
                p.ParameterName = parameterSymbol + kv.Key;
                p.Value = kv.Value ?? DBNull.Value;
                command.Parameters.Add(p);
            }
        }

        private static IEnumerable<PropertyInfo> PropertiesOf(object item)
        {
            if (item == null) return Enumerable.Empty<PropertyInfo>();
            return item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }

        private static IEnumerable<KeyValuePair<string, object>> ToParameters(object item)
        {
            if (item is IEnumerable<KeyValuePair<string, object>> pairs) return pairs;
            return PropertiesOf(item).Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(item, null)));
        }

        private static T ConvertScalar<T>(object value)
        {
            if (typeof(T) == typeof(object)) return (T)value;
            if (value == null || value is DBNull) return default(T);
            if (value is T typed) return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
