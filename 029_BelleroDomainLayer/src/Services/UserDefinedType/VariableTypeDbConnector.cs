/*
 * Loads and saves user-defined variable types (plain, array and structure) between an in-memory
 * observable collection and a Variables.db database in a project folder, and answers id and name
 * lookups over that collection. Reading starts with LoadVariableTypes, which reads the folder list
 * and then the BT_SPECIFIC_VARIABLETYPES rows; LoadStructureType joins against that table to
 * recover element ids, and LoadArrayType fills in array details, both adding entries for names not
 * yet in the collection. New ids come from GetNextAvailableId, one above the largest id among the
 * types and their children. Saving empties the three tables and rewrites them from
 * VariableTypeCollection. The database location is whatever the last load call with a non-empty
 * path set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.DomainLayer.Interfaces.UserDefinedTypes;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Models.Variable;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Codeplex.Data;

namespace Bellero.DomainLayer.Services.UserDefinedType
{
    /// <summary>
    /// Class VariableTypeDbConnector.
    /// </summary>
    internal class VariableTypeDbConnector : IVariableTypeDbConnector, IDataService<IVariableType>
    {
        /// <summary>
        /// The connector
        /// </summary>
        private readonly IDbConnector connector;

        /// <summary>
        /// The file path
        /// </summary>
        private string filePath;
        /// <summary>
        /// Gets or sets the VariableTypeCollection  collection.
        /// </summary>
        /// <value>
        /// The VariableType.
        /// </value>
        public IVariableTypeDataModelObservableCollection VariableTypeCollection { get; private set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        private string FileName
        {
            // The getter returns the full database file path, not just the folder that was
            // assigned.
            get { return filePath; }
            // Assigning a folder stores that folder with Variables.db appended as the last path
            // segment, so callers pass the project directory, never the file itself.
            set { filePath = System.IO.Path.Combine(value, "Variables.db"); }
        }

        /// <summary>
        /// Gets the variable connection.
        /// </summary>
        /// <value>
        /// The variable connection.
        /// </value>
        private IDbConnection VariableConnection
        {
            get
            {
                // Each read of this property asks the connector again for the file currently held
                // in FileName, so a later path change is picked up by every method that uses it.
                return connector.GetConnection(FileName);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTypeDbConnector" /> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="_variableTypeFactory">The variable type factory.</param>
        /// <param name="script">The script.</param>
        /// <param name="publisher">The publisher.</param>
        /// <exception cref="System.ArgumentNullException">
        /// IDbConnector
        /// or
        /// script
        /// or
        /// publisher
        /// </exception>
        public VariableTypeDbConnector(IDbConnector connector, IVariableTypeFactory _variableTypeFactory, IScriptAccessService script, IEventPublisher publisher)
        {
            // The connector is required because every load and save goes through it; the other two
            // checked arguments are validated here as well.
            if (connector == null)
            {
                throw new ArgumentNullException("IDbConnector");
            }
            if (script == null)
            {
                throw new ArgumentNullException("script");
            }
            if (publisher == null)
            {
                throw new ArgumentNullException("publisher");
            }
            // The collection starts empty and is filled only by the load methods or AddElement;
            // all lookups and id generation run against it.
            VariableTypeCollection = new VariableTypeDataModelObservableCollection();
            variableTypeFactory = _variableTypeFactory;
            this.connector = connector;
        }

        /// <summary>
        /// Builds variable types and folders for the load methods and applies row properties to
        /// array types.
        /// </summary>
        private readonly IVariableTypeFactory variableTypeFactory;

        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void AddElement(IVariableType element)
        {
            // A null element is rejected before it can reach the collection.
            if (element == null)
            {
                throw new ArgumentNullException();
            }

            // Only the in-memory collection changes; nothing is written to the database until Save
            // runs.
            VariableTypeCollection.AddVariableType(element);
        }

        /// <summary>
        /// Creates the specified path.
        /// </summary>
        /// <param name="path_">The path.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public void Create(string path_)
        {
            // Creation through this data-service entry point is not supported and always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clears the temporary variable type tables.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void CreateVariableTypeTableTemp(IDbConnection connection)
        {
            // All three deletes run inside one executor at read-committed isolation and take
            // effect together when TransactionComplete is called.
            using (var exec = new DbExecutor(connection, IsolationLevel.ReadCommitted, '@'))
            {
                CreateBTSpecificDataTemp(exec);
                CreateArrayDataTemp(exec);
                CreateStructureDataTemp(exec);
                // Only the _temp tables are emptied here; the main variable type tables are
                // cleared by CreateVariableTypeTable during a save.
                exec.ExecuteNonQuery("DELETE FROM BT_SPECIFIC_VARIABLETYPES_temp", null, CommandType.Text);
                exec.ExecuteNonQuery("DELETE FROM datatype_array_temp", null, CommandType.Text);
                exec.ExecuteNonQuery("DELETE FROM datatype_structure_temp", null, CommandType.Text);

                // Marks the transaction complete before the executor is disposed.
                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Gets the element by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IVariableType.</returns>
        public IVariableType GetElementById(int id)
        {
            // Returns null when the collection is empty; otherwise the result is whatever the id
            // lookup puts out.
            IVariableType variableType = null;


            // Skipping the lookup on an empty collection keeps the returned value at null.
            if (VariableTypeCollection.Any())
            {
                VariableTypeCollection.TryFindVariableTypeById(id, out variableType);
            }

            return variableType;
        }

        /// <summary>
        /// Gets the element by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>IVariableType.</returns>
        public IVariableType GetElementByName(string name)
        {
            IVariableType variableType = null;

            if (VariableTypeCollection.Any())
            {
                VariableTypeCollection.TryFindVariableTypeByName(name, out variableType);
            }

            return variableType;
        }

        /// <summary>
        /// Gets the next available identifier.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetNextAvailableId()
        {
            // Ids of top-level types and of their children share one numbering, so both are
            // gathered before the maximum is taken.
            var listIds = new List<int>();

            foreach (var type in VariableTypeCollection)
            {
                listIds.Add(type.Id);
                // Structure elements carry their own ids, for example types 1 and 2 whose children
                // have ids 3 and 4 make the next id 5.
                var childIds = type.Children.Select(t => t.Id);

                if (childIds.Any())
                {
                    listIds.AddRange(childIds);
                }
            }

            // The set removes duplicate ids; GetNextUserId then returns the maximum plus one.
            return GetNextUserId(new HashSet<int>(listIds));
        }

        /// <summary>
        /// Reads the specified path.
        /// </summary>
        /// <param name="path_">The path.</param>
        /// <returns>IEnumerable&lt;IVariableType&gt;.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public IEnumerable<IVariableType> Load(string path_)
        {
            // Loading through this generic entry point is not supported; callers use the typed
            // load methods instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads the array types.
        /// </summary>
        /// <param name="path">The path.</param>
        public IEnumerable<IVariableType> LoadArrayType(string path)
        {
            IVariableType varType;
            // A null or empty path keeps the previously set database file, so later calls can omit
            // it.
            if (!string.IsNullOrEmpty(path))
            {
                FileName = path;
            }
            // Without a connection the method returns an empty collection instead of failing.
            if (VariableConnection == null)
            {
                return new ObservableCollection<IVariableType>();
            }

            // The table is created if absent so that reading a fresh database returns no rows
            // instead of an error.
            return VariableConnection.ExecuteReader(
            @"CREATE TABLE IF NOT EXISTS datatype_array (
                Name             TEXT,
                ElementTypeName  TEXT,
                ElementType      INTEGER,
                Dimensions       TEXT
                );

                 SELECT * from datatype_array")
                .Select(r =>
                {
                    // The stored Name may be a dotted full name; only its last segment becomes the
                    // type name, for example "Folder.Arr" becomes "Arr".
                    var name = GetVariableTypeFromFullName(r["Name"].ToString());

                    // The presence check uses the full stored name, and a missing type is created
                    // with the next free id before it is looked up again.
                    if (!VariableTypeCollection.Any() || !VariableTypeCollection.ContainsName(r["Name"].ToString()))
                    {
                        varType = variableTypeFactory.CreateVariableType(name, UdtTypes.Array);
                        varType.Id = GetNextAvailableId();
                        VariableTypeCollection.AddVariableType(varType);
                    }

                    // The type is always fetched back from the collection, so an existing entry is
                    // updated in place rather than replaced.
                    varType = VariableTypeCollection.FindVariableTypeByName(r["Name"].ToString());

                    // The short name is written back even onto an existing entry found by its full
                    // name.
                    varType.Name = name;

                    varType.SetElementTypeNameValue(r["ElementTypeName"].ToString(), true);

                    // The stored dimension text is passed through the type's GetValue before it is
                    // assigned to Dimensions.
                    string dataValue = varType.GetValue(r["Dimensions"].ToString());
                    varType.Dimensions = dataValue;

                    // The factory copies any remaining row values onto the array type.
                    variableTypeFactory.SetProperties(varType, r, UdtTypes.Array);

                    // ToArray runs the projection once, so the collection changes happen before
                    // the result is wrapped as an observable collection.
                    return varType;
                }).ToArray().ToObservableCollection();
        }

        /// <summary>
        /// Loads the structure types.
        /// </summary>
        /// <param name="path">The path.</param>
        public IEnumerable<IVariableType> LoadStructureType(string path)
        {
            IVariableType varType;
            // As for arrays, an empty path keeps the current database file.
            if (!string.IsNullOrEmpty(path))
            {
                FileName = path;
            }
            // A missing connection yields an empty result.
            if (VariableConnection == null)
            {
                return new ObservableCollection<IVariableType>();
            }

            // The left join pairs each element row with the BT_SPECIFIC_VARIABLETYPES row named
            // parent, dot, element, for example "Motor" and "Speed" match "Motor.Speed", which is
            // where the element's saved id comes from. That table must already exist, which
            // LoadVariableTypes ensures.
            return VariableConnection.ExecuteReader(
$@"CREATE TABLE IF NOT EXISTS datatype_structure (
                Name             TEXT,
                ElementName      TEXT,
                ElementTypeName TEXT,
                ElementType INTEGER
                );
           SELECT *
FROM datatype_structure
LEFT outer JOIN BT_SPECIFIC_VARIABLETYPES

on datatype_structure.Name || '.' || datatype_structure.ElementName = BT_SPECIFIC_VARIABLETYPES.Name")
                .Select(r =>
                {
                    // Each result row is one structure element, so the same parent name appears
                    // once per element.
                    var name = GetVariableTypeFromFullName(r["Name"].ToString());

                    // type does not exist in collection, create and add it
                    if (!VariableTypeCollection.Any() || !VariableTypeCollection.ContainsName(r["Name"].ToString()))
                    {
                        varType = variableTypeFactory.CreateVariableType(name, UdtTypes.Structure);
                        varType.Id = GetNextAvailableId();
                        VariableTypeCollection.AddVariableType(varType);
                    }

                    //Get variable type from collection
                    varType = VariableTypeCollection.FindVariableTypeByName(r["Name"].ToString());

                    //Set the name
                    varType.Name = name;

                    // Children are created lazily because a type created by the factory here or
                    // elsewhere may start without a child list.
                    if (varType.Children == null)
                    {
                        varType.Children = new ObservableCollection<IVariableType>();
                    }

                    // A new child is created for every row and added to the parent, so calling
                    // this twice on the same collection adds the elements twice.
                    var child = variableTypeFactory.CreateVariableType(r["ElementName"].ToString(), UdtTypes.StructureElement);
                    child.SetElementTypeNameValue(r["ElementTypeName"].ToString(), false);

                    // if the structure has Folder specified, it's child folder is specified
                    child.FolderId = varType.FolderId;
                    // Elements inherit the parent's symbol flag and, on the line above, its
                    // folder.
                    child.IsSymbol = varType.IsSymbol;

                    // When the result set has no ID column at all, the element gets a freshly
                    // generated id.
                    if (r.GetOrdinal("ID") == -1)
                    {
                        child.Id = GetNextAvailableId();
                    }
                    else
                    {
                        int id;
                        // An unmatched join leaves ID empty, so TryParse fails and the element's
                        // id becomes 0.
                        int.TryParse(r["ID"].ToString(), out id);
                        child.Id = id;
                    }

                    // The back reference lets the element reach its parent, and the parent's child
                    // list gets the element.
                    child.Parent = varType;
                    varType.Children.Add(child);

                    // The parent is returned once per element row, so the array can hold the same
                    // structure several times.
                    return varType;
                })
                .ToArray();
        }

        /// <summary>
        /// Gets the variableType.
        /// </summary>
        /// <param name="path">The path.</param>
        public IEnumerable<IVariableType> LoadVariableTypes(string path)
        {
            UdtTypes varTypeName;
            // An empty path keeps the current database file.
            if (!string.IsNullOrEmpty(path))
            {
                FileName = path;
            }
            // A missing connection yields an empty result without loading folders.
            if (VariableConnection == null)
            {
                return new ObservableCollection<IVariableType>();
            }


            // Zero tells LoadVarTypeFolders to keep stored folder ids unless folder_root supplies
            // a higher starting point; the value is passed by copy and stays zero here.
            long variableFolderCount = 0;
            // Folders are loaded first so that the FolderName lookups below can resolve folder
            // ids.
            LoadVarTypeFolders(variableFolderCount);

            // The connection is disposed at the end of this block, which is why the query result
            // is turned into an array before returning.
            using (var conn = VariableConnection)
            {
                // Rows are read in ascending ID order, so types enter the collection in id order.
                return conn.ExecuteReader(
                    @"CREATE TABLE IF NOT EXISTS BT_SPECIFIC_VARIABLETYPES (
                Name             TEXT,
                ID               INTEGER,
                VarTypeName      TEXT,
                FolderId        INTEGER,
                FolderName       STRING
                );

                SELECT * from BT_SPECIFIC_VARIABLETYPES ORDER BY ID ASC")
                    .Select(r =>
                    {
                        // If the text doesn't parse, varTypeName keeps the enum's default value.
                        Enum.TryParse(r["VarTypeName"].ToString(), out varTypeName);

                        // structure types will get setup with the corresponding datatype_structure
                        if (varTypeName == UdtTypes.StructureElement)
                        {
                            // Element rows are skipped here; LoadStructureType rebuilds them under
                            // their parent, and the null is filtered out below.
                            return null;
                        }

                        // Only the last dotted segment of the stored name is kept as the type
                        // name.
                        var name = GetVariableTypeFromFullName(r["Name"].ToString());
                        var varType = variableTypeFactory.CreateVariableType(name, varTypeName);

                        varType.Name = name; //this is for the observable type within the model project library

                        // The element type name is set to the variable type kind's own text, such
                        // as the name of its UdtTypes value.
                        varType.SetElementTypeNameValue(varTypeName.ToString(), true);
                        int id;
                        // Only a result that has an ID column supplies the stored id; a value that
                        // doesn't parse sets 0.
                        if (r.GetOrdinal("ID") != -1)
                        {
                            int.TryParse(r["ID"].ToString(), out id);
                            varType.Id = id;
                        }
                        // A zero id, whether stored or unparsable, is replaced with the next id
                        // not used in the collection.
                        if (varType.Id == 0)
                        {
                            varType.Id = GetNextAvailableId();
                        }
                        // A non-blank folder name marks the type as a symbol even when no loaded
                        // folder has that name, in which case FolderId is left as set by the
                        // factory.
                        if (r.GetOrdinal("FolderName") != -1)
                        {
                            var folderName = r["FolderName"].ToString();
                            IVarTypeFolder varTypeFolder;
                            VariableTypeCollection.TryFindVariableTypeFolderByName(folderName, out varTypeFolder);

                            if (varTypeFolder != null)
                            {
                                varType.FolderId = varTypeFolder.ID;
                            }
                            // A blank or missing folder name clears the symbol flag.
                            varType.IsSymbol = !string.IsNullOrWhiteSpace(folderName);
                        }

                        IVariableType existingVariableType;
                        // The duplicate check uses FullName, which can include folder parts.
                        if (VariableTypeCollection.TryFindVariableTypeByName(varType.FullName, out existingVariableType))
                        {
                            // For a name already present, the newly built object is returned but
                            // not added, and its VarTypeName is not set here.
                            return varType;
                        }
                        else
                        {
                            // VarTypeName is set only on types that enter the collection; Save
                            // later filters structures and arrays by it.
                            varType.VarTypeName = varTypeName;
                            VariableTypeCollection.AddVariableType(varType);
                            return varType;
                        }
                    })
                    .Where(t => t != null)
                    .ToArray();
            }
        }

        /// <summary>
        /// Gets the type of the variable from fully qualified structure name
        /// </summary>
        /// <param name="fullName">The full name.</param>
        /// <returns>System.String.</returns>
        private string GetVariableTypeFromFullName(string fullName)
        {
            // Empty segments are dropped, so "A..B" splits into "A" and "B", and an empty input
            // gives no segments.
            var variableName = fullName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            // Earlier segments are looked up as folders, but the result is the last segment
            // whatever those lookups find.
            for (var i = 0; i < variableName.Length; i++)
            {
                if (i != variableName.Length - 1)
                {
                    IVarTypeFolder varTypeFolder;

                    if (VariableTypeCollection.TryFindVariableTypeFolderByName(variableName[i], out varTypeFolder))
                    {
                        if (varTypeFolder != null)
                        {
                            continue;
                        }
                    }
                }

                // For "Folder.Motor" the second pass returns "Motor"; a name without dots is
                // returned as it is.
                if (i == variableName.Length - 1)
                {
                    return variableName[i];
                }
            }

            // Reached only when there are no segments, such as for an empty name or one made only
            // of dots.
            return string.Empty;
        }

        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void RemoveElement(IVariableType element)
        {
            if (element == null)
            {
                throw new ArgumentNullException();
            }

            // Only the in-memory collection changes; a later Save writes the collection without
            // the removed type.
            VariableTypeCollection.RemoveVariableType(element);
        }

        /// <summary>
        /// Saves the variable types.
        /// </summary>
        /// <param name="elements">The elements.</param>
        public void Save(IEnumerable<IVariableType> elements)
        {
            // The whole in-memory collection is written, replacing the database contents.
            SaveVariableType();
        }

        /// <summary>
        /// saves the variableType into the Variables.db.
        /// </summary>
        private void SaveVariableType()
        {
            // The filters are lazy, so they are evaluated when the save methods enumerate them,
            // after the tables are prepared.
            var structureTypes = VariableTypeCollection.Where(x => x.VarTypeName.Equals(UdtTypes.Structure));
            var arrayTypes = VariableTypeCollection.Where(x => x.VarTypeName == UdtTypes.Array);

            // Clearing comes first so the inserts below rewrite every row instead of adding
            // duplicates.
            CreateVariableTypeTable(VariableConnection);
            SaveBtSpecificProperties(VariableConnection);
            // Structures and arrays are each saved in their own transaction after the base rows.
            SaveStructureType(VariableConnection, structureTypes);
            SaveArrayType(VariableConnection, arrayTypes);
        }

        /// <summary>
        /// Create user created array table in the database.
        /// </summary>
        /// <param name="exec">The database.</param>
        private static void CreateArrayData(DbExecutor exec)
        {
            // The column layout matches the one LoadArrayType creates and reads.
            exec.ExecuteNonQuery(
                  @"CREATE TABLE IF NOT EXISTS datatype_array (
                Name             TEXT,
                ElementTypeName  TEXT,
                ElementType      INTEGER,
                Dimensions       TEXT
            );", null, CommandType.Text);
        }

        /// <summary>
        /// Create a tables to hold the VarTypes generated by the BT specific project add-on file.
        /// </summary>
        /// <param name="exec">The database.</param>
        private static void CreateBtSpecificData(DbExecutor exec)
        {
            // Each flag stays true once a matching column name has been seen.
            bool folderIdColumnExists = false;
            bool folderNameColumnExists = false;
            exec.ExecuteNonQuery(
              @"CREATE TABLE IF NOT EXISTS BT_SPECIFIC_VARIABLETYPES (
                Name             TEXT,
                ID               INTEGER,
                VarTypeName      TEXT,
                FolderId      INTEGER,
                FolderName    STRING
            );", null, CommandType.Text);


            var dataTable = exec.ExecuteReader(
                @"PRAGMA table_info(BT_SPECIFIC_VARIABLETYPES);"
              , null, CommandType.Text, CommandBehavior.Default);

            // The loop checks every column row against both names.
            foreach (IDataRecord record in dataTable)
            {
                if (folderIdColumnExists != true)
                {
                    folderIdColumnExists = (record["Name"].ToString() == "FolderId");
                }
                if (folderNameColumnExists != true)
                {
                    folderNameColumnExists = (record["Name"].ToString() == "FolderName");
                }
            }


            // A table that lacks FolderId gets it added, so later selects and inserts can name the
            // column.
            if (folderIdColumnExists != true)
            {
                exec.ExecuteNonQuery(
                                     @"ALTER TABLE BT_SPECIFIC_VARIABLETYPES ADD COLUMN
                FolderId INTEGER;", null, CommandType.Text);
            }

            // FolderName is added the same way when absent.
            if (folderNameColumnExists != true)
            {
                exec.ExecuteNonQuery(
                                     @"ALTER TABLE BT_SPECIFIC_VARIABLETYPES ADD COLUMN
                FolderName STRING;", null, CommandType.Text);
            }
        }

        /// <summary>
        /// Create user created structure table in the database.
        /// </summary>
        /// <param name="exec">The database.</param>
        private static void CreateStructureData(DbExecutor exec)
        {
            // The layout matches what LoadStructureType creates and joins on.
            exec.ExecuteNonQuery(
                  @"CREATE TABLE IF NOT EXISTS datatype_structure (
                Name             TEXT,
                ElementName      TEXT,
                ElementTypeName  TEXT,
                ElementType      INTEGER
            );", null, CommandType.Text);
        }

        /// <summary>
        /// Encodes the dimensions as a comma separated string.
        /// </summary>
        /// <param name="dimensions">Dimensions to encode</param>
        /// <returns>dimensions as string</returns>
        private static string FromDimensions(IEnumerable<IDimension> dimensions)
        {
            // Each dimension is written through its own text form.
            var sb = new StringBuilder();
            foreach (IDimension dimension in dimensions)
            {
                sb.Append(dimension);
                sb.Append(",");
            }

            // The trailing comma is trimmed, so two dimensions whose texts are A and B give "A,B",
            // and no dimensions give an empty string.
            return sb.ToString().TrimEnd(",".ToCharArray());
        }

        /// <summary>
        /// Save the array type to the database.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="arrayTypes">The array types to save.</param>
        private static void SaveArrayType(IDbConnection connection, IEnumerable<IVariableType> arrayTypes)
        {
            // A null connection skips the save without error.
            if (connection == null)
            {
                return;
            }

            // All array rows are inserted in one transaction.
            using (var exec = new DbExecutor(connection, IsolationLevel.ReadCommitted, '@'))
            {
                foreach (var arrayType in arrayTypes)
                {
                    // The full name is stored when present so loading can find the type by name;
                    // STRING elements keep their element type name, other elements store the name
                    // of their VariableTypes value, and the numeric ElementType is looked up in
                    // VariableDataTypeMapper by that name. Dimensions come from ArrayDimensions
                    // when set, otherwise from the stored Dimensions text.
                    exec.Insert("datatype_array", new
                    {
                        Name = !string.IsNullOrWhiteSpace(arrayType.FullName) ? arrayType.FullName : arrayType.Name,
                        ElementTypeName = arrayType.ElementVariableTypes == VariableTypes.STRING
                            ? arrayType.ElementTypeName : arrayType.ElementVariableTypes.ToString(),
                        ElementType =
                            (int)VariableDataTypeMapper.Mapper[
                                arrayType.ElementVariableTypes.ToString()],
                        Dimensions = arrayType.ArrayDimensions == null ? arrayType.Dimensions : FromDimensions(arrayType.ArrayDimensions)
                    });
                }

                // Marks the array inserts complete before the executor is disposed.
                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Save the structures to the database.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="structureTypes">The structure types to save.</param>
        private static void SaveStructureType(IDbConnection connection, IEnumerable<IVariableType> structureTypes)
        {
            // A null connection skips the save without error.
            if (connection == null)
            {
                return;
            }

            using (var exec = new DbExecutor(connection, IsolationLevel.ReadCommitted, '@'))
            {
                foreach (var udt in structureTypes)
                {
                    // Structures without a child list write no rows, so they have nothing in
                    // datatype_structure.
                    if (udt.Children == null)
                    {
                        continue;
                    }

                    foreach (var element in udt.Children)
                    {
                        // One row is written per element, keyed by the structure's full name, the
                        // form LoadStructureType joins on.
                        exec.Insert("datatype_structure", new
                        {
                            Name = !string.IsNullOrWhiteSpace(udt.FullName) ? udt.FullName : udt.Name,
                            ElementName = element.Name,
                            ElementTypeName = element.ElementTypeName.ToString(),
                            ElementType = (int)VariableDataTypeMapper.Mapper[element.ElementVariableTypes.ToString()]
                        });
                    }
                }

                exec.TransactionComplete();

            }
        }

        /// <summary>
        /// Called by CreateVariableTypeTableTemp; its body is empty.
        /// </summary>
        private void CreateArrayDataTemp(DbExecutor exec)
        {
        }

        /// <summary>
        /// Create a tables to hold the VarTypes generated by the BT specific project add-on file.
        /// </summary>
        /// <param name="exec">The database.</param>
        private void CreateBTSpecificDataTemp(DbExecutor exec)
        {
        }
        private void CreateStructureDataTemp(DbExecutor exec)
        {
        }

        /// <summary>
        /// Creates the variable type tables and clears their contents.
        /// </summary>
        /// <param name="variableConnection">The variable connection.</param>
        private void CreateVariableTypeTable(IDbConnection variableConnection)
        {
            // Table creation and clearing of all three tables happen in one transaction.
            using (var exec = new DbExecutor(variableConnection, IsolationLevel.ReadCommitted, '@'))
            {
                CreateBtSpecificData(exec);
                CreateArrayData(exec);
                CreateStructureData(exec);
                // Every row is deleted so the following saves write the collection from scratch.
                exec.ExecuteNonQuery("DELETE FROM BT_SPECIFIC_VARIABLETYPES", null, CommandType.Text);
                exec.ExecuteNonQuery("DELETE FROM datatype_array", null, CommandType.Text);
                exec.ExecuteNonQuery("DELETE FROM datatype_structure", null, CommandType.Text);

                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Gets the next user identifier
        /// </summary>
        /// <param name="ids">The ids</param>
        /// <returns>next user id</returns>
        private int GetNextUserId(HashSet<int> ids)
        {
            // An empty set yields 1, and the set {3, 5, 7} yields 8.
            var result = 0;
            if (ids.Count > 0)
            {
                result = ids.Max();
            }

            // Gaps in the ids are never reused; the result is always one above the maximum.
            return result + 1;
        }

        /// <summary>
        /// Fills the collection's folder list from VariableFolderList, renumbering folders when
        /// folder_root holds a positive maximum FolderId.
        /// </summary>
        private void LoadVarTypeFolders(long variableFolderCount)
        {
            using (var conn = VariableConnection)
            {
                // folder_root is consulted only when it exists; otherwise the stored folder ids
                // are kept.
                if (Common.TableExists(VariableConnection, "folder_root"))
                {
                    int folderid;
                    // A result that doesn't parse leaves folderid at 0, which keeps the stored
                    // ids.
                    int.TryParse(conn.ExecuteScalar<object>("Select MAX(FolderId) from folder_root").ToString(), out folderid);
                    if (folderid > 0)
                    {
                        // With a maximum of 4, folders read below get ids 5, 6 and so on in read
                        // order.
                        variableFolderCount = folderid + 1; //Start the numbering off after the last folder;
                    }
                }
            }

            using (var conn = VariableConnection)
            {
                // The folder table is created if absent so a fresh database simply yields no
                // folders.
                conn.ExecuteReader(
                    @"CREATE TABLE IF NOT EXISTS VariableFolderList (
		        id   INTEGER PRIMARY KEY NOT NULL,
		        Name TEXT,
		        TableName TEXT,
		        Offset INTEGER,
		        Count INTEGER);

                SELECT Name, id from VariableFolderList"
                    )
                    .Select(r =>
                    {
                        IVarTypeFolder newVarTypeFolder = null;
                        int id = 0;
                        var folderName = r["Name"].ToString();
                        // Rows with an empty name are skipped and produce a null entry.
                        if (!string.IsNullOrEmpty(folderName))
                        {
                            // A positive start value overrides the stored id and increases for
                            // each named folder.
                            if (variableFolderCount > 0)
                            {
                                id = (int)variableFolderCount;
                                variableFolderCount++;
                            }
                            else if (r.GetOrdinal("id") != -1)
                            {
                                // Otherwise the stored id is used, and a value that doesn't parse
                                // gives 0.
                                int.TryParse(r["id"].ToString(), out id);
                            }

                            newVarTypeFolder = variableTypeFactory.CreateVariableTypeFolder(folderName, id);
                            VariableTypeCollection.AddVariableTypeFolder(newVarTypeFolder);
                        }


                        // ToArray forces the projection to run, which is what adds the folders to
                        // the collection before the connection is disposed.
                        return newVarTypeFolder;
                    }).ToArray();
            }
        }


        /// <summary>
        /// Saves the variable types with their identifiers and folder names.
        /// </summary>
        /// <param name="variableConnection">The variable connection.</param>
        private void SaveBtSpecificProperties(IDbConnection variableConnection)
        {
            // The table rebuild and all inserts share one transaction.
            using (var exec = new DbExecutor(variableConnection, IsolationLevel.ReadCommitted, '@'))
            {
                // The table is rebuilt by renaming it, recreating it with Name, ID, VarTypeName
                // and FolderName, copying those four columns back and dropping the renamed copy,
                // so FolderId is not part of the rebuilt table.
                exec.ExecuteNonQuery("ALTER TABLE BT_SPECIFIC_VARIABLETYPES RENAME TO TEMP_BT_SPECIFIC_VARIABLETYPES", null, CommandType.Text);
                exec.ExecuteNonQuery(
                  @"CREATE TABLE IF NOT EXISTS BT_SPECIFIC_VARIABLETYPES (
                Name             TEXT,
                ID               INTEGER,
                VarTypeName      TEXT,

                FolderName    STRING
            );", null, CommandType.Text);
                // The copy runs after CreateVariableTypeTable has already cleared this table.
                exec.ExecuteNonQuery("INSERT into BT_SPECIFIC_VARIABLETYPES " +
                                     "SELECT Name, ID, VarTypeName, FolderName " +
                                     "FROM TEMP_BT_SPECIFIC_VARIABLETYPES", null, CommandType.Text);
                exec.ExecuteNonQuery("Drop table TEMP_BT_SPECIFIC_VARIABLETYPES", null, CommandType.Text);

                // Every type in the collection is written, whatever its kind.
                foreach (var dataType in VariableTypeCollection)
                {
                    IVarTypeFolder folder;
                    // The folder is resolved from the type's FolderId so its name can be stored;
                    // no match stores a null folder name.
                    VariableTypeCollection.TryFindVariableTypeFolderById(dataType.FolderId, out folder);

                    // The full name is preferred so loading can split out folder parts and match
                    // the name on the next load.
                    exec.Insert("BT_SPECIFIC_VARIABLETYPES", new
                    {
                        ID = dataType.Id,
                        Name = !String.IsNullOrEmpty(dataType.FullName) ? dataType.FullName : dataType.Name,
                        VarTypeName = dataType.VarTypeName,
                        FolderName = folder?.Name

                    });

                    // Structure elements get their own rows named parent, dot, element, which
                    // LoadStructureType joins on to restore element ids.
                    if (dataType.VarTypeName == UdtTypes.Structure)
                    { //save children as well


                        // Elements use the parent's folder name and are stored under their own
                        // FullName and VarTypeName.
                        foreach (var child in dataType.Children)
                        {
                            exec.Insert("BT_SPECIFIC_VARIABLETYPES", new
                            {
                                ID = child.Id,
                                Name = child.FullName,
                                VarTypeName = child.VarTypeName,
                                FolderName = folder?.Name

                            });

                        }
                    }
                }

                // Marks the rebuild and inserts complete before the executor is disposed.
                exec.TransactionComplete();
            }
        }
    }
}
