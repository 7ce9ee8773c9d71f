/*
 * Strips spaces and '/' from driver, equipment and device names held in the variable and driver
 * SQLite databases. MigrateDriverAndEquipmentName runs first, on the variable database. It cleans
 * each folder table's rows and renames the table and its variableFolderList entry when the cleaned
 * name differs. It then adds and fills FolderName in BT_SPECIFIC_VARIABLETYPES. MigrateDeviceName
 * then rewrites the Name setting in each equipment table of the driver database through
 * NameValidationHelper.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
    using Bellero.Infrastructure.Interfaces.Compatibility;
    using Bellero.Logging.Services;
    using Codeplex.Data;

    internal class Compatibility_HMI_45496 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// Used by the SQL LIKE pattern, the StartsWith check and the rebuilt table name.
        /// </summary>
        private string variableTablePrefix = "variable_";

        public Compatibility_HMI_45496(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            this.MigrateDriverAndEquipmentName();
            this.MigrateDeviceName();
        }

        private void MigrateDriverAndEquipmentName()
        {
            string query = string.Empty;
            using (IDbConnection connection = this.VariableDbMigrator.GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    query = @"select TableName as name from variableFolderList where TableName in (select name from sqlite_master where type='table' and name like '" + this.variableTablePrefix + @"%')";
                    // ExecuteScalar yields the first name found, or null; null means no folder
                    // table is registered, and returning leaves the using block, which disposes
                    // the connection.
                    var variableFolders = this.VariableDbMigrator.GetConnection().ExecuteScalar<string>(query);
                    if (variableFolders == null)
                    {
                        return;
                    }

                    var variableFolderEntries = this.VariableDbMigrator.GetConnection().ExecuteReader(query).Select(dr => new { name = (string)dr["name"] }).ToArray();

                    foreach (var variableFolderName in variableFolderEntries)
                    {
                        if (variableFolderName.name.StartsWith(this.variableTablePrefix, StringComparison.OrdinalIgnoreCase))
                        {
                            // source loses every space and '/'. For tables other than
                            // variable_root, Name and Parent are cleaned only up to their first
                            // '.', so 'My Drv/1.Temp A' becomes 'MyDrv1.Temp A'. With no '.',
                            // instr gives 0, the first substr is empty and the second returns the
                            // whole value, which leaves it unchanged.
                            query = "UPDATE '" + variableFolderName.name + "' SET source= replace(replace(source, ' ',''), '/','')" + (!string.Equals(variableFolderName.name, "variable_root", StringComparison.OrdinalIgnoreCase) ? ",Name= replace(replace(substr(Name, 1, instr(Name, '.')), ' ',''), '/','') ||substr(Name,  instr(Name, '.') + 1) ,  Parent= replace(replace(substr(Parent, 1, instr(Parent, '.')), ' ',''), '/','') ||substr(Parent,  instr(Parent, '.') + 1) " : string.Empty);
                            this.VariableDbMigrator.ExecuteNonQuery(query);
                            try
                            {
                                // The new name drops the prefix, removes underscores and passes
                                // the rest through EquipmentRenameForInvalidCharacters before the
                                // prefix is added back; for example 'variable_Drv_1' sends 'Drv1'
                                // to the helper.
                                string modifiedTableName = this.variableTablePrefix + NameValidationHelper.EquipmentRenameForInvalidCharacters(variableFolderName.name.Substring(this.variableTablePrefix.Length).Replace("_", string.Empty));
                                if (variableFolderName.name != modifiedTableName)
                                {
                                    query = string.Format(CultureInfo.InvariantCulture, "ALTER TABLE '{0}' RENAME TO '{1}'", variableFolderName.name, modifiedTableName);
                                    this.VariableDbMigrator.GetConnection().ExecuteNonQuery(query);
                                    // Keeps the folder list row pointing at the renamed table and
                                    // strips spaces and '/' from its Name.
                                    query = string.Format(CultureInfo.InvariantCulture, "Update 'variableFolderList' SET Name= replace(replace(Name, ' ',''), '/',''), TableName='{0}' WHERE TableName='{1}'", modifiedTableName, variableFolderName.name);
                                    this.VariableDbMigrator.GetConnection().ExecuteNonQuery(query);
                                }
                            }
                            catch (System.Data.SQLite.SQLiteException e)
                            {
                                // A failed rename is logged, and the loop continues with the next
                                // folder table.
                                LogService.LogError(e);
                            }
                        }
                    }
                }

                try
                {
                    // SQLite rejects this when FolderName already exists, as on a repeated run;
                    // the error is logged so the updates below still run.
                    this.VariableDbMigrator.GetConnection().ExecuteNonQuery("ALTER table BT_SPECIFIC_VARIABLETYPES add FolderName string");
                }
                catch (System.Data.SQLite.SQLiteException e)
                {
                    LogService.LogError(e);
                }

                // Fills FolderName only where it is still NULL and Name contains a '.', taking it
                // from the text in front of that dot.
                query = @"Update BT_SPECIFIC_VARIABLETYPES SET FolderName = substr(Name, 0, instr(Name, '.')) where FolderName is NULL and Name Like '%.%'";
                this.VariableDbMigrator.ExecuteNonQuery(query);

                // Runs on every row after FolderName is derived, so the derived value is cleaned
                // as well.
                query = @"Update 'BT_SPECIFIC_VARIABLETYPES' SET Name= replace(replace(Name, ' ',''), '/',''), FolderName= replace(replace(FolderName, ' ',''), '/','')";
                this.VariableDbMigrator.ExecuteNonQuery(query);
            }
        }

        private void MigrateDeviceName()
        {
            string query;
            /* Device Name Migration for TagType */
            IList<string> equipmentTables = new List<string>();
            var equipmentEntries = this.DriverDbMigrator.GetConnection().ExecuteReader(@"SELECT name FROM sqlite_master WHERE type='table' and name like '%_Equipment_%'").Select(dr => dr["name"].ToString()).ToArray();
            foreach (var equipment in equipmentEntries)
            {
                string equipmentTable = equipment;
                equipmentTables.Add(equipmentTable);
            }

            foreach (string tableName in equipmentTables)
            {
                string deviceName = string.Empty;
                var deviceNameList = this.DriverDbMigrator.GetConnection().ExecuteReader(@"SELECT * from " + tableName + " where name='Name'").Select(dr => dr["Value"].ToString()).ToArray();
                // When several rows have name='Name', the last Value read is the one kept.
                foreach (var entry in deviceNameList)
                {
                    deviceName = entry;
                }

                if (!string.IsNullOrWhiteSpace(deviceName))
                {
                    deviceName = NameValidationHelper.EquipmentRenameForInvalidCharacters(deviceName);
                    // Quotes in the renamed value are doubled, so A'B is written as the literal
                    // 'A''B'; blank names are never written back.
                    query = @"Update '" + tableName + @"' set value =  '" + deviceName.Replace("'", "''") + @"'  WHERE name = 'Name' ";
                    this.DriverDbMigrator.GetConnection().ExecuteNonQuery(query);
                }
            }
        }
    }
}
