/*
 * Runs compatibility migrations against small SQLite databases built in a folder of their own for
 * each test, then reads the outcome back with plain queries. The constructor creates the folder.
 * Dispose clears the connection pools before deleting it, since a pooled connection can keep a
 * database file open and make the delete fail. Every query goes through Sql, which opens and
 * closes its own connection, and every test runs inside a scope that suppresses any ambient
 * transaction.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Transactions;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class CompatibilityDbMigrationTests : IDisposable
    {
        /// <summary>
        /// The N format writes the GUID as 32 hex digits without hyphens, and since xUnit makes a
        /// new instance for each test, no two tests share a folder.
        /// </summary>
        private readonly string cache = Path.Combine(Path.GetTempPath(), "domA-compat-" + Guid.NewGuid().ToString("N"));

        public CompatibilityDbMigrationTests()
        {
            Directory.CreateDirectory(cache);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(cache, true);
        }

        // Under Mono a test thread may carry an ambient transaction left by other code; an SQLite
        // connection opened in it enlists and keeps the file locked until that transaction ends.
        private static TransactionScope NoAmbientTransaction() => new TransactionScope(TransactionScopeOption.Suppress);

        private string Sql(string db, string query)
        {
            // Opening creates the database file if it does not exist, so the first statement of a
            // test also creates its file.
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(cache, db)))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = query;
                // ExecuteScalar gives the first column of the first row, or null when there is
                // none. Convert.ToString turns null into an empty string and a COUNT into text
                // such as 0, which is why the asserts compare strings.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        [Fact]
        public void LanguageNameMigrationRenamesTheMisspelledRegionInTheProjectLanguageDb()
        {
            using (NoAmbientTransaction())
            {
                Sql("Language.db", "CREATE TABLE region_table (id INTEGER, languagename TEXT)");
                Sql("Language.db", "INSERT INTO region_table VALUES (1, 'Hungaraian_Gothic'), (2, 'English')");

                new Compatibility_HMI_46319(cache).Migrate();

                Assert.Equal("1", Sql("Language.db", "SELECT id FROM region_table WHERE languagename = 'Hungarian_Gothic'"));
                // The misspelled name must be gone, not merely joined by a corrected copy.
                Assert.Equal("0", Sql("Language.db", "SELECT COUNT(*) FROM region_table WHERE languagename = 'Hungaraian_Gothic'"));
            }
        }

        [Fact]
        public void LanguageNameMigrationLeavesAProjectWithoutRegionTableAlone()
        {
            using (NoAmbientTransaction())
            {
                Sql("Language.db", "CREATE TABLE other (a TEXT)");

                new Compatibility_HMI_46319(cache).Migrate();

                // The migration must not create region_table when the project lacks it.
                Assert.Equal("0", Sql("Language.db", "SELECT COUNT(*) FROM sqlite_master WHERE name = 'region_table'"));
            }
        }

        [Fact]
        public void DeviceNameMigrationCleansTheDriverDbOfAProjectWithoutVariableFolderTables()
        {
            using (NoAmbientTransaction())
            {
                Sql("Variables.db", "CREATE TABLE variableFolderList (Name TEXT, TableName TEXT)");
                Sql("DriverConfig.db", "CREATE TABLE Drv1_Equipment_1 (name TEXT, value TEXT)");
                Sql("DriverConfig.db", "INSERT INTO Drv1_Equipment_1 VALUES ('Name', 'Pump 1/A')");

                new Compatibility_HMI_45496(cache).Migrate();

                // Both the space and the slash are dropped from the equipment name, so Pump 1/A
                // becomes Pump1A.
                Assert.Equal("Pump1A", Sql("DriverConfig.db", "SELECT value FROM Drv1_Equipment_1 WHERE name = 'Name'"));
            }
        }

        [Fact]
        public void FolderIdMigrationOfAProjectWithoutSpecificTableVariablesGoesOnToTheTypeNames()
        {
            using (NoAmbientTransaction())
            {
                Sql("Variables.db", "CREATE TABLE BT_SPECIFIC_VARIABLETYPES (Name TEXT, FolderName TEXT)");
                Sql("Variables.db", "CREATE TABLE folder_root (FolderId INTEGER)");
                Sql("Variables.db", "CREATE TABLE VariableFolderList (ID INTEGER, Name TEXT, TableName TEXT)");
                Sql("Variables.db", "INSERT INTO VariableFolderList VALUES (1, 'Drives', 'Folder1')");
                Sql("Variables.db", "CREATE TABLE Folder1 (Id INTEGER, TypeName TEXT)");
                Sql("Variables.db", "CREATE TABLE variable_root (Id INTEGER, TypeName TEXT)");
                Sql("Variables.db", "INSERT INTO variable_root VALUES (1, '.Motor')");

                new Compatibility_HMI_45498(cache).Migrate();

                // The specific-types table is empty, and the migration is still expected to go on
                // and strip the leading dot from the variable's type name.
                Assert.Equal("Motor", Sql("Variables.db", "SELECT TypeName FROM variable_root WHERE Id = 1"));
            }
        }

        [Fact]
        public void SystemErrorMigrationCommitsTheMessageFixOfTheCommunicationErrorsInTheAlarmDb()
        {
            using (NoAmbientTransaction())
            {
                Sql("Alarm.db", "CREATE TABLE syserr_definition (error_code TEXT, detail_msg TEXT)");
                Sql("Alarm.db", "INSERT INTO syserr_definition VALUES ('COM00085', '%s: timeout'), ('COM00090', '%s: other')");

                new Compatibility_HMI_47362(cache).Migrate();

                Assert.Equal(" timeout", Sql("Alarm.db", "SELECT detail_msg FROM syserr_definition WHERE error_code = 'COM00085'"));
                // Only the COM00085 message loses its %s: prefix, keeping the space after it;
                // COM00090 stays as it was.
                Assert.Equal("%s: other", Sql("Alarm.db", "SELECT detail_msg FROM syserr_definition WHERE error_code = 'COM00090'"));
            }
        }
    }
}
