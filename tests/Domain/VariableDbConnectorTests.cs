/*
 * Writes a Variables.db by hand in a per-test temporary folder. A VariableDbConnector then loads
 * its symbol folders from that folder, inside a scope that suppresses any ambient transaction. The
 * connector gets the default event handler and a script access service whose GetGlobal answers
 * null. Dispose clears SQLite's connection pools before removing the folder so that the database
 * file can be deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Transactions;
using Bellero.DomainLayer;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Variable;
using Bellero.ScriptServices.Interfaces;
using Bellero.Tests.ScreenDesignToa;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    /// <summary>
    /// The project's Variables.db as the variable service loads its symbol folders from it.
    /// </summary>
    public class VariableDbConnectorTests : IDisposable
    {
        private readonly string cache = Path.Combine(Path.GetTempPath(), "domA-var-" + Guid.NewGuid().ToString("N"));

        public VariableDbConnectorTests()
        {
            Directory.CreateDirectory(cache);
            // The publisher the domain layer registers at its start.
            DomainServiceLocator.Default.RegisterInstance<IEventPublisher>(ServiceEventHandler.GetDefaultEventHandler());
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(cache, true);
        }

        private static TransactionScope NoAmbientTransaction() => new TransactionScope(TransactionScopeOption.Suppress);

        /// <summary>
        /// Each call opens its own connection, runs the statements in one command and closes it
        /// again before the connector reads the file.
        /// </summary>
        private void Sql(string query)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(cache, "Variables.db")))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ASymbolFolderWithADottedNameLoadsAsAChainOfFoldersEndingOnItsId()
        {
            using (NoAmbientTransaction())
            {
                // The folder list row leaves its id to SQLite. The symbol Speed, with id 5, is
                // tied to FolderId 10 through BT_SPECIFIC_TABLE_VARIABLES.
                Sql("CREATE TABLE VariableFolderList (id INTEGER PRIMARY KEY NOT NULL, Name TEXT, TableName TEXT, Offset INTEGER, Count INTEGER);"
                    + "INSERT INTO VariableFolderList (Name, TableName) VALUES ('Line.Cell.Robot', 'Symbols1');"
                    + "CREATE TABLE Symbols1 (id INTEGER PRIMARY KEY NOT NULL, Name TEXT); INSERT INTO Symbols1 VALUES (5, 'Speed');"
                    + "CREATE TABLE BT_SPECIFIC_TABLE_VARIABLES (id INTEGER PRIMARY KEY NOT NULL, Description TEXT, FolderId INTEGER);"
                    + "INSERT INTO BT_SPECIFIC_TABLE_VARIABLES (id, FolderId) VALUES (5, 10);");
                var scripts = GlobalActionParserTests.Answers.Create<IScriptAccessService>(new Dictionary<string, object> { ["GetGlobal"] = null });
                var connector = new VariableDbConnector(new SQLiteConnector(), null, null, scripts, ServiceEventHandler.GetDefaultEventHandler());

                var folders = connector.LoadSymbolFolderData(cache, 0);

                // The dotted name Line.Cell.Robot is split into three folders. The last one,
                // Robot, takes id 10 from the variable's FolderId. Here the folders above it get 9
                // and 8, each is the parent of the next, and the top folder has parent 0.
                Assert.Equal(new[] { "Line 8 0", "Cell 9 8", "Robot 10 9" }, folders.Select(f => f.Name + " " + f.ID + " " + f.ParentId));
            }
        }
    }
}
