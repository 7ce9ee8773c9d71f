// Stand-in for Sqlite3CipherIF's Database, the native library that opens an SQLite database with an
// encryption key (not to be had here). It opens the file through plain SQLite (System.Data.SQLite), so
// nothing is encrypted: key() has no cipher to apply and fails with SQLITE_ERROR, leaving the database
// as it is; a database that was written encrypted is no SQLite file to it, so its first statement fails
// with SQLite's own "file is not a database". exec runs each statement and hands every result row to
// the callback as the column values (as text, null for NULL) and names, as sqlite3_exec does.
using System;
using System.Data.SQLite;

namespace Sqlite3CipherIF
{
    /// <summary>Called once per result row of exec; returning false stops the statement (SQLITE_ABORT).</summary>
    public delegate bool ExecCallback(string[] values, string[] names);

    public class Database : IDisposable
    {
        public const int SQLITE_OK = 0;
        public const int SQLITE_ERROR = 1;
        public const int SQLITE_ABORT = 4;
        public const int SQLITE_MISUSE = 21;

        private SQLiteConnection connection;

        public int open(string path)
        {
            this.close();
            try
            {
                this.connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString);
                this.connection.Open();
                return SQLITE_OK;
            }
            catch (SQLiteException ex)
            {
                this.connection = null;
                return ex.ErrorCode;
            }
        }

        /// <summary>Plain SQLite has no cipher: the key is not applied.</summary>
        public int key(string key)
        {
            return this.connection == null ? SQLITE_MISUSE : SQLITE_ERROR;
        }

        public int exec(string sql, ExecCallback callback, out string errMsg)
        {
            errMsg = null;
            if (this.connection == null)
            {
                errMsg = "database is not open";
                return SQLITE_MISUSE;
            }

            try
            {
                using (var command = this.connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        do
                        {
                            var names = new string[reader.FieldCount];
                            for (var i = 0; i < names.Length; i++)
                            {
                                names[i] = reader.GetName(i);
                            }

                            while (reader.Read())
                            {
                                var values = new string[names.Length];
                                for (var i = 0; i < values.Length; i++)
                                {
                                    values[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                                }

                                if (callback != null && !callback(values, names))
                                {
                                    errMsg = "callback requested query abort";
                                    return SQLITE_ABORT;
                                }
                            }
                        }
                        while (reader.NextResult());
                    }
                }

                return SQLITE_OK;
            }
            catch (SQLiteException ex)
            {
                errMsg = ex.Message;
                return ex.ErrorCode;
            }
        }

        public int close()
        {
            if (this.connection != null)
            {
                this.connection.Dispose();
                this.connection = null;
            }

            return SQLITE_OK;
        }

        public void Dispose()
        {
            this.close();
        }
    }
}
