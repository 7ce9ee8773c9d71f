/**
 * @file
 * This file contains code to load and save language text files
 */
namespace Bellero.DomainLayer.Services.Language
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Language;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Models.Language;
    using Bellero.Utilities;

    using Codeplex.Data;

    internal class LanguageDbConnector : ILanguageTableDataAccessor
    {
        #region Fields
        private IDbConnector _connector;
        private string _filePath;

        /// <summary>
        /// Location of the currently connected language database.
        /// </summary>
        public string _path = string.Empty;
        #endregion

        #region Constructor
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageDbConnector"/> class.
        /// </summary>
        internal LanguageDbConnector()
            : this(DomainServiceLocator.Default.Resolve<IDbConnector>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageDbConnector"/> class.
        /// </summary>
        /// <param name="connector"> Instance of Db Connector</param>
        internal LanguageDbConnector(IDbConnector connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            this._connector = connector;
            this.LanguageRegions = new ObservableCollection<ILanguageRegion>();
            this.LanguageTexts = new ObservableCollection<LanguageText>();
            // -1 stands for "no default region loaded yet". LoadLanguageText then falls back to
            // the first region.
            this.DefaultLanguageRegionId = -1;
        }
        #endregion
        #endregion

        #region Properties
        #region Accessors
        /// <summary>
        /// Gets or sets the default language region ID.
        /// </summary>
        /// <value>
        /// The default language region ID.
        /// </value>
        public int DefaultLanguageRegionId { get; set; }

        /// <summary>
        /// Gets or sets the FileName
        /// </summary>
        public string FileName
        {
            get
            {
                return this._filePath;
            }

            set
            {
                // The value is a folder. The getter returns the full path to Language.db inside
                // it, not the value that was set.
                this._filePath = Path.Combine(value, "Language.db");
            }
        }

        /// <summary>
        /// Gets or sets the collection of language id ,languagename and language fonttype.
        /// </summary>
        public ObservableCollection<ILanguageRegion> LanguageRegions { get; set; }

        /// <summary>
        /// Gets or sets the collection of language text, language id, whether language text changed or not? and whether its been
        /// translated or not?
        /// </summary>
        public ObservableCollection<LanguageText> LanguageTexts { get; set; }

        /// <summary>
        /// Gets the event publisher service.
        /// </summary>
        /// <value>The event publisher.</value>
        protected IEventPublisher EventPublisher
        {
            get { return DomainServiceLocator.Default.Resolve<IEventPublisher>(); }
        }

        /// <summary>
        /// Gets the language database connection.
        /// </summary>
        /// <returns> Database Connector</returns>
        private IDbConnection LanguageDbConnection
        {
            get
            {
                // A connection is asked for on each access, keyed by the current file path.
                return this._connector.GetConnection(this.FileName);
            }
        }
        #endregion
        #endregion

        #region Method
        #region Public Method

        /// <summary>
        /// Gets or sets the default language region ID for temporary database during import.
        /// </summary>
        /// <value>
        /// The default language region ID for temporary database.
        /// </value>
        [CoverageExclude("This method contains database calls")]
        public int DefaultLanguageRegionIdTemp { get; set; }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            if (this.LanguageTexts != null)
            {
                foreach (var item in this.LanguageTexts)
                {
                    // Items may be null, so each one is disposed only if it is present.
                    item?.Dispose();
                }

                this.LanguageTexts.Clear();
                this.LanguageTexts = null;
            }

            if (this.LanguageRegions != null)
            {
                foreach (var item in this.LanguageRegions)
                {
                    (item as IDisposable)?.Dispose();
                }

                this.LanguageRegions.Clear();
                this.LanguageRegions = null;
            }
        }

        /// <summary>
        /// Connect this Instance with database
        /// </summary>
        /// <param name="location">Target Database File</param>
        /// <returns>Returns true</returns>
        [CoverageExclude]
        public bool Connect(string location)
        {
            // Clear disposes and nulls both collections, so the null checks below always create
            // fresh ones.
            this.Clear();
            this._path = location;
            if (this.LanguageRegions == null)
            {
                this.LanguageRegions = new ObservableCollection<ILanguageRegion>();
            }
            else
            {
                this.LanguageRegions.Clear();
            }

            if (this.LanguageTexts != null)
            {
                this.LanguageTexts.Clear();
            }
            else
            {
                this.LanguageTexts = new ObservableCollection<LanguageText>();
            }

            this.FileName = location;

            // A file with no region table loads as empty but still returns true.
            if (this.TableExists(this.LanguageDbConnection, "region_table"))
            {
                foreach (var region in this.GetLanguageRegionInfo())
                {
                    this.LanguageRegions.Add(region);
                }

                // The default ID must be read before LoadLanguageText, which uses it to choose
                // which region's IDs drive the load.
                this.DefaultLanguageRegionId = this.GetDefaultLanguageRegionId();

                this.LoadLanguageText();
            }

            return true;
        }

        /// <summary>
        /// Connect Temp Db
        /// </summary>
        /// <param name="location">Location</param>
        [CoverageExclude("This method contains database calls")]
        public void ConnectImport(string location)
        {
            if (this.LanguageRegions == null)
            {
                this.LanguageRegions = new ObservableCollection<ILanguageRegion>();
            }
            else
            {
                this.LanguageRegions.Clear();
            }

            if (this.LanguageTexts == null)
            {
                this.LanguageTexts = new ObservableCollection<LanguageText>();
            }
            else
            {
                this.LanguageTexts.Clear();
            }

            this.FileName = location;

            // Import state is read only from the temp tables that CreateTempTablesInImport filled.
            if (this.TableExists(this.LanguageDbConnection, "region_table_Temp"))
            {
                foreach (var region in this.GetLanguageRegionInfoTemp())
                {
                    this.LanguageRegions.Add(region);
                }

                this.DefaultLanguageRegionIdTemp = this.GetDefaultLanguageRegionIdTemp();
            

                this.LoadLanguageTextImport();

            }
        }

        /// <summary>
        /// /This method returns the Fonts present in Language.db file
        /// </summary>
        /// <returns>Returns the Font Id and Name</returns>
        public IList<LanguageFont> GetFonts()
        {
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            return new List<LanguageFont>()
            {
                new LanguageFont( 0, "English_Gothic" ) { Publisher = publisher },
                new LanguageFont( 96, "Albanian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 416, "Arabic_Gothic" ) { Publisher = publisher },
                new LanguageFont( 304, "Chinese(Simplified-GB18030)_Gothic" ) { Publisher = publisher },
                new LanguageFont( 288, "Chinese(Simplified-GB2312)_Gothic" ) { Publisher = publisher },
                new LanguageFont( 320, "Chinese(Traditional)_Gothic" ) { Publisher = publisher },
                new LanguageFont( 112, "Croatian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 128, "Czech_Gothic" ) { Publisher = publisher },
                new LanguageFont( 16, "French_Gothic" ) { Publisher = publisher },
                new LanguageFont( 32, "German_Gothic" ) { Publisher = publisher },
                new LanguageFont( 256, "Greek_Gothic" ) { Publisher = publisher },
                new LanguageFont( 400, "Hebrew_Gothic" ) { Publisher = publisher },
                new LanguageFont( 384, "Hindi_Gothic" ) { Publisher = publisher },
                new LanguageFont( 144, "Hungarian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 48, "Italian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 352, "Japanese_Gothic" ) { Publisher = publisher },
                new LanguageFont( 336, "Korean_Gothic" ) { Publisher = publisher },
                new LanguageFont( 224, "Polish_Gothic" ) { Publisher = publisher },
                new LanguageFont( 64, "Portuguese_Gothic" ) { Publisher = publisher },
                new LanguageFont( 160, "Romanian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 240, "Russian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 176, "Serbian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 192, "Slovak_Gothic" ) { Publisher = publisher },
                new LanguageFont( 208, "Slovenian_Gothic" ) { Publisher = publisher },
                new LanguageFont( 80, "Spanish_Gothic" ) { Publisher = publisher },
                new LanguageFont( 368, "Thai_Gothic" ) { Publisher = publisher },
                new LanguageFont( 272, "Turkish_Gothic" ) { Publisher = publisher }
            };
        }

        /// <summary>
        /// /This method returns the Assigned Language Information
        /// </summary>
        /// <returns>Returns all Language information</returns>
        public IList<ILanguageRegion> GetLanguageRegions()
        {
            return this.LanguageRegions;
        }

        /// <summary>
        /// /This method returns the text data present in Language.db File
        /// </summary>
        /// <returns> Returns the all Language Text</returns>
        public IList<LanguageText> GetLanguageTexts()
        {
            return this.LanguageTexts;
        }

        /// <summary>
        /// this method will help user to import language file from external devices
        /// </summary>
        /// <param name="importRegionIDs">LanguageName IDs To Import</param>
        /// <param name="importRegionFontTypes">LanguageName FontTypes To Import</param>
        /// <param name="importRegionNames">LanguageName Names To Import</param>
        /// <param name="isReplace">Import True or Merge file</param>
        /// <param name="defaultText">Default Text</param>
        /// <param name="importedRegionIDSequence">Imported file\'s LanguageTextId</param>
        /// <param name="importRows">Rows</param>
        [CoverageExclude]
        public void ImportLanguageRegion(string[] importRegionIDs, string[] importRegionFontTypes, string[] importRegionNames, bool isReplace, string defaultText, ref OrderedDictionary importedRegionIDSequence, List<string[]> importRows)
        {
            // Without a connection, the import does nothing.
            if (this.LanguageDbConnection == null)
            {
                return;
            }

            if (isReplace)
            {
                this.CreateTempTableReplace(this.LanguageDbConnection, importRegionIDs, importRegionFontTypes, importRegionNames, isReplace, defaultText, ref importedRegionIDSequence, importRows);
            }
            else
            {
                this.CreateTempTableAddExisting(this.LanguageDbConnection, importRegionIDs, importRegionFontTypes, importRegionNames, isReplace, defaultText, ref importedRegionIDSequence, importRows);
            }
            // Once the import has been loaded into memory, the temp tables are dropped. Only IDs
            // taken from the file are dropped here, so a temp text table created under a fresh ID
            // keeps existing.
            using (DbExecutor exec = new DbExecutor(this.LanguageDbConnection))
            {
                exec.ExecuteNonQuery("DROP TABLE IF EXISTS region_table_Temp", null);
                exec.ExecuteNonQuery(" DROP TABLE IF EXISTS default_language_region_table_Temp", null);
                for (int tableincrement = 0; tableincrement < importRegionIDs.Length; tableincrement++)
                {
                    int regionId;
                    // IDs that do not parse never had a temp table, so they are skipped.
                    if (int.TryParse(importRegionIDs[tableincrement].Trim(), out regionId))
                    {
                        exec.ExecuteNonQuery("DROP TABLE IF EXISTS languageTemp" + regionId.ToString(CultureInfo.InvariantCulture), null);
                    }
                }
                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// this method will help user to clone or export on local or external device
        /// </summary>
        [CoverageExclude]
        public void Save()
        {
            // Without a connection, nothing is saved.
            if (this.LanguageDbConnection == null)
            {
                return;
            }

            using (var exec = new DbExecutor(this.LanguageDbConnection))
            {
                var regions = this.GetLanguageRegions();

                #region Language name Table
                exec.ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS region_table (
                                                    id  INTEGER PRIMARY KEY NOT NULL,
                                                    regionname TEXT,
                                                    languagename TEXT,
                                                    fonttype INTEGER,
                                                    fontsize INTEGER)", null);

                // Save rewrites the database from memory. Every region row and every text table is
                // emptied first, so anything not held in the collections is removed.
                exec.ExecuteNonQuery("DELETE FROM region_table", null);
                foreach (var region in regions)
                {
                    exec.Insert("region_table", new
                    {
                        id = region.ID,
                        regionname = region.Name,
                        languagename = region.Font,
                        fonttype = region.FontType,
                        fontsize = region.FontSize
                    });
                }
                #endregion

                exec.ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS default_language_region_table (
                                                    id  INTEGER PRIMARY KEY NOT NULL)", null);
                // The table always holds exactly one row, the current default region.
                exec.ExecuteNonQuery("DELETE FROM default_language_region_table", null);
                exec.Insert("default_language_region_table", new { id = this.DefaultLanguageRegionId });
                #region Language Text Table

                // Each region gets its own table named "language" + ID. The loaders look for these
                // exact names.
                foreach (var region in regions)
                {
                    exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS language" + region.ID + @" (
                                                    ID  INTEGER PRIMARY KEY NOT NULL,
                                                    text TEXT)", null);
                    exec.ExecuteNonQuery("DELETE FROM language" + region.ID, null);
                }
                
                foreach (var text in this.LanguageTexts)
                {
                    int textId = text.Id;

                    foreach (var region in regions)
                    {
                        string languagetext = text[region.ID];
                        // A null text for a region writes no row, so that text ID is missing from
                        // that region's table.
                        if (languagetext != null)
                        {
                            exec.Insert("language" + region.ID, new { ID = textId, text = languagetext });
                        }
                    }
                }
                #endregion

                // The writes made by this executor take effect only if this point is reached.
                exec.TransactionComplete();
            }
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Bulk insert the importing language text data into the language text table
        /// </summary>
        /// <param name="languageId">Language Id</param>
        /// <param name="languageTextList">Text list</param>
        private void BulkInsertLanguageTextInDatabase(int languageId, IEnumerable<KeyValuePair<string, string>> languageTextList)
        {
            using (var exec = new DbExecutor(this.LanguageDbConnection))
            {
                foreach (var languageText in languageTextList)
                {
                    int textId;
                    // A row whose ID is not numeric, such as a blank row or a header, is left out.
                    if (int.TryParse(languageText.Key, out textId))
                    {
                        string textDefine = languageText.Value;
                        // An empty or null text is stored as the "[Empty]" marker, which is what
                        // the import loader also uses for missing texts.
                        string newTextDefine = string.IsNullOrEmpty(textDefine) ? "[Empty]" : textDefine;
                        exec.Insert("languageTemp" + languageId, new { LanguageTextId = textId, LanguageTextText = newTextDefine });
                    }
                }

                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Method to create Temp Table and Insert Values in Temp Table with new values- to Add existing for current Db
        /// </summary>
        /// <param name="languageDbConnection">Language Db Connection</param>
        /// <param name="importRegionIDs">Import Region IDs</param>
        /// <param name="importRegionFontTypes">Import font types</param>
        /// <param name="importRegionNames">Import region names</param>
        /// <param name="isReplace">Is replace or not</param>
        /// <param name="defaultText">Default text</param>
        /// <param name="importedRegionIDSequence">Imported languageIdSequence</param>
        /// <param name="importRows">import rows</param>
        [CoverageExclude("This method contains database calls")]
        private void CreateTempTableAddExisting(IDbConnection languageDbConnection, string[] importRegionIDs, string[] importRegionFontTypes, string[] importRegionNames, bool isReplace, string defaultText, ref OrderedDictionary importedRegionIDSequence, List<string[]> importRows)
        {
            using (var exec = new DbExecutor(languageDbConnection))
            {
                this.CreateTempTablesInImport(exec);

                // In add mode, every existing ID counts as taken. An imported region whose ID
                // clashes gets the lowest free ID instead, and the existing region is kept.
                var availableIds = this.LanguageRegions.Select(x => x.ID).ToList();

                //// Collect data from LocalDDn
                var currentLanguageNames = this.LanguageRegions.Select(x => x.Name).ToList();

                //// Import from file
                var uniqueIds = new List<int>();

                for (int i = 0; i < importRegionIDs.Length; i++)
                {
                    string Fontname = string.Empty;

                    string importregionId = importRegionIDs[i].Trim();
                    int id;
                    var importFontType = importRegionFontTypes.ElementAtOrDefault(i);
                    var importName = importRegionNames.ElementAtOrDefault(i);
                    // An entry is skipped unless its ID parses and it has both a name and a font
                    // type. A font type that is not numeric makes GetFontName throw.
                    if (int.TryParse(importregionId, out id)
                        && !string.IsNullOrEmpty(importName)
                        && !string.IsNullOrEmpty(importFontType))
                    {
                        //// get font name from dictionary using importFont type
                        Fontname = this.GetFontName(importFontType);

                        // A font type that is not in GetFonts gives an empty name, and the region
                        // is skipped.
                        if (!string.IsNullOrEmpty(Fontname))
                        {
                            if (availableIds.Contains(id))
                            {
                                //// IDs are conflicting so get new id for import region and insert data in temp table.
                                int newImportId = this.GetAvailableId(availableIds, int.MaxValue);
                                if (currentLanguageNames.Contains(importName))
                                {
                                    importName = this.GetUniqueName(currentLanguageNames, importName);
                                }

                                // Names and IDs are recorded as they are used, so later entries in
                                // the same file also avoid them.
                                currentLanguageNames.Add(importName);

                                this.InsertTempLanguageRegionData(exec, newImportId.ToString(CultureInfo.InvariantCulture), importName, Fontname, importFontType);

                                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + newImportId + @" (
                                                    LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageTextText TEXT)", null);
                                exec.ExecuteNonQuery("DELETE FROM languageTemp" + newImportId, null);

                                //// Last used Id record for dictionary.
                                availableIds.Add(newImportId);

                                //// unique list to check whether new region added or not
                                uniqueIds.Add(newImportId);
                            }
                            else
                            {
                                //// No ID conflict so insert into temp database using same id
                                if (currentLanguageNames.Contains(importName))
                                {
                                    importName = this.GetUniqueName(currentLanguageNames, importName);
                                }

                                currentLanguageNames.Add(importName);
                                availableIds.Add(id);

                                //// unique list to check whether new region added or not
                                uniqueIds.Add(id);

                                this.InsertTempLanguageRegionData(exec, id.ToString(CultureInfo.InvariantCulture), importName, Fontname, importFontType);
                                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + id + @" (
                                                    LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageTextText TEXT)", null);
                                exec.ExecuteNonQuery("DELETE FROM languageTemp" + id, null);
                            }
                        }
                    }
                }

                // Texts are imported, and the temp database reloaded, only when at least one
                // region was accepted. The region work is committed before the text inserts, which
                // use their own executors.
                if (uniqueIds.Count > 0)
                {
                    //// If new region added then col new data value from file with default value then insert language text
                    exec.TransactionComplete();
                    this.InsertTempLanguageTextDataInImportAdd(exec, importRows, importRegionIDs, uniqueIds, importRegionFontTypes, importRegionNames);
                    this.ConnectImport(this._path);
                }
            }
        }

        /// <summary>
        /// Method to replace the language data based on language Id
        /// </summary>
        /// <param name="languageDbConnection">Language DB Connection</param>
        /// <param name="importRegionIDs">Import region IDs</param>
        /// <param name="importRegionFontTypes">Import region font type</param>
        /// <param name="importRegionNames">Import region names</param>
        /// <param name="isReplace">Replace or not</param>
        /// <param name="defaultText">Default text</param>
        /// <param name="importedRegionIDSequence">Imported language IDSequence</param>
        /// <param name="importRows">Import language rows</param>
        [CoverageExclude("This method contains database calls")]
        private void CreateTempTableReplace(IDbConnection languageDbConnection, string[] importRegionIDs, string[] importRegionFontTypes, string[] importRegionNames, bool isReplace, string defaultText, ref OrderedDictionary importedRegionIDSequence, List<string[]> importRows)
        {
            using (var exec = new DbExecutor(languageDbConnection))
              {
                this.CreateTempTablesInImport(exec);

                // Replace mode also starts with all current IDs taken, so fresh IDs never collide
                // with existing regions.
                List<int> availableIds = new List<int>();

                //// Collect data from LocalDDn
                var currentLanguageNames = this.LanguageRegions.Select(x => x.Name).ToList();

                var replaceableIds = this.LanguageRegions.Select(x => x.ID).ToList();

                //// Import from file
                var uniqueIds = new List<int>();
                availableIds.AddRange(replaceableIds);

                for (int i = 0; i < importRegionIDs.Length; i++)
                {
                    string Fontname = string.Empty;

                    string importregionId = importRegionIDs[i].Trim();
                    int id;
                    var importFontType = importRegionFontTypes.ElementAtOrDefault(i);
                    var importName = importRegionNames.ElementAtOrDefault(i);
                    if (int.TryParse(importregionId, out id)
                        && !string.IsNullOrEmpty(importName)
                        && !string.IsNullOrEmpty(importFontType))
                    {
                        //// get font name from dictionary using importFont type
                        Fontname = this.GetFontName(importFontType);

                        if (!string.IsNullOrEmpty(Fontname))
                        {
                            // In replace mode, an ID seen earlier in the same file gets a fresh
                            // ID, so the second column does not overwrite the first.
                            if (uniqueIds.Contains(id))
                            {
                                //// Duplicate id in file so create new id and insert.
                                int newImportId = this.GetAvailableId(availableIds, int.MaxValue);

                                availableIds.Add(newImportId);
                                currentLanguageNames.Add(importName);

                                this.InsertTempLanguageRegionData(exec, newImportId.ToString(CultureInfo.InvariantCulture), importName, Fontname, importFontType);
                                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + newImportId + @" (
                                                    LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageTextText TEXT)", null);
                                exec.ExecuteNonQuery("DELETE FROM languageTemp" + newImportId, null);

                                //// Last used Id record for dictionary.
                                uniqueIds.Add(newImportId);
                            }
                            else if (replaceableIds.Contains(id))
                            {
                                //// Replace existing values in current database language names with new English name and font, if ids are conflicting
                                this.UpdateLanguageRegionData(exec, id.ToString(CultureInfo.InvariantCulture), importName, Fontname, importFontType);
                                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + id + @" (
                                                    LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageTextText TEXT)", null);
                                exec.ExecuteNonQuery("DELETE FROM languageTemp" + id, null);

                                //// unique list to check whether new region added or not
                                uniqueIds.Add(id);
                                currentLanguageNames.Add(importName);
                            }
                            else
                            {
                                currentLanguageNames.Add(importName);
                                //// No ID conflict so insert into temp database using same id. region and name already exist in database.
                                this.InsertTempLanguageRegionData(exec, id.ToString(CultureInfo.InvariantCulture), importName, Fontname, importFontType);
                                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + id + @" (
                                                    LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageTextText TEXT)", null);
                                exec.ExecuteNonQuery("DELETE FROM languageTemp" + id, null);
                                //// unique list to check whether new region added or not
                                uniqueIds.Add(id);
                                availableIds.Add(id);
                            }
                        }
                    }
                }

                if (uniqueIds.Count > 0)
                {
                    // The region changes are committed first. The text inserts run on separate
                    // executors over the same connection.
                    exec.TransactionComplete();

                    //// If new region added then col new data value from file with default value then insert language text
                    this.InsertTempLanguageTextDataInImportReplace(exec, importRows, importRegionIDs, uniqueIds, importRegionFontTypes, importRegionNames);

                    // Reloading from the temp tables replaces the in-memory regions and texts with
                    // the merged result.
                    this.ConnectImport(this._path);
                }
            }
        }

        /// <summary>
        /// Create temporary tables in import
        /// </summary>
        /// <param name="exec">Executor instance</param>
        private void CreateTempTablesInImport(DbExecutor exec)
        {
            // Temp tables use their own column names (LanguageRegionId, LanguageTextId and so on).
            // The temp readers and writers must use these names, not the ones in region_table.
            exec.ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS region_table_Temp (
                                                    LanguageRegionId  INTEGER PRIMARY KEY NOT NULL,
                                                    LanguageRegionName TEXT,
                                                    LanguageRegionFont TEXT,
                                                    LanguageRegionFontType INTEGER,
                                                    LanguageRegionFontSize INTEGER)", null);
            exec.ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS default_language_region_table_Temp (
                                                    LanguageRegionId  INTEGER PRIMARY KEY NOT NULL)", null);
            // The temp tables are emptied first, so repeated imports start from a clean copy of
            // the current database.
            exec.ExecuteNonQuery("DELETE FROM default_language_region_table_Temp", null);
            exec.ExecuteNonQuery("DELETE FROM region_table_Temp", null);
            exec.Insert("default_language_region_table_Temp", new { LanguageRegionId = this.DefaultLanguageRegionIdTemp });
            exec.ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS default_language_region_table (
                                                     id  INTEGER PRIMARY KEY NOT NULL)", null);
            exec.ExecuteNonQuery("DELETE FROM default_language_region_table", null);
            // The main default region is reset to 1, both in memory and in
            // default_language_region_table, on every import.
            this.DefaultLanguageRegionId = 1;
            exec.Insert("default_language_region_table", new { id = 1 });
            exec.ExecuteNonQuery("DELETE FROM region_table_Temp", null);

            // Existing regions are copied into the temp tables first. Imported regions are then
            // added or updated on top of this copy. Their font type is kept.
            foreach (var region in this.LanguageRegions)
            {
                this.InsertTempLanguageRegionData(exec, region.ID.ToString(CultureInfo.InvariantCulture), region.Name, region.Font, region.FontType.ToString(CultureInfo.InvariantCulture));

                exec.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  languageTemp" + region.ID + @" (
                                                        LanguageTextId  INTEGER PRIMARY KEY NOT NULL,
                                                        LanguageTextText TEXT)", null);
                exec.ExecuteNonQuery("DELETE FROM languageTemp" + region.ID, null);
            }

            foreach (var text in this.LanguageTexts)
            {
                // TextDefines[i] is assumed to belong to LanguageRegions[i]. The text defines must
                // stay in region order, or texts end up in the wrong temp table.
                for (int i = 0; i < this.LanguageRegions.Count; i++)
                {
                    exec.Insert("languageTemp" + this.LanguageRegions[i].ID, new { LanguageTextId = text.Id, LanguageTextText = text.TextDefines[i].Text });
                }
            }
        }

        /// <summary>
        /// Get the available ID
        /// </summary>
        /// <param name="ids">List of Ids</param>
        /// <param name="maxCount">Maximum count</param>
        /// <returns>Available id</returns>
        [CoverageExclude("This method contains database calls")]
        private int GetAvailableId(IEnumerable<int> ids, int maxCount)
        {
            // Returns the lowest free positive ID. If the list is empty, the result is 1. If the
            // list is a dense run from 1, the result is max + 1: {1,2,3} gives 4. If there is a
            // gap, the result is the first gap: {1,3,4} has count 3 and max 4, so the loop finds
            // 2.
            int id = 1;
            var available = ids == null ? null : ids.ToList();
            if (available != null)
            {
                if (available.Count >= maxCount)
                {
                    id = 0;
                }

                if (!available.Any())
                {
                    id = 1;
                }
                else if (available.Count == available.Max())
                {
                    return available.Max() + 1;
                }
                else
                {
                    // A gap always lies within 1..Count when the list is not dense, so the loop
                    // never needs to go past Count.
                    for (int i = 1; i <= available.Count; i++)
                    {
                        if (!available.Any(x => x == i))
                        {
                            id = i;
                            break;
                        }
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Get the default language region identifier
        /// </summary>
        /// <returns>Default language region Id</returns>
        [CoverageExclude("This method contains database calls")]
        private int GetDefaultLanguageRegionId()
        {
            // The stored 64-bit integer is narrowed to int. A missing row or table makes this call
            // fail instead of returning a default.
            return (int)DbExecutor.ExecuteScalar<long>(this.LanguageDbConnection, "SELECT id FROM default_language_region_table", null);
        }

        /// <summary>
        /// Get the default language region identifier
        /// </summary>
        /// <returns>Default language region Id</returns>
        [CoverageExclude("This method contains database calls")]
        private int GetDefaultLanguageRegionIdTemp()
        {
            return (int)DbExecutor.ExecuteScalar<long>(this.LanguageDbConnection, "SELECT LanguageRegionId FROM default_language_region_table_Temp", null);
        }

        /// <summary>
        /// Get the font name based on the font type
        /// </summary>
        /// <param name="fontType">Font type</param>
        /// <returns>Font name</returns>
        [CoverageExclude("This method contains database calls")]
        private string GetFontName(string fontType)
        {
            string fontname = string.Empty;
            // Convert.ToInt32 throws on a font type that is not numeric. The first matching font
            // name wins, and no match gives an empty string.
            var fonts = from font in this.GetFonts()
                        where font.FontID == Convert.ToInt32(fontType, CultureInfo.InvariantCulture)
                        select font.FontName;
            if (fonts != null)
            {
                foreach (var fontNameList in fonts)
                {
                    fontname = fontNameList.ToString();
                    break;
                }
            }

            return fontname;
        }

        /// <summary>
        /// Get language Region information
        /// </summary>
        /// <returns>Language regions</returns>
        [CoverageExclude("This methods contains database calls")]
        private IEnumerable<LanguageRegion> GetLanguageRegionInfo()
        {
            return DbExecutor.ExecuteReader(this.LanguageDbConnection, "SELECT * from region_table")
                             .Select(r => new LanguageRegion
                             {
                                 ID = Convert.ToInt32(r["id"].ToString(), CultureInfo.InvariantCulture),
                                 Name = r["regionname"].ToString(),
                                 Font = r["languagename"].ToString(),
                                 FontType = Convert.ToInt32(r["fonttype"].ToString(), CultureInfo.InvariantCulture),
                                 FontSize = Convert.ToInt32(r["fontsize"].ToString(), CultureInfo.InvariantCulture)
                             }).ToObservableCollection();
        }

        /// <summary>
        /// Get language Region information
        /// </summary>
        /// <returns>Language regions</returns>
        [CoverageExclude("This method contains database calls")]
        private IEnumerable<LanguageRegion> GetLanguageRegionInfoTemp()
        {
            return DbExecutor.ExecuteReader(this.LanguageDbConnection, "SELECT * from  region_table_Temp")
                             .Select(r => new LanguageRegion
                             {
                                 ID = Convert.ToInt32(r["LanguageRegionId"].ToString(), CultureInfo.InvariantCulture),
                                 Name = r["LanguageRegionName"].ToString(),
                                 Font = r["LanguageRegionFont"].ToString(),
                                 FontType = Convert.ToInt32(r["LanguageRegionFontType"].ToString(), CultureInfo.InvariantCulture),
                                 FontSize = Convert.ToInt32(r["LanguageRegionFontSize"].ToString(), CultureInfo.InvariantCulture)
                             }).ToObservableCollection();
        }

        /// <summary>
        /// Get the unique name
        /// </summary>
        /// <param name="importRegion">Import Region</param>
        /// <param name="prefix">Prefix</param>
        /// <returns>Unique name</returns>
        private string GetUniqueName(List<string> importRegion, string prefix)
        {
            string languageName = string.Empty;
            // An empty or null prefix returns an empty name instead of looping.
            if (string.IsNullOrEmpty(prefix))
            {
                return languageName;
            }

            // A trailing number is treated as a counter. With "French2" already taken, the prefix
            // becomes "French" and the next candidate is "French3". A name with no digits starts
            // at count 1, so "German" is tried as "German2".
            var match = Regex.Match(prefix, "[0-9]+$");
            string dynamicName = prefix;
            int count = 1;
            if (match.Success)
            {
                // If the digits do not fit in an int, TryParse leaves count at 0 and the first
                // candidate becomes prefix + "1".
                int.TryParse(match.Value, out count);
                prefix = match.Result("$`");
            }

            // This always ends, because each pass tries a new suffix and the list is finite.
            while (true)
            {
                if (!importRegion.Contains(dynamicName))
                {
                    languageName = dynamicName;
                    break;
                }

                dynamicName = prefix + ++count;
            }

            return languageName;
        }

        /// <summary>
        /// Insert the language text in database
        /// </summary>
        /// <param name="importedLanguageTextIdRows">Imported language text Id rows</param>
        /// <param name="importedRegionIDSequence">Imported language text Id Sequence</param>
        private void InsertLanguageTextInDatabase(ICollection<string[]> importedLanguageTextIdRows, List<int> importedRegionIDSequence)
        {
            decimal progressBarIndex = default(decimal);
            decimal progressBarMaxCount = importedRegionIDSequence.Count();

            // Column 0 of every row is the text ID and column N+1 holds the text for the Nth
            // region in importedRegionIDSequence, so the sequence order must match the file's
            // column order. Rows too short for a column become an empty key, which the bulk insert
            // skips because it cannot parse it.
            for (int languageRegionIndex = 0; languageRegionIndex < importedRegionIDSequence.Count; languageRegionIndex++)
            {
                // Distinct removes only pairs where both the ID and the text repeat. Two different
                // texts with the same ID both stay in the list.
                var languageTextList = importedLanguageTextIdRows.Select(x => x.Length > languageRegionIndex + 1 ? new KeyValuePair<string, string>(x[0], x[languageRegionIndex + 1]) : new KeyValuePair<string, string>(string.Empty, string.Empty))
                                                                 .Distinct()
                                                                 .ToArray();
                this.BulkInsertLanguageTextInDatabase(importedRegionIDSequence[languageRegionIndex], languageTextList);

                // Percent is worked out before the index is incremented, so the last region always
                // reports 100. With four regions the events carry 25, 50, 75 and 100.
                int percent = Convert.ToInt32(((progressBarIndex + 1) / progressBarMaxCount) * 100);
                progressBarIndex++;
                this.EventPublisher.Publish(new ImportLanguageProgressValueEvent(percent));
                languageTextList = null;
            }
        }

        /// <summary>
        /// Insert the temporary language region data to db
        /// </summary>
        /// <param name="exec">Executor instance</param>
        /// <param name="importRegionID">Import region name</param>
        /// <param name="importLanguageName">Import language name</param>
        /// <param name="Fontname">Font name</param>
        /// <param name="importFontType">Import font type</param>
        [CoverageExclude("This method contains database calls")]
        private void InsertTempLanguageRegionData(DbExecutor exec, string importRegionID, string importLanguageName, string Fontname, string importFontType)
        {
            // Font size is always stored as 0 for imported and copied regions.
            exec.Insert("region_table_Temp", new
            {
                LanguageRegionId = Convert.ToInt32(importRegionID, CultureInfo.InvariantCulture),
                LanguageRegionName = importLanguageName,
                LanguageRegionFont = Fontname,
                LanguageRegionFontType = Convert.ToInt32(importFontType, CultureInfo.InvariantCulture),
                LanguageRegionFontSize = 0
            });
        }

        /// <summary>
        /// Insert the temporary table language text data
        /// </summary>
        /// <param name="exec">Executor instance</param>
        /// <param name="importRows">Import rows</param>
        /// <param name="importRegionIDs">Import language IDs</param>
        /// <param name="importedRegionIDSequence">Imported region Id Sequences</param>
        /// <param name="importRegionFontTypes">Import font type</param>
        /// <param name="importRegionNames">Import language names</param>
        [CoverageExclude("This method contains database calls")]
        private void InsertTempLanguageTextDataInImportAdd(DbExecutor exec, List<string[]> importRows, string[] importRegionIDs, List<int> importedRegionIDSequence, string[] importRegionFontTypes, string[] importRegionNames)
        {
            // Only rows below the first row with a cell starting "Text ID" count as text rows. If
            // there is no such row, no texts are imported.
            var indexTextId = importRows.FindIndex(row => row.Any(x => x.StartsWith("Text ID", StringComparison.Ordinal)));

            if (indexTextId != -1)
            {
                var importedLanguageTextIdRows = this.SelectAcceptedColumns(importRows.Skip(indexTextId + 1).ToList(), importRegionIDs, importRegionFontTypes, importRegionNames);
                this.InsertLanguageTextInDatabase(importedLanguageTextIdRows, importedRegionIDSequence);
            }
        }

        /// <summary>
        /// Keeps the text ID column and the columns of regions accepted by the import.
        /// </summary>
        /// <param name="rows">Text rows</param>
        /// <param name="importRegionIDs">Import language IDs</param>
        /// <param name="importRegionFontTypes">Import font type</param>
        /// <param name="importRegionNames">Import language names</param>
        /// <returns>Rows with only the accepted columns</returns>
        private List<string[]> SelectAcceptedColumns(List<string[]> rows, string[] importRegionIDs, string[] importRegionFontTypes, string[] importRegionNames)
        {
            var columns = new List<int> { 0 };
            for (int i = 0; i < importRegionIDs.Length; i++)
            {
                int id;
                var fontType = importRegionFontTypes.ElementAtOrDefault(i);
                if (int.TryParse(importRegionIDs[i].Trim(), out id)
                    && !string.IsNullOrEmpty(importRegionNames.ElementAtOrDefault(i))
                    && !string.IsNullOrEmpty(fontType)
                    && !string.IsNullOrEmpty(this.GetFontName(fontType)))
                {
                    columns.Add(i + 1);
                }
            }

            return rows.Select(row => columns.TakeWhile(c => c < row.Length).Select(c => row[c]).ToArray()).ToList();
        }

        /// <summary>
        /// Insert the temporary table language text data
        /// </summary>
        /// <param name="exec">Executor instance</param>
        /// <param name="importRows">Import rows</param>
        /// <param name="importRegionIDs">Import language IDs</param>
        /// <param name="importedRegionIDSequence">Imported region Id Sequences</param>
        /// <param name="importRegionFontTypes">Import font type</param>
        /// <param name="importRegionNames">Import language names</param>
        [CoverageExclude("This method contains database calls")]
        private void InsertTempLanguageTextDataInImportReplace(DbExecutor exec, List<string[]> importRows, string[] importRegionIDs, List<int> importedRegionIDSequence, string[] importRegionFontTypes, string[] importRegionNames)
        {
            // Matches the add path: text rows start after the first "Text ID" header row.
            var indexTextId = importRows.FindIndex(row => row.Any(x => x.StartsWith("Text ID", StringComparison.Ordinal)));
            if (indexTextId != -1)
            {
                var importedLanguageTextIdRows = this.SelectAcceptedColumns(importRows.Skip(indexTextId + 1).ToList(), importRegionIDs, importRegionFontTypes, importRegionNames);
                this.InsertLanguageTextInDatabase(importedLanguageTextIdRows, importedRegionIDSequence);
            }
        }

        /// <summary>
        /// Method to import the language file (.db)
        /// </summary>
        [CoverageExclude("This method contains database calls")]
        private void LoadLanguageText()
        {
            var languageIdDictionary = new Dictionary<int, Dictionary<int, string>>();
            foreach (var region in this.LanguageRegions)
            {
                string tableName = "language" + region.ID;

                if (this.TableExists(this.LanguageDbConnection, tableName))
                {
                    var langs = DbExecutor.ExecuteReader(this.LanguageDbConnection, "SELECT * from " + tableName)
                                          .ToDictionary(r => Convert.ToInt32(r["id"].ToString(), CultureInfo.InvariantCulture), r => r["text"].ToString());
                    languageIdDictionary.Add(region.ID, langs);
                }
                else
                {
                    languageIdDictionary.Add(region.ID, new Dictionary<int, string>());
                }
            }

            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            // With no regions there is nothing to build, and no event is published.
            if (!languageIdDictionary.Any())
            {
                return;
            }

            // Text IDs are taken from the default region's table, or from the first region if the
            // default is missing. A region whose table lacks one of those IDs gets the "[Empty]"
            // marker, as in the import loader.
            var key = languageIdDictionary.ContainsKey(this.DefaultLanguageRegionId) ? this.DefaultLanguageRegionId : languageIdDictionary.Keys.First();
            foreach (var textId in languageIdDictionary[key].Keys)
            {
                LanguageText texts = new LanguageText { Id = textId, Publisher = publisher };
                foreach (var region in this.LanguageRegions)
                {
                    string regionText;
                    if (!languageIdDictionary[region.ID].TryGetValue(textId, out regionText))
                    {
                        regionText = "[Empty]";
                    }

                    texts.TextDefines.Add(new TextDefine
                    {
                        RegionId = region.ID,
                        TextId = texts.Id,
                        Text = regionText,
                        Publisher = publisher
                    });
                }

                this.LanguageTexts.Add(texts);
            }

            this.EventPublisher.Publish(new LanguageTextAddedEvent(this.LanguageTexts));
        }
        
        /// <summary>
        /// Method to import the language file (.db)
        /// </summary>
        [CoverageExclude("This method contains database calls")]
        private void LoadLanguageTextImport()
        {
            var languageIDDictionary = new Dictionary<int, Dictionary<int, string>>();

            foreach (var region in this.LanguageRegions)
            {
                string tableName = "languageTemp" + region.ID;

                if (this.TableExists(this.LanguageDbConnection, tableName))
                {
                    var langs = DbExecutor.ExecuteReader(this.LanguageDbConnection, "SELECT * from " + tableName)
                                          .ToDictionary(r => Convert.ToInt32(r["LanguageTextId"].ToString(), CultureInfo.InvariantCulture), r => r["LanguageTextText"].ToString());
                    languageIDDictionary.Add(region.ID, langs);
                }
                else
                {
                    languageIDDictionary.Add(region.ID, new Dictionary<int, string>());
                }
            }

            var emptlyLanguageText = "[Empty]";

            HashSet<int> uniqueTexts = new HashSet<int>();
            var languageTexts = new List<ILanguageText>();
            // Here the texts are the union of IDs over all temp region tables. A region without a
            // given ID gets "[Empty]" instead of failing, unlike the plain load.
            for (int languageIndex = 0; languageIndex < languageIDDictionary.Count; languageIndex++)
            {
                var regionId = languageIDDictionary.ElementAt(languageIndex).Key;
                foreach (var text in languageIDDictionary[regionId])
                {
                    // The HashSet makes sure each text ID is built once, even when several regions
                    // hold it.
                    if (!uniqueTexts.Contains(text.Key))
                    {
                        uniqueTexts.Add(text.Key);
                        var languageText = new LanguageText { Id = text.Key };
                        foreach (var region in this.LanguageRegions)
                        {
                            string auxiliaryText = string.Empty;
                            (languageIDDictionary[region.ID]).TryGetValue(text.Key, out auxiliaryText);
                            string textDefine = string.IsNullOrEmpty(auxiliaryText) ? emptlyLanguageText : auxiliaryText;
                            var textDef = new TextDefine
                            {
                                RegionId = region.ID,
                                TextId = languageText.Id
                            };
                            // The language text feedback is added before Text is assigned, so that
                            // setting the text can settle the error state for non-empty values.
                            textDef.AddErrorOnModel(FeedbackItemType.LanguageText);
                            textDef.Text = textDefine;
                            languageText.TextDefines.Add(textDef);
                        }

                        this.LanguageTexts.Add(languageText);
                        languageTexts.Add(languageText);
                    }
                }
            }

            // Only the texts built in this pass are announced, not the whole LanguageTexts
            // collection.
            this.EventPublisher.Publish(new LanguageTextAddedEvent(languageTexts));
        }

        /// <summary>
        /// Checks whether table exist in the database
        /// </summary>
        /// <param name="languageDbConnection">Language DB connection</param>
        /// <param name="tableName">Table Name to be checked</param>
        /// <returns>Returns true or false.</returns>
        [CoverageExclude("This method contains database calls")]
        private bool TableExists(IDbConnection languageDbConnection, string tableName)
        {
            var query = "SELECT COUNT(*) FROM sqlite_master WHERE name = @name COLLATE NOCASE";
            // The name match ignores case. Only an exact count of one counts as existing.
            return DbExecutor.ExecuteScalar<long>(languageDbConnection, query, new { name = tableName }) == 1;
        }

        /// <summary>
        /// Update the temporary language region data to database
        /// </summary>
        /// <param name="exec">Executor instance</param>
        /// <param name="importRegionID">Import region name</param>
        /// <param name="importLanguageName">Import language name</param>
        /// <param name="Fontname">Font name</param>
        /// <param name="importFontType">Import font type</param>
        [CoverageExclude("This method contains database calls")]
        private void UpdateLanguageRegionData(DbExecutor exec, string importRegionID, string importLanguageName, string Fontname, string importFontType)
        {
            // Only rows already copied into region_table_Temp are changed. An ID that is not
            // present updates nothing.
            exec.Update(
                "region_table_Temp",
                new
                {
                    LanguageRegionName = importLanguageName,
                    LanguageRegionFont = Fontname,
                    LanguageRegionFontType = Convert.ToInt32(importFontType, CultureInfo.InvariantCulture),
                    LanguageRegionFontSize = 0
                },
                new
                {
                    LanguageRegionId = Convert.ToInt32(importRegionID, CultureInfo.InvariantCulture)
                });
        }
#endregion
        #endregion
    }
}
