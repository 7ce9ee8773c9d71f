/*
 * Stores a project's variables and folders in a SQLite file and mirrors them in the in-memory
 * Folders collection. Create or a load method must first hand a directory to the FileName setter,
 * because VariableConnection opens whatever path it holds. Load reads variable_root together with
 * BT_SPECIFIC_TABLE_VARIABLES, and LoadFolderData reads folder_root; both add what they build to
 * Folders. Symbol folders keep their variables in per-folder tables listed in VariableFolderList.
 * SaveFolder drops those tables and rewrites the list, so it must run before SaveSymbolFolderData
 * can find and refill a folder's table.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Binding;
using Codeplex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.Variable;
using Bellero.Utilities;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Variable
{
    /// <summary>
    /// Connector behind IVariableDbConnector. Its Folders collection is both the cache that the
    /// Find methods search and the place where every loaded folder and variable ends up.
    /// </summary>
    internal class VariableDbConnector : IVariableDbConnector
    {
        /// <summary>
        /// Source text for a variable with no driver binding. Such variables keep their initial
        /// value on save and get a plain StringValue source on load.
        /// </summary>
        private const string INTERNAL = "Internal";
        /// <summary>
        /// Marker that stops GetSourceValueofVariable from stripping a driver prefix off a source.
        /// </summary>
        private const string UNDEFINED = "[undefined]";
        /// <summary>
        /// Static, so every instance shares it and each constructor call replaces it. It is handed
        /// to the VariableFolder objects built while loading. The EventPublisher property resolves
        /// its own instance from the service locator instead.
        /// </summary>
        private static IEventPublisher eventPublisher;

        /// <summary>
        /// These are static like eventPublisher, so the last constructor call sets them for all
        /// instances.
        /// </summary>
        private static IScriptAccessService scriptService;
        private static IVariableTypeFactory udtFactory;
        private static IVariableFactory variableFactory;
        /// <summary>
        /// These three are filled on first use by BindingService, DriverServiceInstance and
        /// GetAppService.
        /// </summary>
        private IBindingService _bindingService;
        private IDriverService _driverService;
        private IApplicationEnvService appService;
        
        /// <summary>
        /// If Resolve returns null, nothing is cached and the next call resolves again.
        /// </summary>
        private IApplicationEnvService GetAppService() => appService ?? (appService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());

        /// <summary>
        /// Connector providing the database connections.
        /// </summary>
        private IDbConnector connector;

        /// <summary>
        /// Full path of the database file. Only the FileName setter writes it, so once set it ends
        /// in Variables.db. It stays null until Create or a load method supplies a directory.
        /// </summary>
        private string filePath;

        private IEnumerable<IVariableFolder> _folders = new List<IVariableFolder>();

        private List<int> idsCollection = new List<int>();

        
        /// <summary>
        /// constructor to initialize databse file path
        /// </summary>
        /// <param name="_variableFactory"> variable Factory instance</param>
        public VariableDbConnector(IDbConnector connector, IVariableFactory _variableFactory, 
            IVariableTypeFactory _udtFactory, IScriptAccessService script, IEventPublisher publisher)
        {
            // The two factories are stored without a null check, unlike the dependencies below.
            variableFactory = _variableFactory;
            udtFactory = _udtFactory;
            this.connector = connector ?? throw new ArgumentNullException(nameof(IDbConnector));
            scriptService = script ?? throw new ArgumentNullException(nameof(script));
            eventPublisher = publisher ?? throw new ArgumentNullException(nameof(publisher));
            // The handler is attached here and detached in Dispose. It validates added variables
            // and publishes data-changed events.
            Folders = new VariableFolderDataModelObservableCollection();
            Folders.CollectionChanged += Variables_CollectionChanged;
        }

        /// <summary>
        /// Gets the Deta collection of the variable Folder.
        /// </summary>
        public IVariableFolderDataModelObservableCollection Folders { get; private set; }

        /// <summary>
        /// Resolved on every access rather than cached, and separate from the static eventPublisher
        /// field.
        /// </summary>
        protected IEventPublisher EventPublisher => DomainServiceLocator.Default.Resolve<IEventPublisher>();

        private IBindingService BindingService => _bindingService ?? (_bindingService = DomainServiceLocator.Default.Resolve<IBindingService>());

        private IDriverService DriverServiceInstance => _driverService ?? (_driverService = DomainServiceLocator.Default.Resolve<IDriverService>());

        /// <summary>
        /// path to be updated while creating new project
        /// </summary>
        private string FileName {
            get { return filePath; }
            // The setter takes a directory and appends the file name, so a directory
            // Proj\ProjectFiles becomes Proj\ProjectFiles\Variables.db. The getter returns that
            // full path.
            set { filePath = Path.Combine(value, "Variables.db"); }
        }

        /// <summary>
        /// Asks the connector for a connection on every access, using whatever FileName holds at
        /// that moment. Methods that use it several times make one GetConnection call per use.
        /// </summary>
        private IDbConnection VariableConnection => connector.GetConnection(FileName);

        /// <summary>
        /// Resolved from the locator on each access. Insert and SaveSymbolVariableToFolder use it
        /// to decide whether a data type name needs the built-in type index.
        /// </summary>
        private IVariableTypeService variableTypeService => DomainServiceLocator.Default.Resolve<IVariableTypeService>();

        /// <summary>
        /// Add Folder Element
        /// </summary>
        /// <param name="element"> Element to be added</param>
        /// <param name="parentFolderId"> </param>
        public void AddElement(IVariableFolder element, int parentFolderId = 0)
        {
            if (element == null)
            {
                throw new ArgumentNullException();
            }

            // Only the folder goes into Folders. Unlike the variable overload, no
            // VariableModifiedBindingEvent is published here.
            Folders.AddVariableFolder(element);
        }

        /// <summary>
        /// Add variable Element
        /// </summary>
        /// <param name="element"> Element to be added</param>
        public void AddElement(IVariable element)
        {
            if (element == null)
            {
                throw new ArgumentNullException();
            }

            Folders.AddVariable(element);
            // Published once the variable is in Folders. LoadCore and LoadSymbol reach this for
            // each row they add, so a load publishes one event per added variable.
            EventPublisher.Publish(new VariableModifiedBindingEvent(element.FullName, element.Id));
        }

        /// <summary>
        /// Clears the variableFolders.
        /// </summary>
        public void ClearFolderVariables()
        {
            Folders.ClearFolderVariables();
        }

        /// <summary>
        /// Create new database file
        /// </summary>
        /// <param name="path_"></param>
        public void Create(string path_)
        {
            // Only records the path and writes no file. Tables appear when a later load or save
            // runs its CREATE TABLE IF NOT EXISTS statements. A null or empty path keeps the
            // previous file.
            if (string.IsNullOrEmpty(path_))
            {
                return;
            }

            FileName = path_;
        }

        /// <summary>
        /// Dispose memory from memory
        /// </summary>
        public void Dispose()
        {
            // The handler is detached only after the clear, so it stays attached while the
            // collection is emptied.
            ClearFolderVariables();

            Folders.CollectionChanged -= Variables_CollectionChanged;
        }

        /// <summary>
        /// Finds all the variable based on the given name
        /// </summary>
        /// <param name="name">Search term</param>
        /// <returns> Filtered Collection</returns>
        public IReadOnlyList<IVariable> FindElementsByName(string name)
        {
            return Folders.FindElementsByName(name);
        }

        /// <summary>
        /// Finds the variable based on the given name
        /// </summary>
        /// <param name="name">Search term</param>
        /// <returns> Filtered element</returns>
        public IVariable GetElementByName(string name)
        {
            return Folders.GetElementByName(name);
        }

        public IVariableFolder GetFolderByName(string name)
        {
            // An empty collection returns null without searching. Otherwise the out value of
            // TryFindItemByName is returned, and its boolean result is not checked.
            if (!Folders.Any())
            {
                return null;
            }
            Folders.TryFindItemByName(name, out IVariableFolder filteredFolder);

            return filteredFolder;
        }

        /// <summary>
        /// Loads variable Collection from database file
        /// </summary>
        public IEnumerable<IVariable> Load(string path_)
        {
            var variableTypeService = DomainServiceLocator.Default.Resolve<IVariableTypeService>();

            // A null or empty argument reuses the current FileName, so Load can re-read the file
            // chosen by an earlier call.
            if (!string.IsNullOrEmpty(path_))
            {
                FileName = path_;
            }

            var variables = new ObservableCollection<IVariable>();
            // A missing file, or a FileName that is still null, gives an empty collection. This
            // method never creates the database.
            if (File.Exists(FileName))
            {
                // Besides returning them, LoadCore adds each newly read variable to Folders.
                variables = LoadCore(VariableConnection);
            }

            return variables;
        }

        /// <summary>
        /// Loads the populated Folders from the scripts
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerable<IVariableFolder> LoadFolderData(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                FileName = path;
            }

            // A null connection yields an empty collection and leaves Folders untouched.
            if (VariableConnection == null)
            {
                return new ObservableCollection<IVariableFolder>();
            }

            // folder_root is created when absent, so a file without folders reads as empty instead
            // of failing. ToArray forces the Select to run at once; the lambda adds every folder
            // to Folders, and a lazy sequence would defer that until someone enumerated it.
            return DbExecutor.ExecuteReader(VariableConnection, @"CREATE TABLE IF NOT EXISTS folder_root (
                FolderId             INTEGER PRIMARY KEY
                                   NOT NULL,
                FolderName  TEXT,
                ParentId INTEGER
                );

                SELECT * from folder_root")
                .Select(folder =>
                {
                    // ID is set in the initializer, before the name is validated on the next line.
                    var newFolder = new VariableFolder(scriptService, eventPublisher)
                    {
                        ID = Convert.ToInt32(folder["FolderId"].ToString(), CultureInfo.InvariantCulture)
                    };
                    newFolder.SetNameWithValidation(folder["FolderName"].ToString());
                    // Column values arrive as text and are converted with the invariant culture,
                    // so parsing does not depend on the user's locale.
                    newFolder.ParentId = Convert.ToInt32(folder["ParentId"].ToString(), CultureInfo.InvariantCulture);
                    Folders.AddVariableFolder(newFolder);
                    return newFolder;
                })
                .ToArray()
                .ToObservableCollection();
        }

        /// <summary>
        /// Loads the symbols populated data
        /// </summary>
        /// <param name="folders">Symbol folders whose variables are loaded.</param>
        /// <returns></returns>
        public IEnumerable<IVariable> LoadSymbol(IEnumerable<IVariableFolder> folders)
        {
            // Each symbol folder's variables come from its own table. The loop gathers them into
            // one collection and also adds each one to Folders.
            var variables = new ObservableCollection<IVariable>();
             
            foreach (var folder in folders)
            {
                VariableTypes variableType;
                // Dotted path of the folder from its root. A folder B under the top-level folder A
                // gives "A.B". VariableFolderList stores this path in Name and the physical table
                // in TableName.
                var tablename = GetTableName(folder, folders);
                // Looks up by name the physical table that SaveSymbolFolder registered for this
                // path.
                var tablenames = DbExecutor.ExecuteScalar<string>(VariableConnection, "Select TableName from VariableFolderList where Name=" + AddDoubleQuoteAndEscapeSequence(tablename));

                // Both tables are created when missing, so the join does not fail on a fresh file.
                // The LEFT JOIN keeps variables that have no BT_SPECIFIC_TABLE_VARIABLES row;
                // their joined columns, Description included, then read as NULL.
                DbExecutor.ExecuteReader(VariableConnection, "CREATE TABLE IF NOT EXISTS " + AddDoubleQuoteAndEscapeSequence(tablenames) + @" (
                id               INTEGER PRIMARY KEY NOT NULL,
                Name             TEXT,
                Type             INTEGER,
                Source           TEXT,
                Address          TEXT,
                Size             INTEGER,
                InitialValue     TEXT,
                Lower            TEXT,
                Upper            TEXT,
                VariableLength   TEXT,
                StringEncode     TEXT,
                RetentiveEnabled INTEGER,
                TypeName         TEXT,
                Parent           TEXT,
                FolderId         INTEGER,
                DataSharing      INTEGER
            );

                CREATE TABLE IF NOT EXISTS BT_SPECIFIC_TABLE_VARIABLES(
                id                  INTEGER PRIMARY KEY NOT NULL,
                inputRange          BOOL,
                BaseAddressEnabled  BOOL,
                index_variable      INTEGER,
                Description         TEXT,
                FolderId        INTEGER
           );

                SELECT variableTable.*, inputRangeTable.* FROM  " + AddDoubleQuoteAndEscapeSequence(tablenames) + @" variableTable LEFT JOIN BT_SPECIFIC_TABLE_VARIABLES inputRangeTable ON variableTable.id = inputRangeTable.id; ")
                .Select(r =>
                {
                    // variableType is declared outside the lambda. A TypeName that is not an enum
                    // member leaves it at the enum's default value.
                    _ = Enum.TryParse(r["TypeName"].ToString(), out variableType);
                    // The factory gets the row id and the ID of the folder being read, so every
                    // variable from this table is placed in that folder.
                    var variable = variableFactory.CreateVariable(Convert.ToInt32(r["id"].ToString(), CultureInfo.InvariantCulture), variableType, r, folder.ID);

                    // Stored names carry the full folder path, which SaveSymbolVariableToFolder
                    // prepends. For folder B (ID 2, parent A with ID 1) this gives "A.B.", and the
                    // next lines cut it out of Parent and Name, turning "A.B.Speed" into "Speed".
                    string getsFolderPath = GetsFolderPathofVariable(variable.FolderId, folders);
                    // Parent is stripped using a case-insensitive search, Name using the current
                    // culture. An empty Parent is kept as it is.
                    var parentPath = !string.IsNullOrEmpty(r["Parent"].ToString()) ? r["Parent"].ToString().Remove((r["Parent"].ToString()).IndexOf(getsFolderPath, StringComparison.OrdinalIgnoreCase), getsFolderPath.Length) : r["Parent"].ToString();
                    variable.Name = r["Name"].ToString().Remove((r["Name"].ToString()).IndexOf(getsFolderPath, StringComparison.CurrentCulture), getsFolderPath.Length);
                    variable.Source = GetSourceValueofVariable(variable);
                    variable.SetDataType(r["TypeName"].ToString(), false);
                    variable.Comments = r["Description"]?.ToString() ?? string.Empty;

                    SetVariableSize(ref variable, r);

                    // The parent is looked up only among variables of this folder already in
                    // Folders. An array element is therefore linked only when its parent's row was
                    // read earlier.
                    if (FindByName(parentPath, folder.ID) != null)
                    {
                        var parent = FindByName(parentPath, folder.ID);
                        variable.Parent = parent;
                        parent?.AddArrayElement(variable);
                    }

                    // Only variables with an empty VariableParent get HandleEvents switched on;
                    // array elements keep the default.
                    if (string.IsNullOrEmpty(variable.VariableParent))
                    {
                        if (variable is IVariableInternal var)
                        {
                            var.HandleEvents = true;
                        }
                    }

                    // AddElement puts the variable in Folders and publishes a
                    // VariableModifiedBindingEvent for it.
                    AddElement(variable);
                    variables.Add(variable);
                    return variable;
                }).ToArray();
            }

            return variables;
        }

        public IEnumerable<IVariableFolder> LoadSymbolFolderData(string path, int folderId)
        {
            // Reads the map from folder id to dotted path out of VariableFolderList and the BT
            // table. The next call turns each path into a chain of symbol folders in Folders.
            var folder = this.LoadSymbolFolder(path);
            return this.LoadSymbolFolderWithVariable(folder, folderId + 1);
        }

        /// <summary>
        /// To delete BT_SPECIFIC_TABLE in Variable.db for exporting the saved project version to older version
        /// </summary>
        /// <param name="path"> folder path</param>
        /// <param name="projectPath"> project path</param>
        public void RemoveBtSpecificTable(string path, string projectPath)
        {

            // The path goes to the connector unchanged, without the Variables.db suffix that the
            // FileName setter would add.
            var connection = connector.GetConnection(path);
            if (connection != null)
            {
                using (var exec = new DbExecutor(connection))
                {
                    // Both drops share one executor, and TransactionComplete runs only after both
                    // have succeeded.
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_VARIABLETYPES");

                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_TABLE_VARIABLES");

                    exec.TransactionComplete();
                }
            }

            // Afterwards FileName names projectPath plus Variables.db, whether or not a connection
            // was obtained above.
            this.FileName = projectPath;
        }

        /// <summary>
        /// Remove element from collection
        /// </summary>
        /// <param name="variable"> Element to remove</param>
        public void RemoveElement(IVariable variable)
        {
            Folders.RemoveVariable(variable);
        }

        /// <summary>
        /// Remove element from collection
        /// </summary>
        /// <param name="folder"> Element to be removed</param>
        public void RemoveFolder(IVariableFolder folder)
        {
            // The folder's current errors go out in a ModelErrorStateChangedEvent before the
            // folder leaves the collection.
            if (folder is IValidate validationFolder)
            {
                EventPublisher?.Publish(ModelErrorStateChangedEvent.CreateOld(validationFolder.GetErrors()));
            }

            // The folder is removed first, then every variable that carries its ID.
            Folders.RemoveVariableFolder(folder);
            RemoveFolderVariables(folder.ID);
        }

        /// <summary>
        /// To run vacuum command
        /// </summary>
        public void RunVacuum()
        {
            // Runs on the file that FileName currently names.
            DomainLayerUtilities.RunVacuum(VariableConnection);
        }

        /// <summary>
        /// Saves the variables into the database and copies it to the build folder
        /// </summary>
        /// <param name="elements"></param>
        /// 
        public void Save(IEnumerable<IVariable> elements)
        {
            var filepath = string.Empty;
            /*
             * - no simulation folder in source folder
             * - need to add new folder structure for separating saving locations of project and simulation
             * - additional simulation folder will be added in Build Folder on Save
             */
            Save(this.VariableConnection, elements);
            // The build folder comes from the database's directory. Every ProjectFiles in it is
            // replaced by BuildFiles and Simulation is appended, so Proj\ProjectFiles maps to
            // Proj\BuildFiles\Simulation. A directory without ProjectFiles is used as is.
            var projPath = Path.GetDirectoryName(this.FileName);
            var buildFolderPath = (projPath != null && projPath.Contains("ProjectFiles")) ? Path.Combine(projPath.Replace("ProjectFiles", "BuildFiles"), "Simulation") : projPath;
            if (!Directory.Exists(buildFolderPath))
            {
                Directory.CreateDirectory(buildFolderPath);
            }

            // If the build folder holds no Variables.db yet, the copy goes to its application
            // subfolder, which is created on demand. That copy never lands in the build folder
            // itself, so later saves keep choosing application.
            if (!File.Exists(Path.Combine(buildFolderPath, "Variables.db")))
            {
                filepath = Path.Combine(buildFolderPath, "application");
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
            }

            var databaseFileName = Path.GetFileName(FileName);
            var destinationTestPath = Path.Combine(string.IsNullOrEmpty(filepath) ? buildFolderPath : filepath, databaseFileName);
            // The copy is skipped when source and destination resolve to the same file, compared
            // case-insensitively. That happens when the directory has no ProjectFiles part and
            // already holds Variables.db, because the destination then equals FileName. Otherwise
            // the copy overwrites the destination.
            if (!string.Equals(Path.GetFullPath(this.FileName), Path.GetFullPath(destinationTestPath), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(this.FileName, destinationTestPath, true);
            }
        }

        /// <summary>
        /// Saves populated folders into script
        /// </summary>
        /// <param name="elements"></param>
        public void SaveFolder(IEnumerable<IVariableFolder> elements)
        {
            // folder_root is rewritten before VariableFolderList. The symbol step drops every
            // symbol table, so their variables must be written again through SaveSymbolFolderData.
            SaveFolderData(VariableConnection, elements);
            SaveSymbolFolder(VariableConnection, elements);
        }

        /// <summary>
        /// Saves Symbol AGLink file in build folder.
        /// </summary>
        /// <param name="symbolEquipmentFilePathList">Symbol based equipment list.</param>
        public void SaveSymbolAgLinkFile(Dictionary<IEquipment, string> symbolEquipmentFilePathList)
        {
            // Copies each equipment's .AGLink file from the directory of the file named in the
            // dictionary value into the database's directory.
            var buildDatabaseFileDirectory = Path.GetDirectoryName(this.FileName);
            foreach (var equipment in symbolEquipmentFilePathList)
            {
                var projectFileDirectory = Path.GetDirectoryName(equipment.Value);
                // The destination name is the checksum's SL_ExternalFileName when it is set,
                // otherwise the equipment name plus .AGLink.
                var expression = !string.IsNullOrEmpty(equipment.Key.ChecksumValues.SL_ExternalFileName) ? equipment.Key.ChecksumValues.SL_ExternalFileName : equipment.Key.Name + ".AGLink";
                if (buildDatabaseFileDirectory != null && projectFileDirectory != null)
                {
                    var buildAgLinkFilePath = Path.Combine(buildDatabaseFileDirectory, expression);
                    // The source name is the value's file name with its extension replaced. A
                    // value ending in Eq1.sym reads Eq1.AGLink from the same directory.
                    var projectAgLinkFilePath = Path.Combine(projectFileDirectory, Path.GetFileNameWithoutExtension(equipment.Value)) + ".AGLink";
                    // A failed copy is written to the console, and the loop continues with the
                    // next equipment.
                    try
                    {
                        File.Copy(projectAgLinkFilePath, buildAgLinkFilePath, true);
                    }
                    catch (Exception error)
                    {
                        Console.WriteLine(error);
                    }
                }
            }
        }

        /// <summary>
        /// Saves Symbol variable data in symbol folder
        /// </summary>
        /// <param name="elements"> Elements to be saved</param>
        /// <param name="name"></param>
        public void SaveSymbolFolderData(IEnumerable<IVariable> elements, string name)
        {
            this.SaveSymbolVariableToFolder(this.VariableConnection, elements, name);
        }

        /// <summary>
        /// Updates the source property.
        /// </summary>
        /// <param name="variable">variable to update.</param>
        /// <param name="sourceValue">value of  source.</param>
        public void UpdateSourceProperty(IVariable variable, string sourceValue)
        {
            // An empty source or "Internal" stores a plain StringValue. Anything else is treated
            // as an equipment name and turned into a driver binding.
            if (sourceValue.Equals(INTERNAL) || string.IsNullOrEmpty(sourceValue))
            {
                variable.Properties["Source"] = new StringValue(INTERNAL);
            }
            else
            {
                this.CreateDriverBinding(sourceValue, variable);
            }
        }

        /// <summary>
        /// Creates table
        /// </summary>
        /// <param name="exec"></param>
        private static void Create(DbExecutor exec)
        {
            // variable_root holds the non-symbol variables. Insert writes these columns and
            // LoadCore reads them, both by column name.
            exec.ExecuteNonQuery(
                @"CREATE TABLE IF NOT EXISTS variable_root (
                id               INTEGER PRIMARY KEY
                                            NOT NULL,
                Name             TEXT,
                Type             INTEGER,
                Source           TEXT,
                Address          TEXT,
                Size             INTEGER,
                InitialValue     TEXT,
                Lower            TEXT,
                Upper            TEXT,
                VariableLength   TEXT,
                StringEncode     TEXT,
                RetentiveEnabled INTEGER,
                TypeName         TEXT,
                Parent           TEXT,
                FolderId         INTEGER,
                DataSharing INTEGER
            );");

            var exist = false;
            foreach (var row in exec.ExecuteReader("PRAGMA table_info(variable_root);"))
            {
                exist = row["Name"].ToString() == "FolderId";
                if (exist)
                {
                    break;
                }
            }

            if (!exist)
            {
                exec.ExecuteNonQuery(
                    @"ALTER TABLE variable_root ADD COLUMN
                FolderId INTEGER;");
            }
        }

        /// <summary>
        /// Non-symbol folder hierarchy: one row per folder, holding its parent's id.
        /// </summary>
        private static void CreateFolderTable(DbExecutor exec)
        {
            exec.ExecuteNonQuery(
                @"CREATE TABLE IF NOT EXISTS folder_root (
                FolderId   INTEGER PRIMARY KEY
                                   NOT NULL,
                FolderName  TEXT,
                ParentId INTEGER
            );");
        }

        /// <summary>
        /// Index of symbol folders. Name is the dotted folder path and TableName the physical
        /// table. Offset and Count hold the id range that SaveSymbolFolder and
        /// SaveSymbolVariableToFolder write.
        /// </summary>
        private static void CreateVariableFolderList(DbExecutor exec)
        {
            exec.ExecuteNonQuery(
                @"CREATE TABLE IF NOT EXISTS VariableFolderList (
                id   INTEGER PRIMARY KEY NOT NULL,
                Name TEXT,
                TableName TEXT,
                Offset INTEGER,
                Count INTEGER
            );");
        }

        /// <summary>
        /// Removes the driver prefix that GetDriverNamePrefix added on save, so "Drv.Eq1" becomes
        /// "Eq1" and "Drv.Eq1.X" becomes "Eq1.X"; only the text up to the first dot is cut.
        /// Internal sources, sources containing [undefined] and sources without a dot come back
        /// unchanged.
        /// </summary>
        private static string GetSourceValueofVariable(IVariable variable)
        {
            if (variable.Source != INTERNAL && !variable.Source.Contains(UNDEFINED) && variable.Source.Contains('.'))
            {
                return variable.Source.Substring(variable.Source.IndexOf('.') + 1);
            }

            return variable.Source;
        }

        /// <summary>
        /// Size is stored as is for every variable type.
        /// </summary>
        private static int GetStringVariableSize(IVariable variable)
        {
            return variable.Size;
        }

        /// <summary>
        /// Builds a root-first dotted path by recursing to each parent and passing along the name
        /// built so far. For folder C under B under the top-level A, C gives "C", B gives "B.C" and
        /// A gives "A.B.C"; A's ParentId of 0 ends the recursion.
        /// </summary>
        private static string GetTableName(IVariableFolder variableFolder, IEnumerable<IVariableFolder> elements, string previousName = null)
        {
            var name = string.Empty;

            if (variableFolder != null)
            {
                name = string.IsNullOrWhiteSpace(previousName)
                    ? variableFolder.Name
                    : variableFolder.Name + "." + previousName;
                if (variableFolder.ParentId > 0)
                {
                    name = GetTableName(elements.FirstOrDefault(x => x.ID == variableFolder.ParentId), elements, name);
                }
            }

            return name;
        }

        /// <summary>
        /// Replaces all of folder_root with the given folders inside one executor.
        /// </summary>
        private static void SaveFolderData(IDbConnection connection, IEnumerable<IVariableFolder> elements)
        {
            if (connection == null)
            {
                return;
            }

            using (var exec = new DbExecutor(connection))
            {
                CreateFolderTable(exec);
                exec.ExecuteNonQuery("DELETE FROM folder_root");
                foreach (var item in elements)
                {
                    // Symbol folders are left out here. They are kept in VariableFolderList and
                    // rebuilt by LoadSymbolFolderData.
                    if(!item.IsSymbolFolder)
                        exec.Insert("folder_root", new { FolderId = item.ID, FolderName = item.Name, ParentId = item.ParentId });
                }

                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Wraps text in double quotes and doubles any quote inside it, so my"tab becomes
        /// "my""tab". This lets table names that contain spaces or quotes be spliced into SQL text.
        /// </summary>
        private string AddDoubleQuoteAndEscapeSequence(string data)
        {
            return "\"" + data.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Makes sure BT_SPECIFIC_TABLE_VARIABLES exists with a FolderId column before
        /// LoadSymbolFolder queries that column. The check mirrors the FolderId migration of
        /// variable_root in Create.
        /// </summary>
        private void AddFolderIdInTable()
        {
            DbExecutor.ExecuteNonQuery(VariableConnection,
               @"CREATE TABLE IF NOT EXISTS BT_SPECIFIC_TABLE_VARIABLES (
                id               INTEGER PRIMARY KEY
                                            NOT NULL,
                inputRange          BOOL,
                BaseAddressEnabled  BOOL,
                index_variable      INTEGER,
                Description         TEXT,
                FolderId       INTEGER
            );");
            var exist = false;
            foreach (var row in DbExecutor.ExecuteReader(VariableConnection, "PRAGMA table_info(BT_SPECIFIC_TABLE_VARIABLES);"))
            {
                exist = row["Name"].ToString() == "FolderId";
                if (exist)
                {
                    break;
                }
            }

            if (!exist)
            {
                DbExecutor.ExecuteNonQuery(VariableConnection,
                    @"ALTER TABLE BT_SPECIFIC_TABLE_VARIABLES ADD COLUMN
                FolderId INTEGER;");
            }
        }

        /// <summary>
        /// Same schema as in AddFolderIdInTable, but run through the executor passed in.
        /// </summary>
        private void CreateBtSpecificProprties(DbExecutor exec)
        {
            exec.ExecuteNonQuery(
                @"CREATE TABLE IF NOT EXISTS BT_SPECIFIC_TABLE_VARIABLES (
                id               INTEGER PRIMARY KEY
                                            NOT NULL,
                inputRange          BOOL,
                BaseAddressEnabled  BOOL,
                index_variable      INTEGER,
                Description         TEXT,
                FolderId       INTEGER
            );");
        }

        /// <summary>
        /// Builds a driver binding from an equipment name and stores the result as the variable's
        /// Source property.
        /// </summary>
        private void CreateDriverBinding(string driverName, IVariable variable)
        {
            var equipment = DriverServiceInstance.GetEquipmentBasedOnName(driverName);
            // An unknown equipment, or one whose parent is not an IDriver, gives -1 for the
            // missing id instead of failing.
            var equipmentID = (equipment)?.ID ?? -1;
            var driverID = (equipment?.Parent as IDriver)?.ID ?? -1;

            var source = new Dictionary<string, object>();
            // The equipment id goes into Expression. The whole map is wrapped once more under a
            // Source key before CreateAndSync receives it.
            var driverSourceMap = new Dictionary<string, object>()
            {
                { "Type", "Binding" },
                { "BindingType", "Driver" },
                { "Source", new Dictionary<string, object>
                    {
                        { "Name", driverName },
                        {"Expression", equipmentID},
                        {"DriverId", driverID }
                    }
                },
                {"Mode", string.Empty }
            };

            source.Add("Source", driverSourceMap);
            var sourceObject = BindingService.CreateAndSync("Driver", source);
            variable.Properties["Source"] = sourceObject;
        }

        /// <summary>
        /// Schema of a symbol folder's table. It has no FolderId column, so a symbol variable's
        /// folder is recorded only in BT_SPECIFIC_TABLE_VARIABLES.
        /// </summary>
        private void CreateTableData(DbExecutor exec, string data)
        {
            exec.ExecuteNonQuery(
                @"CREATE TABLE IF NOT EXISTS " + AddDoubleQuoteAndEscapeSequence(data) + @" (
                                id   INTEGER PRIMARY KEY NOT NULL,
                                Name TEXT,
                                Type INTEGER,
                                Source TEXT,
                                Address TEXT,
                                Size INTEGER,
                                InitialValue TEXT,
                                Lower TEXT,
                                Upper TEXT,
                                VariableLength TEXT,
                                StringEncode INTEGER,
                                RetentiveEnabled INTEGER,
                                TypeName TEXT,
                                Parent TEXT,
                                DataSharing  INTEGER
                                );");
        }

        private void DeleteSymbolFolders(IDbConnection connection)
        {
            // Picks the tables listed in VariableFolderList that exist and are named like
            // variable_%, which matches the names GetVariableTablePrefix produces. variable_root
            // is excluded explicitly.
            string[] variableTableNames = DbExecutor.ExecuteReader(connection, @"select TableName from variableFolderList where TableName in (select name from sqlite_master where type='table' and name like 'variable_%' and name != 'variable_root')").Select(r => r.GetString(0)).ToArray();
            foreach (var variableTablename in variableTableNames)
            {
                DbExecutor.ExecuteNonQuery(VariableConnection, @"DROP TABLE IF EXISTS " + AddDoubleQuoteAndEscapeSequence(variableTablename));
            }
        }

        /// <summary>
        /// Finds variable based on the variableId
        /// </summary>
        /// <param name="id">variableId</param>
        /// <returns>Corresponding variable</returns>
        private IVariable FindById(int id, int folderId)
        {
            return Folders.FindVariableById(id, folderId);
        }

        /// <summary>
        /// Finds the variable based on the given name.
        /// </summary>
        /// <param name="name">Search term.</param>
        /// <param name="folderId">FolderId.</param>
        /// <returns> Filtered element</returns>
        private IVariable FindByName(string name, int folderId)
        {
            return Folders.FindVariableByName(name, folderId);
        }

        private IVariableFolder FindFolderById(int id)
        {
            return Folders.TryFindItemById(id, 0);
        }

        private string GetDescriptionColumAddQuery(IDbConnection connection)
        {
            bool notNull = false;
            bool descExists = false;
            foreach (var row in DbExecutor.ExecuteReader(VariableConnection, "PRAGMA table_info(BT_SPECIFIC_TABLE_VARIABLES);"))
            {
                notNull = true;
                if (row["Name"].ToString() == "Description")
                {
                    descExists = true;
                    break;
                }
            }

            if (!notNull || descExists)
            {
                return string.Empty;
            }

            return "ALTER TABLE BT_SPECIFIC_TABLE_VARIABLES ADD COLUMN Description TEXT;";
        }

        /// <summary>
        /// The prefix is the equipment's parent name plus a dot. Equipment Eq1 under Drv gives
        /// "Drv.", so the stored source becomes "Drv.Eq1". When no equipment matches, there is no
        /// prefix.
        /// </summary>
        private string GetDriverNamePrefix(IVariable variable)
        {
            var equipment = DriverServiceInstance.GetEquipmentBasedOnName(variable.Source);
            return equipment != null ? equipment.Parent.Name + "." : string.Empty;
        }

        /// <summary>
        /// Only internal variables keep their initial value in variable_root; driver-bound ones
        /// store an empty string.
        /// </summary>
        private string GetInitialValue(IVariable variable)
        {
            var initialValue = variable.GetInitialValueForDB();
            if (variable.Source != INTERNAL)
            {
                initialValue = string.Empty;
            }

            return initialValue;
        }

        /// <summary>
        /// Root-first folder path with a trailing dot, built by recursing on ParentId. Folder B (ID
        /// 2, ParentId 1) under A (ID 1, ParentId 0) gives "A.B.". An id that matches no folder
        /// ends the recursion with an empty string, which is the whole result for an unknown
        /// folderId.
        /// </summary>
        private string GetsFolderPathofVariable(int folderId, IEnumerable<IVariableFolder> folders)
        {
            var folderObj = folders.Where(x => x.ID == folderId)?.FirstOrDefault();
            if (folderObj == null)
            {
                return string.Empty;
            }

            return GetsFolderPathofVariable(folderObj.ParentId, folders) + folderObj.Name + ".";
        }

        /// <summary>
        /// Reads MIN(id) and MAX(id) of the table; a result that does not parse as a long becomes
        /// 1. Ids 5 to 12 give min 5 and max 12, so callers store Offset 5 and Count 8.
        /// </summary>
        private void GetVariableIdRange(string data, out long maxValue, out long minValue)
        {
            if (!long.TryParse(DbExecutor.ExecuteScalar<object>(VariableConnection, "Select MIN(id) from " + AddDoubleQuoteAndEscapeSequence(data)).ToString(), out minValue))
            {
                minValue = 1;
            }

            if (!long.TryParse(DbExecutor.ExecuteScalar<object>(VariableConnection, "Select MAX(id) from " + AddDoubleQuoteAndEscapeSequence(data)).ToString(), out maxValue))
            {
                maxValue = 1;
            }
        }

        /// <summary>
        /// Puts variable_ and a counter in front of the name, raising the counter until the result
        /// is not in tableNames. With variable_1_Plc already taken, Plc gives variable_2_Plc. The
        /// set's comparer decides whether case matters.
        /// </summary>
        private string GetVariableTablePrefix(string tableName, HashSet<string> tableNames)
        {
            var v = 1;
            string newTableName;
            do
            {
                newTableName = "variable_" + v + "_" + tableName;
                v++;

            }
            while (tableNames.Contains(newTableName));

            return newTableName;
        }

        /// <summary>
        /// Inserts data into table
        /// </summary>
        /// <param name="exec"></param>
        /// <param name="variable"></param>
        private void Insert(DbExecutor exec, IVariable variable)
        {
            string extractedType = null;
            int index = 0;
            //Get name and parent based on UDT or not
            if (variable != null && variable.ArrayEnabled && variable.UdtType != null)
            {
                // TypeName gets the UDT's full name only for array variables that have a UDT.
                // Otherwise DataType is stored.
                extractedType = variable.UdtType.FullName;
            }

            if (variable != null)
            {
                // Type stays 0 when the type service knows DataType. Otherwise the built-in index
                // comes from VariableDataTypeMapper by the VariableType name. An enumeration UDT
                // overrides either case with -1.
                var typeOfVariable = variableTypeService.GetVariableTypeByName(variable.DataType);
                if (typeOfVariable == null)
                    index = (int)VariableDataTypeMapper.Mapper[variable.VariableType.ToString()];

                if (variable.UdtType != null && variable.UdtType.VarTypeName == UdtTypes.Enumeration)
                    index = -1;

                // Source gets the driver prefix back, a StringEncode of EquipmentSettingType is
                // stored as an empty string, and RetentiveEnabled is stored as an integer.
                exec.Insert(
                "variable_root", new
                {
                    id = variable.Id,
                    Name = variable.Name,
                    Source = this.GetDriverNamePrefix(variable) + variable.Source,
                    Type = index,
                    Address = variable.Address,
                    Size = GetStringVariableSize(variable),
                    InitialValue = this.GetInitialValue(variable),
                    Lower = variable.Lower,
                    Upper = variable.Upper,
                    VariableLength = variable.EnableVariableLength.ToString(),
                    StringEncode = variable.StringEncode == VariableStringEncodeTypes.EquipmentSettingType ? string.Empty : variable.StringEncode.ToString(),
                    RetentiveEnabled = Convert.ToInt32(variable.RetentiveEnabled),
                    TypeName = extractedType ?? variable.DataType,
                    Parent = variable.VariableParent,
                    FolderId = variable.FolderId,
                    DataSharing = variable.DataSharing
                });
            }
        }

        /// <summary>
        /// Used to silence Variables_CollectionChanged while a project loads. If the service cannot
        /// be resolved, this reports "not loading", so events still fire.
        /// </summary>
        private bool IsProjectLoading()
        {
            var appService = this.GetAppService();
            if (appService == null)
            {
                return false;
            }

            return appService.ProjectState == ProjectStates.Loading;
        }

        /// <summary>
        /// Core method to Load Variables from Database file
        /// </summary>
        /// <param name="connection"> Path to the database</param>
        private ObservableCollection<IVariable> LoadCore(IDbConnection connection)
        {
            // A null connection yields an empty collection.
            if (connection == null)
            {
                return new ObservableCollection<IVariable>();
            }

            VariableTypes variableType;
            DataSharing variableDataSharing;
            // The batch creates both tables when missing, adds Description to an older BT table if
            // needed, then reads every variable with its optional BT row. ORDER BY puts rows that
            // have an index_variable first, in ascending order, and rows without one last, so
            // variables come back in the order Save wrote them.
            return DbExecutor.ExecuteReader(connection,
                @"CREATE TABLE IF NOT EXISTS variable_root (
                id               INTEGER PRIMARY KEY  NOT NULL,
                Name             TEXT,
                Type             INTEGER,
                Source           TEXT,
                Address          TEXT,
                Size             INTEGER,
                InitialValue     TEXT,
                Lower            TEXT,
                Upper            TEXT,
                VariableLength   TEXT,
                StringEncode     TEXT,
                RetentiveEnabled INTEGER,
                TypeName         TEXT,
                Parent           TEXT,
                FolderId         INTEGER,
                DataSharing      INTEGER
            );

                CREATE TABLE IF NOT EXISTS BT_SPECIFIC_TABLE_VARIABLES(
                id                  INTEGER PRIMARY KEY NOT NULL,
                inputRange          BOOL,
                BaseAddressEnabled  BOOL,
                index_variable      INTEGER,
                Description         TEXT,
                FolderId        INTEGER
           );" + GetDescriptionColumAddQuery(VariableConnection) +
           "SELECT variableTable.*, inputRangeTable.*    FROM variable_root variableTable   LEFT JOIN BT_SPECIFIC_TABLE_VARIABLES inputRangeTable  ON variableTable.id=inputRangeTable.id  ORDER BY inputRangeTable.index_variable IS NULL, inputRangeTable.index_variable; ")
                .Select(r =>
                {
                    // A TypeName containing ".." is an array type, parsed by VariableHelper. Any
                    // other name goes through an enum parse, and a failed parse leaves
                    // variableType at the enum default.
                    var typeName = r["TypeName"].ToString();

                    if (typeName.Contains(".."))
                    {
                        variableType = VariableHelper.GetVariableTypeFromIsArrayString(typeName);
                    }
                    else
                    {
                        Enum.TryParse(typeName, out variableType);
                    }

                    // FolderId is read only when the row has a non-NULL FolderId column. Rows from
                    // files without that column land in folder 0.
                    var variableFolderId = Enumerable.Range(0, r.FieldCount).Any(x => r.GetName(x) == "FolderId" && !r.IsDBNull(x)) ? Convert.ToInt32(r["FolderId"].ToString(), CultureInfo.InvariantCulture) : 0;
                    // The variable is created with id 0. The stored id is applied further down,
                    // after parent linking and before the duplicate check.
                    var variable = variableFactory.CreateVariable(0, variableType, r, variableFolderId);
                    variable.Name = r["Name"].ToString();

                    variable.AdjustInitialValueOnLoading();


                    if (bool.TryParse(r["VariableLength"].ToString(), out bool tempVar) && tempVar)
                    {
                        // should call this before setting the value of array size property.
                        variable.EnableVariableLength = true;
                    }

                    if (bool.TryParse(r["BaseAddressEnabled"].ToString(), out bool tempBool) && tempBool)
                    {
                        variable.BaseAddressEnabled = true;
                    }
                    variable.SetDataType(typeName, false);

                    if (bool.TryParse(r["inputRange"].ToString(), out bool inputTemp) && inputTemp)
                    {
                        variable.InputRange = true;
                    }

                    SetVariableSize(ref variable, r);
                    // An empty Parent is passed to the lookups below as null.
                    var parentPath = r["Parent"].ToString() == string.Empty ? null : r["Parent"].ToString();
                    // For a variable in a folder, a parent whose stored path contains that
                    // folder's name is first sought by name across all folders, and otherwise only
                    // within the variable's folder. Each variable joins Folders as its row is
                    // read, so a parent is found only when its row sorted earlier.
                    if (variableFolderId != 0)
                    {
                        var folderPath = this.FindFolderById(variableFolderId)?.Name;
                        if (r["Parent"].ToString().Contains(folderPath) && GetElementByName(r["Parent"].ToString()) != null)
                        {
                            variable.Parent = this.GetElementByName(parentPath);
                            this.GetElementByName(parentPath)?.AddArrayElement(variable);
                        }
                        else
                        {
                            variable.Parent = this.FindByName(parentPath, variableFolderId);
                            this.FindByName(parentPath, variableFolderId)?.AddArrayElement(variable);
                        }
                    }
                    else
                    {
                        variable.Parent = this.FindByName(parentPath, variableFolderId);
                        this.FindByName(parentPath, variableFolderId)?.AddArrayElement(variable);
                    }

                    // The driver prefix is stripped before the source becomes either an internal
                    // value or a driver binding.
                    this.UpdateSourceProperty(variable, GetSourceValueofVariable(variable));
                    // A DataSharing value that does not parse, as in files written without that
                    // column, falls back to None.
                    if (!Enum.TryParse(r["DataSharing"].ToString(), out variableDataSharing))
                    {
                        // Migratiton Code
                        variableDataSharing = DataSharing.None;
                    }

                    variable.DataSharing = variableDataSharing;
                    variable.Comments = r["Description"]?.ToString() ?? string.Empty;
                    // Only variables with an empty VariableParent get HandleEvents switched on;
                    // array elements keep the default.
                    if (string.IsNullOrEmpty(variable.VariableParent))
                    {
                        if (variable is IVariableInternal var)
                        {
                            var.HandleEvents = true;
                        }
                    }

                    variable.Id = Convert.ToInt32(r["id"].ToString(), CultureInfo.InvariantCulture);
                    (variable as IVariableInternal)?.RevalidateProperties();

                    // A row whose id already exists in the same folder is returned but not added
                    // to Folders again, so a repeated load does not duplicate entries.
                    if (this.FindById(variable.Id, variable.FolderId) == null)
                    {
                        this.AddElement(variable);
                    }

                    return variable;
                }).ToArray().ToObservableCollection();
        }

        /// <summary>
        /// Loads the symbol folder names with their folder ids from the database file
        /// </summary>
        private Dictionary<int, string> LoadSymbolFolder(string path)
        {
            // tableNames maps each TableName to its dotted folder path. A TableName that appears
            // twice makes Dictionary.Add throw.
            var tableNames = new Dictionary<string, string>();
            Dictionary<int, string> returnTableNames = new Dictionary<int, string>();
            if (!string.IsNullOrEmpty(path))
            {
                FileName = path;
            }

            if (VariableConnection == null)
            {
                return returnTableNames;
            }

            // Rows with an empty Name are skipped. ToArray forces the Select, so the dictionary is
            // filled before the loop below reads it.
            DbExecutor.ExecuteReader(VariableConnection,
                    @"CREATE TABLE IF NOT EXISTS VariableFolderList (
                id   INTEGER PRIMARY KEY NOT NULL,
                Name TEXT,
                TableName TEXT,
                Offset INTEGER,
                Count INTEGER);

                SELECT Name, TableName from VariableFolderList where Name!=''")
                .Select(r =>
                {
                    var name = r["Name"].ToString();
                    var table = r["TableName"].ToString();
                    tableNames.Add(table, name);
                    return name;
                }).ToArray();
            // Older BT tables get their FolderId column here, before the query below filters on
            // it.
            this.AddFolderIdInTable();
            foreach (var table in tableNames)
            {
                // A symbol folder's id is taken from the BT row of one variable in its table. A
                // table with no variables, or whose BT row has no FolderId, adds no entry.
                var query = $"select FolderId from BT_SPECIFIC_TABLE_VARIABLES where id = (select id from {AddDoubleQuoteAndEscapeSequence(table.Key)} LIMIT 1) and FolderId notnull";

                foreach (var folder in DbExecutor.ExecuteReader(VariableConnection, query))
                {
                    var folerId = Convert.ToInt32(folder["FolderId"].ToString(), CultureInfo.InvariantCulture);
                    // The result is keyed by folder id, so two tables reporting the same id make
                    // Add throw.
                    returnTableNames.Add(folerId, table.Value);
                }
            }

            return returnTableNames;
        }

        /// <summary>
        /// Creates the symbol folders named by each dotted path, reusing any segment already in
        /// Folders under the same parent. The first missing segment gets the key minus the depth as
        /// its id, or the key itself when TryFindItemById already finds that id; each later missing
        /// segment takes the next id.
        /// </summary>
        private IEnumerable<IVariableFolder> LoadSymbolFolderWithVariable(Dictionary<int, string> tablenames, int folderId)
        {
            var folderList = new List<IVariableFolder>();
            if (tablenames != null && tablenames.Count() > 0)
            {
                foreach (var folder in tablenames)
                {
                    if (!string.IsNullOrWhiteSpace(folder.Value))
                    {
                        int parentId = 0;
                        var chainStarted = false;
                        // Segments are walked from the root. parentId tracks the folder that the
                        // next segment must sit under.
                        var folderHirerachy = folder.Value.Split('.');
                        var rootIndex = folderHirerachy.Count() - 1;
                        foreach (var folders in folderHirerachy)
                        {
                            var filteredFolder = Folders.FindFolderByName(folders, parentId);
                            if (filteredFolder == null)
                            {
                                // Take key 10 and path Plc.Db1.Sub with no segment present.
                                // rootIndex is 2, so Plc gets 8, Db1 9 and Sub 10, and the leaf
                                // ends up with the id stored in
                                // BT_SPECIFIC_TABLE_VARIABLES.FolderId.
                                if (!chainStarted && this.Folders.TryFindItemById(folder.Key - rootIndex, parentId) == null)
                                {
                                    folderId = folder.Key - rootIndex;
                                }
                                else if (!chainStarted)
                                {
                                    folderId = folder.Key;
                                }

                                var newFolder = new VariableFolder(scriptService, eventPublisher) { ID = folderId, IsSymbolFolder = true, ParentId = filteredFolder == null ? parentId : filteredFolder.ID };
                                newFolder.SetNameWithValidation(folders);
                                parentId = newFolder.ID;
                                // chainStarted stays set for the rest of this path, so later
                                // missing segments simply count up from here.
                                folderId++;
                                chainStarted = true;
                                Folders.AddVariableFolder(newFolder);
                                folderList.Add(newFolder);
                            }
                            else
                            {
                                // An existing segment is reused and becomes the parent of the next
                                // one.
                                parentId = filteredFolder.ID;
                            }
                        }
                    }
                }
            }

            return folderList;
        }

        /// <summary>
        /// Removes variables based on the given FolderId
        /// </summary>
        /// <param name="id"></param>
        private void RemoveFolderVariables(int id)
        {
            Folders.RemoveFolderVariable(id);
        }

        /// <summary>
        /// Saves variable Collection into database file
        /// </summary>
        /// <param name="connection">Location where variables gets saved</param>
        private void Save(IDbConnection connection, IEnumerable<IVariable> variable_list)
        {
            // A null connection saves nothing.
            if (connection == null)
            {
                return;
            }

            using (var exec = new DbExecutor(connection))
            {
                // All three tables are ensured, including the FolderId migration in Create, before
                // both variable tables are emptied and refilled in one executor.
                CreateVariableFolderList(exec);
                Create(exec);
                CreateBtSpecificProprties(exec);

                exec.ExecuteNonQuery("DELETE FROM variable_root");
                exec.ExecuteNonQuery("DELETE FROM BT_SPECIFIC_TABLE_VARIABLES");
                // index is each variable's position in the list. SaveBtSpecificProperties stores
                // it as index_variable, and LoadCore sorts by that to restore this order.
                var index = 0;
                foreach (var item in variable_list)
                {
                    Insert(exec, item);
                    SaveBtSpecificProperties(exec, item, index);
                    index++;
                }

                exec.TransactionComplete();
            }
        }

        private void SaveBtSpecificProperties(DbExecutor exec, IVariable variable, int index)
        {
            // Every variable gets a BT row, so Description and FolderId are always kept.
            // inputRange and BaseAddressEnabled are written only when BaseAddressEnabled has a
            // value and either flag is true. A negative index, as SaveSymbolVariableToFolder
            // passes, leaves index_variable out.
            if (variable.BaseAddressEnabled != null && (variable.InputRange || variable.BaseAddressEnabled.Value))
            {
                if (index >= 0)
                {
                    exec.Insert(
                        "BT_SPECIFIC_TABLE_VARIABLES",
                        new
                        {
                            id = variable.Id,
                            inputRange = variable.InputRange,
                            BaseAddressEnabled = variable.BaseAddressEnabled,
                            index_variable = index,
                            Description = variable.Comments,
                            FolderId = variable.FolderId
                        });
                }
                else
                {
                    exec.Insert(
                     "BT_SPECIFIC_TABLE_VARIABLES",
                     new
                     {
                         id = variable.Id,
                         inputRange = variable.InputRange,
                         BaseAddressEnabled = variable.BaseAddressEnabled,
                         Description = variable.Comments,
                         FolderId = variable.FolderId
                     });
                }
            }
            else if (index >= 0)
            {
                exec.Insert(
                    "BT_SPECIFIC_TABLE_VARIABLES",
                    new
                    {
                        id = variable.Id,
                        index_variable = index,
                        Description = variable.Comments,
                        FolderId = variable.FolderId
                    });
            }
            else
            {
                exec.Insert(
                   "BT_SPECIFIC_TABLE_VARIABLES",
                   new
                   {
                       id = variable.Id,
                       Description = variable.Comments,
                       FolderId = variable.FolderId
                   });
            }
        }

        /// <summary>
        /// Method to save symbol folders
        /// </summary>
        /// <param name="connection">Location where variables gets saved</param>
        /// <param name="elements">Variable List</param>
        private void SaveSymbolFolder(IDbConnection connection, IEnumerable<IVariableFolder> elements)
        {
            // A null connection changes nothing.
            if (connection == null)
            {
                return;
            }

            // Old symbol tables are dropped first. A folder's table is created again only when
            // SaveSymbolVariableToFolder runs for that folder.
            this.DeleteSymbolFolders(connection);
            using (var exec = new DbExecutor(this.VariableConnection))
            {
                CreateVariableFolderList(exec);
                exec.ExecuteNonQuery("DELETE FROM VariableFolderList");
                long maxValue;
                long minValue;

                // The root row, id 1, describes variable_root with an empty TableName and its id
                // range. Every symbol row copies the same Offset and Count until
                // SaveSymbolVariableToFolder sets each table's own.
                this.GetVariableIdRange("variable_root", out maxValue, out minValue);

                var totalCount = maxValue - minValue + 1;

                exec.Insert(
                        "VariableFolderList",
                        new { id = 1, Name = "variable_root", TableName = string.Empty, Offset = minValue, Count = totalCount });
                var index = 2;
                string getVariableTablePrefix = string.Empty, getTableName = string.Empty;

                // Holds the table names chosen in this save and compares them case-insensitively,
                // so two folders never get the same table.
                HashSet<string> tableNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in elements)
                {
                    if (item.IsSymbolFolder && !string.IsNullOrEmpty(item.Name))
                    {
                        // A top-level folder's table comes from its name, with spaces turned into
                        // underscores and trailing underscores trimmed. A nested folder's table
                        // comes from its dotted path, with spaces and dots turned into
                        // underscores. Folder "Db 1" under "Plc" gets Name "Plc.Db 1" and table
                        // variable_1_Plc_Db_1.
                        if (item.ParentId == 0)
                        {
                            getVariableTablePrefix = this.GetVariableTablePrefix(item.Name.Replace(" ", "_").TrimEnd('_'), tableNames);
                            getTableName = item.Name;
                        }
                        else
                        {
                            getTableName = GetTableName(item, elements);
                            var parentName = elements.FirstOrDefault(x => x.ID == item.ParentId);
                            getVariableTablePrefix = this.GetVariableTablePrefix(getTableName.Replace(" ", "_").Replace(".", "_"), tableNames);
                        }

                        exec.Insert(
                        "VariableFolderList",
                        new { id = index, Name = getTableName, TableName = getVariableTablePrefix, Offset = minValue, Count = totalCount });

                        tableNames.Add(getVariableTablePrefix);
                    }

                    // index counts every element, skipped ones included, so row ids follow list
                    // position starting at 2.
                    index++;
                }

                exec.TransactionComplete();
            }
        }

        private void SaveSymbolVariableToFolder(IDbConnection variableConnection, IEnumerable<IVariable> elements, string name)
        {
            // Looks up the folder's table by its dotted path. Without a row in VariableFolderList
            // nothing is written, so SaveFolder must register the folder first.
            var tablenames = DbExecutor.ExecuteScalar<string>(variableConnection, "Select TableName from VariableFolderList where Name=" + AddDoubleQuoteAndEscapeSequence(name));

            if (!string.IsNullOrWhiteSpace(tablenames))
            {
                using (DbExecutor exec = new DbExecutor(this.VariableConnection))
                {
                    this.CreateTableData(exec, tablenames);
                    // The table is recreated if SaveSymbolFolder dropped it, then emptied and
                    // refilled.
                    exec.ExecuteNonQuery("DELETE FROM " + AddDoubleQuoteAndEscapeSequence(tablenames));

                    foreach (var item in elements)
                    {
                        int index = 0;
                        // Stored names carry the folder path, such as "A.B.Speed" for Speed in
                        // folder B under A, and LoadSymbol strips it again. Parent gets the same
                        // prefix unless it already contains it.
                        var getsFolderPath = this.GetsFolderPathofVariable(item.FolderId, Folders);
                        //Get name and parent based on UDT or not
                        if (item != null)
                        {
                            var typeOfVariable = variableTypeService.GetVariableTypeByName(item.DataType);
                            if (typeOfVariable == null)
                                index = (int)VariableDataTypeMapper.Mapper[item.VariableType.ToString()];
                        }
                        // Unlike Insert, InitialValue is stored as is whatever the source, and the
                        // table has no FolderId column.
                        exec.Insert(
                            AddDoubleQuoteAndEscapeSequence(tablenames),
                            new
                            {
                                id = item.Id,
                                Name = getsFolderPath + item.Name,
                                Source = this.GetDriverNamePrefix(item) + item.Source,
                                Type = index,
                                Address = item.Address,
                                Size = GetStringVariableSize(item),
                                InitialValue = item.InitialValue,
                                Lower = item.Lower,
                                Upper = item.Upper,
                                VariableLength = item.EnableVariableLength.ToString(),
                                StringEncode = item.StringEncode == VariableStringEncodeTypes.EquipmentSettingType ? string.Empty : item.StringEncode.ToString(),
                                RetentiveEnabled = Convert.ToInt32(item.RetentiveEnabled),
                                TypeName = item.DataType,
                                Parent = (item.Parent != null && !item.VariableParent.Contains(getsFolderPath)) ? getsFolderPath + item.VariableParent : item.VariableParent,
                                DataSharing = item.DataSharing
                            });
                        // Passing -1 keeps index_variable out of the BT row.
                        this.SaveBtSpecificProperties(exec, item, -1);
                    }

                    exec.TransactionComplete();
                }

                // Once the rows are in, Count and Offset in VariableFolderList are set from this
                // table's id range. Ids 100 to 149 give Offset 100 and Count 50.
                using (DbExecutor execUpdate = new DbExecutor(this.VariableConnection))
                {
                    long maxValue;
                    long minValue;
                    this.GetVariableIdRange(tablenames, out maxValue, out minValue);
                    var totalVarCount = maxValue - minValue + 1;
                    string updateQuery = "UPDATE VariableFolderList SET Count = " + totalVarCount + " WHERE TableName = " + AddDoubleQuoteAndEscapeSequence(tablenames);
                    execUpdate.ExecuteNonQuery(updateQuery);
                    updateQuery = "UPDATE VariableFolderList SET Offset = " + minValue + " WHERE TableName = " + AddDoubleQuoteAndEscapeSequence(tablenames);
                    execUpdate.ExecuteNonQuery(updateQuery);
                    execUpdate.TransactionComplete();
                }
            }
        }

        /// <summary>
        /// Sets the size of the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="r">The record.</param>
        private void SetVariableSize(ref IVariable variable, IDataRecord r)
        {
            // Reads the Size column and converts it with the invariant culture.
            variable.Size = Convert.ToInt32(r["Size"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Variables the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Variables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The whole handler is skipped while a project loads, so a bulk load neither publishes
            // nor validates item by item.
            if (this.IsProjectLoading())
            {
                return;
            }

            EventPublisher.Publish(new VariableServiceDataChangedArgs());

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only added items that are also IVariable are validated, first on Name and
                    // then on their Properties.
                    foreach (var element in e.NewItems.OfType<IModelValidate>())
                    {
                        if (element is IVariable variable)
                        {
                            element?.Validate("Name");
                            element?.ValidatePropertiesCollection(variable.Properties);
                        }
                    }

                    break;
                // Removed items have their errors cleared. Other actions only publish the change
                // event.
                case NotifyCollectionChangedAction.Remove:
                    foreach (var element in e.OldItems.OfType<IModelValidate>())
                    {
                        element?.ClearAllErrors();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Custom Compare Class
        /// </summary>
        private class VariablesCustomComparer : IComparer
        {
            /// <summary>
            /// Orders variables by Name using ordinal comparison. If either argument is not an
            /// IVariable, the pair counts as equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (!(x is IVariable firstVariable))
                {
                    return 0;
                }

                if (!(y is IVariable secondVariable))
                {
                    return 0;
                }

                return string.Compare(firstVariable.Name, secondVariable.Name, StringComparison.Ordinal);
            }
        }
    }
}
