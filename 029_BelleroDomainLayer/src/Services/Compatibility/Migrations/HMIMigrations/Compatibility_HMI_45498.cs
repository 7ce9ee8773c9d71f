/*
 * Migrates the variable database in two steps. UpdateFolderIds gives each non-root variable folder
 * table a folder id not used by folder_root. It fills BT_SPECIFIC_TABLE_VARIABLES with those
 * tables' variable ids when the counts differ, and stamps each row with its table's id.
 * MigrateVariableTypeBindingInfo ensures BT_SPECIFIC_VARIABLETYPES has a FolderName column, maps
 * each type Name to its folder-qualified name, and rewrites matching type references in
 * variable_root, every folder table, datatype_structure and datatype_array. Both steps return
 * early when BT_SPECIFIC_VARIABLETYPES is absent, and all SQL runs through the base
 * VariableDbMigrator.
 */
using System;
using System.Collections.Generic;
using Codeplex.Data;
using System.Data;
using System.Data.SQLite;
using Bellero.DomainLayer.Helpers;
using Bellero.Logging.Services;
using System.Linq;
using System.Globalization;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations
{
    /// <summary>
    /// Represents Compatibility_HMI_45498
    /// </summary>
  class Compatibility_HMI_45498: BaseCompatibilityMigrator, ICompatibilityMigrator
  {
        /// <summary>
        /// VariableDbMigrator
        /// </summary>
    protected readonly ICompatibilityVariableDbMigrator variableDbMigrator;

        /// <summary>
        /// Initializes an instance of the <see cref="Compatibility_HMI_45498"/>.
        /// </summary>
        /// <param name="currentProjectCachePath">currentProjectCachePath</param>
    public Compatibility_HMI_45498(string currentProjectCachePath) : base(currentProjectCachePath)
    {
    }

        /// <summary>
        /// Migrate
        /// </summary>
    public void Migrate()
    {
      // update datatype because of folderId
      UpdateFolderIds();
      MigrateVariableTypeBindingInfo();
    }


    /// <summary>
    /// Get Name
    /// </summary>
    /// <param name="item">item</param>
    /// <returns>returns name</returns>
    private static string GetName(IDataRecord item)
    {
        // A null FolderName reads as DBNull, whose ToString is empty, so FolderName Motors with
        // Name Speed gives Motors.Speed, and an empty folder gives just Speed.
        string configItemName = item["Name"].ToString();
        if (!string.IsNullOrEmpty(item["FolderName"].ToString()))
        {
            configItemName = item["FolderName"].ToString() + "." + item["Name"].ToString();
        }
        return configItemName;
    }



        /// <summary>
        /// Change Type name
        /// </summary>
    private void ChangeTypeName()
    {
        // SQLite substr is 1-based, so starting at 2 and taking length-1 characters drops exactly
        // the first character: .Speed becomes Speed, and names without a leading dot are left
        // unchanged.
        string changeTypeQuery = @"update variable_root set 
                                    TypeName 
                                    = CASE WHEN TypeName LIKE '.%' THEN substr(TypeName, 2, length(TypeName)-1)
                                    ELSE TypeName END";
        this.VariableDbMigrator.GetConnection().ExecuteNonQuery(changeTypeQuery);
    }


        /// <summary>
        /// Migrate variable type binding info
        /// </summary>
    private void MigrateVariableTypeBindingInfo()
    {
      var configItemDictionary = new Dictionary<string,string>();
      var varTableList = new List<string>();
      // The query returns the table name, or null when no such table exists; null ends this step.
      var len = this.VariableDbMigrator.GetConnection().ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='BT_SPECIFIC_VARIABLETYPES'", null, CommandType.Text);
      if(len == null) { 
      return;     
      }
      bool betelgeuseVarHasFolderColumn = false;
      try
      {
        foreach (var info in this.VariableDbMigrator.GetConnection().ExecuteReader("PRAGMA table_info(BT_SPECIFIC_VARIABLETYPES);", null, CommandType.Text, CommandBehavior.Default))
        {
          betelgeuseVarHasFolderColumn = info["Name"].ToString() == "FolderName";
          if(betelgeuseVarHasFolderColumn)
          {
            break;
          }
        }
      }
      catch(Exception e)
      {
        LogService.LogError(e);
      }
      
      if (!betelgeuseVarHasFolderColumn)
      {
        //alter command
        try
        {
          // A failure here, such as the column already existing after a failed schema read, is
          // logged and the migration continues.
          this.VariableDbMigrator.GetConnection().ExecuteNonQuery("ALTER table BT_SPECIFIC_VARIABLETYPES add FolderName string");
        }
        catch (SQLiteException error)
        {
          LogService.LogError(error);
        }
        
      }

      //Update the value with name
      foreach (var item in this.VariableDbMigrator.GetConnection().ExecuteReader("select FolderName, Name from BT_SPECIFIC_VARIABLETYPES",null,CommandType.Text,CommandBehavior.Default))
      {
        // Only the first row for each Name is kept, so a later row with the same Name in another
        // folder is ignored and each old name maps to exactly one qualified name.
        if (!configItemDictionary.ContainsKey(item["Name"].ToString()))
        {
            var name = GetName(item);
          configItemDictionary.Add(item["Name"].ToString(), name);
        }
      }
      //  replace datatype name
      ChangeTypeName();
      foreach (var _it in configItemDictionary)
      {
          // The ElementTypeName update also runs for an empty key, so rows with an empty
          // ElementTypeName take that entry's value; the name update below is skipped for empty
          // keys.
          var DatatypeStructureReplacementQuery = "Update datatype_structure " + " set ElementTypeName " + " =  '" + EscapeSql(_it.Value) + "'   WHERE ElementTypeName = '" + EscapeSql(_it.Key) + "' ";
          this.VariableDbMigrator.GetConnection().ExecuteNonQuery(DatatypeStructureReplacementQuery);  
          if (!string.IsNullOrEmpty(_it.Key))
          {
              var DatatypeStructureReplacementQueryForName = "Update datatype_structure " + " set name " + " =  '" + EscapeSql(_it.Value) + "'   WHERE name = '" + EscapeSql(_it.Key) + "' ";

              this.VariableDbMigrator.GetConnection().ExecuteNonQuery(DatatypeStructureReplacementQueryForName);
          }
  
      }
      //  replace typeName for variables in variableRoot, applied for datatype_array, datatype_structure and variable_root

      foreach (var variableFolderData in VariableDbMigrator.GetConnection()
        .ExecuteReader("select * from VariableFolderList", null, CommandType.Text, CommandBehavior.Default))
      {
        // Only folders that have both a table name and a name are collected for the type-name
        // rewrite.
        if (!string.IsNullOrEmpty(variableFolderData["TableName"].ToString()) &&
            !string.IsNullOrEmpty(variableFolderData["Name"].ToString()))
        {
          varTableList.Add(variableFolderData["TableName"].ToString());
        }
      }

      foreach (var _it in configItemDictionary)
      {
        foreach (string tableName in varTableList)
        {
          // The table name is written in single quotes, which SQLite accepts as an identifier in
          // this position.
          var varTypeQuery = "Update " + " \'" + EscapeSql(tableName) + "\'" + " set TypeName " + " =  '" + EscapeSql(_it.Value) + "'   WHERE TypeName = '" + EscapeSql(_it.Key) + "' ";
          this.VariableDbMigrator.GetConnection().ExecuteNonQuery(varTypeQuery);
        }
        // After the folder tables are updated for a key, variable_root gets the same replacement.
        var RootTableVariableTypeQuery = "Update " + "variable_root" + " set TypeName " + " =  '" + EscapeSql(_it.Value) + "'   WHERE TypeName = '" + EscapeSql(_it.Key) + "' ";
        this.VariableDbMigrator.GetConnection().ExecuteNonQuery(RootTableVariableTypeQuery);


      }

      foreach (var _it in configItemDictionary)
      {
        // For datatype_array, empty keys are skipped for both the ElementTypeName update and the
        // name update.
        if (!string.IsNullOrEmpty(_it.Key))
        {
          var DatatypeArrayReplacementQuery = "Update datatype_array " + " set ElementTypeName " + " =  '" + EscapeSql(_it.Value) + "'   WHERE ElementTypeName = '" + EscapeSql(_it.Key) + "' ";
          this.VariableDbMigrator.GetConnection().ExecuteNonQuery(DatatypeArrayReplacementQuery);
          var DatatypeArrayReplacementQueryForName = "Update datatype_array " + " set name " + " =  '" + EscapeSql(_it.Value) + "'   WHERE name = '" + EscapeSql(_it.Key) + "' ";
          this.VariableDbMigrator.GetConnection().ExecuteNonQuery(DatatypeArrayReplacementQueryForName);
        }
      }

    }

        /// <summary>
        /// Add Folder Id Colum If Not Exists
        /// </summary>
    private void AddFolderIdColumIfNotExists()
        {
            var isFolderIdPresent = false;
            foreach (var table in VariableDbMigrator.GetConnection()
                .ExecuteReader("PRAGMA table_info(BT_SPECIFIC_TABLE_VARIABLES);", null, CommandType.Text))
            {
                if (table["Name"].ToString() == "FolderId")
                {
                  isFolderIdPresent = true;
                  break;
                }
            }

            if (!isFolderIdPresent)
            {
                VariableDbMigrator.GetConnection()
                  .ExecuteNonQuery(
                    "ALTER TABLE BT_SPECIFIC_TABLE_VARIABLES ADD COLUMN FolderId INTEGER;", null,
                    CommandType.Text);
            }
        }

        /// <summary>
        /// Get Available Folder Id
        /// </summary>
        /// <param name="folderId">folderId</param>
        /// <param name="idLsitOfFolderRoot">idLsitOfFolderRoot</param>
        /// <param name="id_Tablemapper">id_Tablemapper</param>
        /// <returns>retruns folderId</returns>
        private int GetAvailableFolderId(int folderId, List<int> idLsitOfFolderRoot, Dictionary<int, string> id_Tablemapper)
        {
            // Counts upward until the id is used neither by folder_root nor by an earlier table:
            // with folder_root ids 1, 2 and 3, table ID 2 becomes 4, and a later table with ID 4
            // then becomes 5.
            while (idLsitOfFolderRoot.Contains(folderId) || id_Tablemapper.ContainsKey(folderId))
            {
                folderId++;
            }

            return folderId;
        }


        /// <summary>
        /// Update Folder Ids
        /// </summary>
        private void UpdateFolderIds()
        {
            var IsSpecifiVariableTableAvailable =  this.VariableDbMigrator.GetConnection().ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='BT_SPECIFIC_VARIABLETYPES'", null, CommandType.Text);
            if(IsSpecifiVariableTableAvailable == null) { 
                return;     
            }
            // Update all data for backward compatibility
            var idLsitOfFolderRoot = new List<int>();
            foreach (var item in this.VariableDbMigrator.GetConnection().ExecuteReader("select FolderId from folder_root", null, CommandType.Text, CommandBehavior.Default))
            {
                // int.Parse throws when FolderId is not an integer, and a null value reads as an
                // empty string, so it throws too.
                idLsitOfFolderRoot.Add(int.Parse(item["FolderId"].ToString(), CultureInfo.InvariantCulture));
            }

            // Create Dectionar for foldar id and SQL table
            var id_Tablemapper = new Dictionary<int, string>();

            // variable_root is excluded here, and its rows are counted separately below.
            foreach (var tableInfo in this.VariableDbMigrator.GetConnection().ExecuteReader("select ID,TableName from VariableFolderList where TableName!='variable_root'", null, CommandType.Text, CommandBehavior.Default))
            {
                // Tables are mapped in reader order, so an earlier table claims the lower free id.
                var avlForderId = GetAvailableFolderId(int.Parse(tableInfo["ID"].ToString(), CultureInfo.InvariantCulture), idLsitOfFolderRoot, id_Tablemapper);
                id_Tablemapper.Add(avlForderId, tableInfo["TableName"].ToString());
            }

            // The total covers the rows of every mapped folder table plus variable_root.
            var varCount = 0L;
            foreach (var item in id_Tablemapper)
            {
                varCount += this.VariableDbMigrator.GetConnection().ExecuteScalar<long>(string.Format(CultureInfo.InvariantCulture, "select count(*) FROM '{0}'", EscapeSql(item.Value)));
            }
            varCount += this.VariableDbMigrator.GetConnection().ExecuteScalar<long>(string.Format(CultureInfo.InvariantCulture, "select count(*) FROM variable_root"));

            // Everything below runs only when BT_SPECIFIC_TABLE_VARIABLES exists.
            if (Common.TableExists(this.VariableDbMigrator.GetConnection(), "BT_SPECIFIC_TABLE_VARIABLES"))
                {
                  // When the counts differ, every Id from each mapped folder table is appended.
                  // variable_root rows add to the total but are not inserted.
                  if (this.VariableDbMigrator.GetConnection().ExecuteScalar<long>(string.Format(CultureInfo.InvariantCulture, "select count(*) FROM BT_SPECIFIC_TABLE_VARIABLES")) != varCount)
                  {
                    // Add Variable into Specific Table
                    foreach (var item in id_Tablemapper)
                    {
                      this.VariableDbMigrator.GetConnection().ExecuteNonQuery(string.Format(CultureInfo.InvariantCulture, "Insert into BT_SPECIFIC_TABLE_VARIABLES(id)   SELECT Id FROM '{0}'", EscapeSql(item.Value)));
                    }
                  }

                  // The column is ensured after the inserts and before the updates below that set
                  // it.
                  AddFolderIdColumIfNotExists();

            foreach (var item in id_Tablemapper)
            {
              // Each row whose Id appears in a folder table gets that table's mapped id; an Id
              // found in several tables ends up with the id of the last one mapped.
              this.VariableDbMigrator.GetConnection().ExecuteNonQuery(string.Format(CultureInfo.InvariantCulture, "Update BT_SPECIFIC_TABLE_VARIABLES " +
                                        " set FolderId " +
                                        "={0} " + " where EXISTS" +
                                        " (SELECT Id FROM '{1}' WHERE Id = BT_SPECIFIC_TABLE_VARIABLES.Id)", item.Key, EscapeSql(item.Value)));

            }
                }
        }
    }
}
