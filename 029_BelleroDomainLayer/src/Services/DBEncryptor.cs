namespace Bellero.DomainLayer.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Bellero.Logging.Services;
    using Sqlite3CipherIF;

    /// <summary>
    /// DBEncryptor class
    /// </summary>
    internal class DbEncryptor
    {
        #region Fields
        private readonly string _sourceDbPath;       
        private readonly string _targetDbPath;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a DBEncryptor object
        /// </summary>
        /// <param name="sourceDbPath">source database path</param>
        /// <param name="targetDbPath">target database path</param>
        public DbEncryptor(string sourceDbPath, string targetDbPath)
        {
            _sourceDbPath = sourceDbPath;
            _targetDbPath = targetDbPath;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get Sqlite table information and re-create the encrypted Sqlite table
        /// </summary>
        public void CreateEncryptedTable() 
        {
            // Maps each table name to its CREATE statement, gathered from the source schema before
            // the target is opened.
            Dictionary<string, string> tableCreation;
            using (var db = new Database())
            {              
                db.open(_sourceDbPath);
                const string tableCreationSql = "select * from sqlite_master";
                // Only rows whose first column is "table" are kept, so indexes, views and triggers
                // are not copied.
                tableCreation = ExecuteDBCommandCipher(tableCreationSql, db);
                
                using (var dbNew = new Database())
                {
                    dbNew.open(_targetDbPath);
                    // The key must be applied right after open and before any other statement, or
                    // the target file is written unencrypted.
                    dbNew.key("DATABASE_KEY_PLACEHOLDER");
                    const string pragmaSql = "PRAGMA encoding=utf8";
                    ExecuteDBCommandCipher(pragmaSql, dbNew);

                    if (tableCreation != null)
                    {
                        foreach (var sqlCommand in tableCreation)
                        {
                            // The table must exist in the target before its rows are inserted, so
                            // the CREATE runs first for each table.
                            ExecuteDBCommandCipher(sqlCommand.Value, dbNew);
                            var contents = GetTableContents(sqlCommand.Key, db);
                            foreach (var content in contents)
                            {
                                // Each row string is a comma-joined literal list in column order,
                                // so it relies on the target table having the same column order as
                                // the source.
                                var query = "INSERT OR IGNORE INTO " + QuoteIdentifier(sqlCommand.Key) + " VALUES(" + content + ");";
                                ExecuteDBCommandCipher(query, dbNew);
                            }
                        }
                    }

                    dbNew.close();
                }
        
                db.close();
            }
           
        }

        /// <summary>
        /// Quotes a table name for use in a Sql command
        /// </summary>
        /// <param name="name">table name</param>
        /// <returns>quoted table name</returns>
        private static string QuoteIdentifier(string name)
        {
            // Embedded double quotes are doubled, so a name like a"b becomes "a""b"; a null name
            // becomes "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Create value string
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="types">types</param>
        /// <returns>string of value</returns>
        private string CreateValueString(Dictionary<string, string> values, Dictionary<string, string> types)
        {
            StringBuilder valueStr = new StringBuilder();
            if (values != null)
            {
                foreach (var value in values)
                {                    
                    string type;
                    // Columns missing from the type map are skipped entirely, which shortens the
                    // VALUES list for that row.
                    if (types.TryGetValue(value.Key, out type))
                    {
                        // Empty strings are treated the same as SQL null here, so an empty
                        // non-label value is written as null.
                        if (!string.IsNullOrEmpty(value.Value))
                        {
                            // Values of columns with text affinity, and any value that is not
                            // a plain numeric literal, are quoted; other values are emitted raw.
                            if (HasTextAffinity(type) || !IsNumericLiteral(value.Value))
                            {
                                valueStr.Append("'" + value.Value.Replace("'", "''") + "',");
                            }
                            else
                            {
                                valueStr.Append(value.Value + ",");
                            }
                        }
                        else
                        {
							// The "label" column gets an empty string instead of null, so it keeps
							// a non-null value in the copy.
							if (value.Key == "label")
							{
								valueStr.Append("'',");
							}
							else
							{
								valueStr.Append("null,");
							}
                        }
                    }
                }
            }

            // Drops the trailing comma; if no column was appended the length is zero and this
            // throws.
            return valueStr.ToString(0, valueStr.Length - 1);
        }

        private static bool HasTextAffinity(string type)
        {
            var upper = (type ?? string.Empty).ToUpperInvariant();
            return !upper.Contains("INT") && (upper.Contains("CHAR") || upper.Contains("CLOB") || upper.Contains("TEXT"));
        }

        private static bool IsNumericLiteral(string text)
        {
            double number;
            return text.All(c => "0123456789+-.eE".IndexOf(c) >= 0)
                && double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Execute Sql commands
        /// </summary>
        /// <param name="dbCommands">comands that need be execute</param>
        /// <param name="connection">target database</param>
        /// <returns>a dictionary of table creation commands</returns>        
        private Dictionary<string, string> ExecuteDBCommandCipher(string dbCommands, Database connection)
        {
            Dictionary<string, string> sql = new Dictionary<string, string>();
            if (dbCommands.Length > 0)
            {
                string errMsg;
                connection.exec(
                    dbCommands, 
                    (values, names) =>
                        {
                            for (var i = 0; i < values.Length; i++)
                            {
                                // values[0] is the sqlite_master "type" column and values[1] is
                                // its "name" column, so this relies on the default column order of
                                // sqlite_master.
                                if (sql != null && values[0] == "table")
                                {
                                    if (names[i] == "tbl_name" && !string.IsNullOrEmpty(values[i]))
                                    {
                                        // Add throws on a duplicate table name, which
                                        // sqlite_master does not produce for tables.
                                        sql.Add(values[i], string.Empty);                                      
                                    }
                                     
                                    if (names[i] == "sql" && !string.IsNullOrEmpty(values[i]))
                                    {
                                        // Keyed by the row's name column, which for a table equals
                                        // tbl_name, so it overwrites the empty placeholder.
                                        sql[values[1]] = values[i];
                                    }
                                }
                            }

                            return true;
                        },
                    out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    LogService.LogError(errMsg);
                }
            }
            
            // For non-schema commands the callback adds nothing and an empty map is returned; an
            // error message is logged.
            return sql;
        }

        /// <summary>
        /// Get contents of the table
        /// </summary>
        /// <param name="tableName">the name of table</param>
        /// <param name="db">the target database</param>
        /// <returns>a list of contents of table</returns>
        private List<string> GetTableContents(string tableName, Database db)
        {
            const string contentSql = "select * from ";
            const string sqlInfo = "pragma table_info(";
            var tableContentCommand = contentSql + QuoteIdentifier(tableName);
            var tableInfoCommand = sqlInfo + QuoteIdentifier(tableName) + ")";

            var sqlTypes = GetTypesInfo(tableInfoCommand, db);
            var rows = GetTableValues(tableContentCommand, db, sqlTypes);

            return rows;
        }

        /// <summary>
        /// Get table values
        /// </summary>
        /// <param name="dbCommands">commands of getting values</param>
        /// <param name="connection">target database</param>
        /// <param name="types">the dictionary of table infomation</param>
        /// <returns>a list of table values</returns>
        private List<string> GetTableValues(string dbCommands, Database connection, Dictionary<string, string> types)
        {
            var rows = new List<string>();
            if (dbCommands.Length > 0)
            {
                string errMsg;
                connection.exec(
                    dbCommands,
                    (values, names) =>
                    {
                        var tableDic = new Dictionary<string, string>();
                        for (var i = 0; i < values.Length; i++)
                        {
                            // Column names are used as keys, so a result with duplicate column
                            // names would throw here.
                            tableDic.Add(names[i], values[i]);
                        }

                        rows.Add(CreateValueString(tableDic, types));
                        return true;
                    },
                    out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    LogService.LogError(errMsg);
                }
            }
            
            return rows;
        }

        /// <summary>
        /// Get table information 
        /// </summary>
        /// <param name="dbCommands">commands of getting information</param>
        /// <param name="connection">target database</param>
        /// <returns>a dictionary of table column type</returns>
        private Dictionary<string, string> GetTypesInfo(string dbCommands, Database connection)
        {
            var datatypes = new Dictionary<string, string>();
            if (dbCommands.Length > 0)
            {
                string errMsg;
                connection.exec(
                    dbCommands,
                    (values, names) =>
                    {
                        datatypes.Add(values[1], values[2]);
                        return true;
                    },
                    out errMsg);
            }

            return datatypes;
        }

        #endregion       
    }
}
