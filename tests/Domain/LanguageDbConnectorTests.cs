/*
 * Each test gets its own temporary folder for a Language.db that Sql fills with raw tables before
 * a LanguageDbConnector connects to the folder. Texts flattens what the connector loaded into
 * "id=text/text" strings, so a single assert checks every language at once. Both tests run inside
 * a scope that suppresses any ambient transaction around the SQLite work. Dispose clears the
 * SQLite connection pools before deleting the folder, because a pooled connection can keep the
 * database file open and block the delete.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Transactions;
using Bellero.DomainLayer;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Language;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    /// <summary>
    /// The project's Language.db as the language service loads it and imports a language file into it.
    /// </summary>
    public class LanguageDbConnectorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, and the fresh GUID gives each test its
        /// own database file.
        /// </summary>
        private readonly string cache = Path.Combine(Path.GetTempPath(), "domA-lang-" + Guid.NewGuid().ToString("N"));

        public LanguageDbConnectorTests()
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
        /// Each call opens its own connection, runs every statement of the query in one command and
        /// closes the connection again. Opening it creates Language.db in the folder if the file
        /// does not exist yet.
        /// </summary>
        private void Sql(string query)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(cache, "Language.db")))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For example, id 2 with the texts Stop and [Empty] becomes "2=Stop/[Empty]". The texts
        /// appear in the order the connector's TextDefines hold them.
        /// </summary>
        private static string[] Texts(LanguageDbConnector connector) =>
            connector.LanguageTexts.Select(t => t.Id + "=" + string.Join("/", t.TextDefines.Select(d => d.Text))).ToArray();

        [Fact]
        public void ATextTheSecondLanguageHasNoRowForLoadsAsEmpty()
        {
            using (NoAmbientTransaction())
            {
                // Two regions are set up, and language2 has a row only for ID 1. ID 2 therefore
                // has no German text, which is the case the test checks.
                Sql("CREATE TABLE region_table (id INTEGER, regionname TEXT, languagename TEXT, fonttype INTEGER, fontsize INTEGER);"
                    + "INSERT INTO region_table VALUES (1, 'English', 'English_Gothic', 0, 0), (2, 'German', 'German_Gothic', 32, 0);"
                    + "CREATE TABLE default_language_region_table (id INTEGER); INSERT INTO default_language_region_table VALUES (1);"
                    + "CREATE TABLE language1 (ID INTEGER, text TEXT); INSERT INTO language1 VALUES (1, 'Start'), (2, 'Stop');"
                    + "CREATE TABLE language2 (ID INTEGER, text TEXT); INSERT INTO language2 VALUES (1, 'Anfang');");
                var connector = new LanguageDbConnector(new SQLiteConnector());

                connector.Connect(cache);

                Assert.Equal(new[] { "1=Start/Anfang", "2=Stop/[Empty]" }, Texts(connector));
            }
        }

        [Fact]
        public void TheTextsOfALanguageAfterANamelessColumnGoToThatLanguage()
        {
            using (NoAmbientTransaction())
            {
                var connector = new LanguageDbConnector(new SQLiteConnector());
                connector.Connect(cache);
                // The first row is the header. The data row holds the text id followed by one text
                // per column, in the same order as the three column arrays passed below.
                var rows = new List<string[]> { new[] { "Text ID" }, new[] { "1", "Hallo", "Ciao", "Bonjour" } };
                var regions = new OrderedDictionary();

                // The middle column has no language name, so it is not imported.
                connector.ImportLanguageRegion(new[] { "2", "3", "4" }, new[] { "32", "48", "16" }, new[] { "German", string.Empty, "French" }, false, string.Empty, ref regions, rows);

                Assert.Equal(new[] { "German", "French" }, connector.LanguageRegions.Select(r => r.Name));
                // Hallo and Bonjour appear but Ciao does not: the French text is taken from its
                // own cell rather than being shifted onto the unnamed column's cell.
                Assert.Equal(new[] { "1=Hallo/Bonjour" }, Texts(connector));
            }
        }
    }
}
