/*
 * Converts the legacy variable definitions in the service XML into variables of the current
 * variable service. Migrate first runs the variable type migration, then walks the VariableData
 * tree depth first and turns each Variable node into one 75-cell tab-separated row appended after
 * the type rows. Once all rows exist it inserts six title rows at the top and passes the whole
 * list to ImportVariables in a single call. Afterwards it switches on EnableVariableLength for
 * paths collected during the walk, and a second recursive pass over Folder nodes creates folders
 * and places variables through the variable service directly. MigrateBindings and the two logging
 * queries read the same XML and look up variables that the import has already created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.XPath;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Helpers;
using Bellero.SharedInterfaces.Interfaces;

using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

using LanreLix;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Row list and variable count are filled during Migrate and nothing here clears them.
    /// </summary>
    internal class VariableServiceMigrate : IMigrateServiceVariable
    {
        #region Fields
        private readonly IDomainLayer _domainLayer;
        
        /// <summary>
        /// Ordered lines of the import table: type rows, then variable rows, with title rows
        /// inserted at indexes 0 to 5 at the end.
        /// </summary>
        private readonly List<string> _importRows;

        /// <summary>
        /// Its Migrate must run before VariableTypeRows is read, which Migrate below ensures.
        /// </summary>
        private readonly IMigrateServiceVariableType _migrateServiceVariableType;

        private readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// Copied into the Target column of every variable row.
        /// </summary>
        private readonly string _targetName;

        private readonly IVariableServiceReader _variableServiceReader;

        /// <summary>
        /// Matches a two-number indexer such as "[3,2]", capturing 3 and 2.
        /// </summary>
        private static readonly Regex MultiDimensionArrayIndexorMatch = new Regex(
            @"\[(\d+),(\d+)\]",
            RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// Counts Variable and ChildVariable rows for the "Export Variable Number" title row.
        /// </summary>
        private int _variableCount;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Readers and the target name are resolved once here, so the locator must already hold
        /// those services when this object is built.
        /// </summary>
        public VariableServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            this._importRows = new List<string>();
            this._variableCount = 0;
            this._domainLayer = domainLayer;
            this._variableServiceReader = serviceLocator.Resolve<IVariableServiceReader>();
            this._migrateServiceVariableType = serviceLocator.Resolve<IMigrateServiceVariableType>();

            this._targetName = serviceLocator.Resolve<IProjectServiceReader>().TargetName;
            this._serviceLocator = serviceLocator;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Rewrites an indirect array reference to a default path with a proper index before the
        /// name lookup; any other name is looked up unchanged.
        /// </summary>
        public IVariable GetVariableByName(string variableName)
        {
            if (BindingHelper.IsArrayIndirect(variableName))
            {
                variableName = this._domainLayer.ProjectService.TargetService.VariableService.QueryProvider.GetDefaultArrayPathWithProperIndex(variableName, false);
            }

            return this._domainLayer.ProjectService.TargetService.VariableService.QueryProvider.FindByName(variableName);
        }

        /// <summary>
        /// Finds a Variable directly under VariableData named parentName, then its direct child
        /// Variable named childName, and returns the child's EnableLog flag. Deeper nesting is not
        /// searched, and a missing node gives false.
        /// </summary>
        public bool IsEnableChildLogging(string parentName, string childName)
        {
            bool retVal = false;
            // Both names go through ToXPathLiteral so that quotes inside a name cannot end the
            // string literal early.
            var variableData = _variableServiceReader.ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/Variables/VariableData/Variable[Property[@ID='Name']/text()=" + ToXPathLiteral(parentName) + "]/Variable[Property[@ID='Name']/text()=" + ToXPathLiteral(childName) + "]");
            if (variableData != null)
            {
                retVal  = variableData.GetBooleanValueFromProperty("EnableLog");
            }

            return retVal;          
        }

        /// Determines whether parent logging of a variable is enabled
        public bool IsEnableParentLogging(string parentName)
        {
            bool retVal = false;
            // Only top-level variables under VariableData are matched; when none is found the
            // result stays false.
            var variableData = _variableServiceReader.ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/Variables/VariableData/Variable[Property[@ID='Name']/text()=" + ToXPathLiteral(parentName) + "]");
            if (variableData != null)
            {
                retVal = variableData.GetBooleanValueFromProperty("EnableParentLogging");
            }

            return retVal;
        }
        
        public void Migrate()
        {
            // The type migration must run first, because its rows are copied below into the head
            // of the import table.
            this._migrateServiceVariableType.Migrate();

            Helper.ReportProgress(31, "Migrating Variables data...");
            var variableData = this._variableServiceReader.ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/Variables/VariableData");
            // Without a VariableData node the method returns before anything is imported,
            // including the type rows built above.
            if (variableData == null)
            {
                return;
            }
            // Full paths of variables whose VariableLength is true. The flag is applied only after
            // the import, because the variables do not exist before it.
            var variableLengthEnableList = new List<string>();

            this._importRows.AddRange(this._migrateServiceVariableType.VariableTypeRows);
            this.MigrateVariablesAndFolders(string.Empty, variableData, variableLengthEnableList);
            // Title rows are inserted last because the variable count they report is known only
            // after every row has been added.
            this.AddTitleInformation();

            this._domainLayer.ProjectService.TargetService.VariableService.ImportVariables(this._importRows, VariableDefines.COLUMN_SEPARATOR_STRING, true);
            // Must follow ImportVariables so that FindByName can see the new variables.
            this.updateVariableLength(variableLengthEnableList);
            // The second pass starts at the root with folder ID 0 and no folder name. At this
            // level it therefore skips variables and only creates folders and the variables inside
            // them.
            this.MigrateSymbolVariables(string.Empty, variableData, 0, string.Empty);
        }

        /// <summary>
        /// Selects only top-level variables whose Value property holds a Binding, and rewrites each
        /// binding on the imported variable with the same name.
        /// </summary>
        public void MigrateBindings()
        {
            Helper.ReportProgress(80, "Migrating variable bindings...");

            var bindings = this._variableServiceReader.ServiceXmlNavigator.Select("/SoImagine/Services/Variables/VariableData/Variable[Property[@ID='Value']/Binding]");
            foreach (XPathNavigator node in bindings)
            {
                string objectType = node.GetStringValueFromProperty("{Value}/Binding/{Source}/PropertyBinding/{ObjectType}");
                // A missing ObjectType and GraphicalObject sources are both skipped, matching the
                // filter applied when the rows were built.
                if (objectType !=null && objectType != "GraphicalObject")
                {
                    var migratedBinding = node.MigratePropertyBinding("Property[@ID='Value']");
                    if (migratedBinding != null)
                    {
                        string currentVariableName = node.GetStringValueFromProperty("Name");
                        // First throws if no imported variable has this name or it has no Value
                        // property, so the import must have created it.
                        this._domainLayer.ProjectService.TargetService.VariableService.Variables.First(x => x.Name == currentVariableName).
                            Properties.First(x => x.Name == "Value").Value = migratedBinding;
                        // Synchronize is called only after the binding has been assigned to the
                        // property.
                        migratedBinding.Synchronize();
                    }
                }
                
            }

            // Set even when no binding was migrated.
            this._domainLayer.ProjectService.TargetService.VariableService.IsModified = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// XPath 1.0 string literals have no escape character. The method uses single quotes when
        /// the value has none, double quotes when it has no double quote, and otherwise concat. For
        /// example a'b"c becomes concat('a',"'",'b"c'). Null gives an empty literal.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                return "''";
            }

            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }

            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Builds one line whose 75 cells line up with the header from AddTitleInformation. Cell 0
        /// is the bare row type, and each later cell is a separator followed by its value, so
        /// joining with an empty string gives rowType, tab, name, tab, and so on.
        /// </summary>
        private void AddRow(string rowType, string name, string type = "", string typeName = "", string dimensions = "", string initialValue = "", string retentiveEnable = "", string bindType = "", string bindObject = "", string bindField = "", string bindArray = "", string bindValue = "", string bindDirection = "", string bindConverter = "", string hasInputRange = "", string minValue = "", string maxValue = "", string target = "", string source = "", string addressEnabled = "", string address = "", string hasBinding = "", string variableLength = "", string numberOfBytes = "", string stringEncode = "", string dataSharing = "", string isMinusIncluded = "")
        {
            // Every cell starts as a lone separator, so columns that are never set, 25 to 72
            // (alarm, threshold, LoggingGroup and EnableLog), still appear as empty columns.
            var data = Enumerable.Repeat(VariableDefines.COLUMN_SEPARATOR_STRING, 75).ToArray();
            data[0] = rowType;
            data[1] = VariableDefines.COLUMN_SEPARATOR_STRING + name;
            data[2] = VariableDefines.COLUMN_SEPARATOR_STRING + type;
            data[3] = VariableDefines.COLUMN_SEPARATOR_STRING + typeName;
            data[4] = VariableDefines.COLUMN_SEPARATOR_STRING + dimensions;
            // Initial values of bool variables are lowercased, e.g. "True" becomes "true"; other
            // types keep their text.
            data[5] = VariableDefines.COLUMN_SEPARATOR_STRING + (type.Equals("bool", StringComparison.InvariantCultureIgnoreCase) ? initialValue.ToLower() : initialValue);
            data[6] = VariableDefines.COLUMN_SEPARATOR_STRING + retentiveEnable;


            
            data[7] = VariableDefines.COLUMN_SEPARATOR_STRING + bindType;
            data[8] = VariableDefines.COLUMN_SEPARATOR_STRING + bindObject;
            data[9] = VariableDefines.COLUMN_SEPARATOR_STRING + bindField;
            data[10] = VariableDefines.COLUMN_SEPARATOR_STRING + bindArray;
            data[11] = VariableDefines.COLUMN_SEPARATOR_STRING + bindValue;
            data[12] = VariableDefines.COLUMN_SEPARATOR_STRING + bindDirection;
            data[13] = VariableDefines.COLUMN_SEPARATOR_STRING + bindConverter;




            data[14] = VariableDefines.COLUMN_SEPARATOR_STRING + hasInputRange;
            data[15] = VariableDefines.COLUMN_SEPARATOR_STRING + minValue;
            data[16] = VariableDefines.COLUMN_SEPARATOR_STRING + maxValue;
            data[17] = VariableDefines.COLUMN_SEPARATOR_STRING + target;
            data[18] = VariableDefines.COLUMN_SEPARATOR_STRING + source;
            data[19] = VariableDefines.COLUMN_SEPARATOR_STRING + addressEnabled;
            data[20] = VariableDefines.COLUMN_SEPARATOR_STRING + address;
            data[21] = VariableDefines.COLUMN_SEPARATOR_STRING + hasBinding;
            data[22] = VariableDefines.COLUMN_SEPARATOR_STRING + variableLength;
            data[23] = VariableDefines.COLUMN_SEPARATOR_STRING + numberOfBytes;
            data[24] = VariableDefines.COLUMN_SEPARATOR_STRING + stringEncode;

            // Columns 73 and 74 are the last two header columns, DataSharing and IsMinusIncluded.
            data[73] = VariableDefines.COLUMN_SEPARATOR_STRING + dataSharing;
            data[74] = VariableDefines.COLUMN_SEPARATOR_STRING + isMinusIncluded;

            this._importRows.Add(string.Join(string.Empty, data));

            // Only Variable and ChildVariable rows count toward the total shown in the title rows.
            if (new[] { "Variable", "ChildVariable" }.Contains(rowType))
            {
                ++_variableCount;
            }
        }

        /// <summary>
        /// Each insert uses a fixed index, so the six rows end up at the top in this order: "sep=",
        /// three labels with empty values, the variable count, and the column header.
        /// </summary>
        private void AddTitleInformation()
        {
            this._importRows.Insert(0, "sep=");
            this._importRows.Insert(1, "Project Name:" + VariableDefines.COLUMN_SEPARATOR_STRING);
            this._importRows.Insert(2, "Product Version:" + VariableDefines.COLUMN_SEPARATOR_STRING);
            this._importRows.Insert(3, "Export Date/Time:" + VariableDefines.COLUMN_SEPARATOR_STRING);
            this._importRows.Insert(4, string.Format("Export Variable Number:{0}{1}", VariableDefines.COLUMN_SEPARATOR_STRING, this._variableCount));

            // The header lists 75 names separated by the column separator. Its order defines the
            // column positions that AddRow fills by index.
            this._importRows.Insert(
                5,
                string.Format(
                    "RowType{0}Name{0}Type{0}ElementType{0}Dimensions{0}InitialValue{0}RetentiveEnabled{0}BindType{0}BindObject{0}BindField{0}BindIsArray{0}BindValue{0}BindDirection{0}BindConverter{0}HasInputRange{0}MinValue{0}MaxValue{0}Target{0}Source{0}AddressEnabled{0}Address{0}HasBinding{0}VariableLength{0}NumberOfBytes{0}StringEncode{0}HasAlarm{0}AlarmType{0}HiHiThresholdState{0}HiHiThreshold{0}HiHiThresholdValue{0}HiHiThresholdDeadband{0}HiHiThresholdAlarmGroup{0}HiHiThresholdMessageMode{0}HiHiThresholdMessage{0}HiHiThresholdSeverity{0}HiHiThresholdParameter{0}HiThresholdState{0}HiThreshold{0}HiThresholdValue{0}HiThresholdDeadband{0}HiThresholdAlarmGroup{0}HiThresholdMessageMode{0}HiThresholdMessage{0}HiThresholdSeverity{0}HiThresholdParameter{0}LoThresholdState{0}LoThreshold{0}LoThresholdValue{0}LoThresholdDeadband{0}LoThresholdAlarmGroup{0}LoThresholdMessageMode{0}LoThresholdMessage{0}LoThresholdSeverity{0}LoThresholdParameter{0}LoLoThresholdState{0}LoLoThreshold{0}LoLoThresholdValue{0}LoLoThresholdDeadband{0}LoLoThresholdAlarmGroup{0}LoLoThresholdMessageMode{0}LoLoThresholdMessage{0}LoLoThresholdSeverity{0}LoLoThresholdParameter{0}ThresholdState{0}ThresholdType{0}TriggerCondition{0}ThresholdAlarmGroup{0}ThresholdMessageMode{0}ThresholdMessage{0}ThresholdSeverity{0}ThresholdParameter{0}LoggingGroup{0}EnableLog{0}DataSharing{0}IsMinusIncluded",
                    VariableDefines.COLUMN_SEPARATOR_STRING));
        }

        /// <summary>
        /// Reads one Variable node, derives the input-range bounds, binding columns, row type and
        /// full path, records variable-length paths, and appends one row.
        /// </summary>
        private void AddVariable(string path, XPathNavigator variable, List<string> variableLengthEnableList)
        {
            string type = variable.GetStringValueFromProperty("Type");
            string valueUnit = variable.GetStringValueFromProperty("ValueUnit");
            string isMinusIncluded = variable.GetStringValueFromProperty("IsMinusIncluded");

            string hasInputRange = variable.GetStringValueFromProperty("HasInputRange");
            string inputRange = variable.GetStringValueFromProperty("InputRange");
            string source = variable.GetStringValueFromProperty("Source");
            // Equipment names in Source are passed through the same renaming that
            // MigrateSymbolVariables applies.
            source = NameValidationHelper.EquipmentRenameForInvalidCharacters(source);

            string initialValue = variable.GetStringValueFromProperty("InitialValue");
            string retentiveEnabled = variable.GetStringValueFromProperty("RetentiveEnabled");
            string shareMode = variable.GetStringValueFromProperty("ShareMode");
            string quality = variable.GetStringValueFromProperty("Quality");
            string hasBinding = variable.GetStringValueFromProperty("HasBinding");

            string dataSharing = variable.GetStringValueFromProperty("DataSharing");

            var name = variable.GetStringValueFromProperty("Name");
            var variableLength = variable.GetStringValueFromProperty("VariableLength");
            var size = variable.GetStringValueFromProperty("Size");
            var address = variable.GetStringValueFromProperty("Address");
            var baseAddress = variable.GetStringValueFromProperty("BaseAddress");
            var baseAddressType = variable.GetStringValueFromProperty("BaseAddressType");

            // Input range
            var inputRangeLowerBoundId = string.Empty;
            var inputRangeUpperBoundId = string.Empty;
            // The bounds are the text before the first dot and after the last dot, so "Low.High"
            // gives "Low" and "High", while "a.b.c" gives "a" and "c". The value needs at least
            // one dot.
            if (hasInputRange.Equals("true", System.StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrWhiteSpace(inputRange))
            {
                inputRangeLowerBoundId = inputRange.Substring(0, inputRange.IndexOf('.'));
                inputRangeUpperBoundId = inputRange.Substring(inputRange.LastIndexOf('.') + 1);
            }

            // binding
            var valueBindingNode = variable.SelectSingleNode(Utility.CreatePropertyQuery(VariableDefines.Value) + "/" + VariableDefines.Binding);
            var bindType = string.Empty;
            var bindObject = string.Empty;
            var bindField = string.Empty;
            var bindArray = string.Empty;
            var bindValue = string.Empty;
            var bindDirection = string.Empty;
            var bindConverter = string.Empty;
            var sourcePropertyBindingNode = valueBindingNode == null ? null : valueBindingNode.SelectSingleNode(Utility.CreatePropertyQuery("Source") + "/" + VariableDefines.PropertyBinding);
            // Bindings to graphical objects leave all source binding columns empty.
            if (sourcePropertyBindingNode != null && sourcePropertyBindingNode.GetStringValueFromProperty("ObjectType") != "GraphicalObject")
            {
                bindType = sourcePropertyBindingNode.GetStringValueFromProperty(VariableDefines.BindType);
                bindObject = sourcePropertyBindingNode.GetStringValueFromProperty(VariableDefines.BindObject);
                // Removes "[Undefined]" and renames range members, e.g. "Tank.InputMin" becomes
                // "Tank.Min".
                bindObject = bindObject.Replace("[Undefined]", string.Empty).Replace(".InputMin", ".Min").Replace(".InputMax", ".Max");
                if (bindType == "Variable" && bindObject.Contains('.'))
                {
                    // If the first segment names an equipment of any driver, that prefix is
                    // removed once; with equipment "Eq1", "Eq1.Level.Min" becomes "Level.Min".
                    // Regex.Escape makes the dot literal, and the count of 1 leaves later repeats
                    // alone.
                    if (this._domainLayer.ProjectService.DriverService.Drivers.Any(x => x.Equipments.Any(e => e.Name == bindObject.Split('.')[0])))
                    {                        
                        Regex regex = new Regex(Regex.Escape(bindObject.Split('.')[0] + "."));
                        bindObject = regex.Replace(bindObject, "", 1);
                    }
                }

                if (bindType == "Variable")
                {
                    // Only variable bindings carry a field, mapped to the current property name.
                    bindField = Utility.MapToLatestVariablePropertyName(sourcePropertyBindingNode.GetStringValueFromProperty(VariableDefines.BindField));
                }

                bindArray = sourcePropertyBindingNode.GetStringValueFromProperty(VariableDefines.BindIsArray);
                bindValue = sourcePropertyBindingNode.GetStringValueFromProperty(VariableDefines.BindValue);
            }

            // Direction and converter are read even when the source binding was skipped above.
            bindDirection = valueBindingNode.GetStringValueFromProperty(VariableDefines.BindDirection);
            var bindConvertrPathNode = valueBindingNode == null ? null : valueBindingNode.SelectNode("{Converter}/ConverterBinding/{Name}");
            bindConverter = bindConvertrPathNode == null || bindConvertrPathNode.Value == null ? "" : bindConvertrPathNode.Value;

            // The clone is moved to the parent, so the loop's navigator stays on the variable
            // node.
            var variableToImport = variable.Clone();
            var rowType = VariableDefines.NodeVariable;
            // A Variable nested inside another Variable becomes a ChildVariable row.
            if (variableToImport.MoveToParent() && variableToImport.Name == VariableDefines.NodeVariable)
            {
                rowType = VariableDefines.ChildVariable;
            }

            // path
            path = this.GetFullPath(path, name);

            if (variableLength.Equals("true", System.StringComparison.InvariantCultureIgnoreCase))
            {
                variableLengthEnableList.Add(path);
            }

            // Type name, dimensions and string encoding stay empty. The range bounds fill MinValue
            // and MaxValue, BaseAddress fills the AddressEnabled column, and Size fills
            // NumberOfBytes.
            this.AddRow(rowType, path, type, string.Empty, string.Empty, initialValue, retentiveEnabled, bindType, bindObject, bindField, bindArray, bindValue, bindDirection, bindConverter, hasInputRange, inputRangeLowerBoundId, inputRangeUpperBoundId, this._targetName, source, baseAddress, address, hasBinding, variableLength, size, string.Empty, dataSharing, isMinusIncluded);
        }

        /// <summary>
        /// The dot is left out whenever the name contains a bracketed part anywhere, so "Motor" and
        /// "[2]" give "Motor[2]"; an empty path returns the name alone.
        /// </summary>
        private string GetFullPath(string path, string name)
        {
            if (string.IsNullOrEmpty(path))
            {
                return name;
            }

            return path + (Regex.IsMatch(name, @"\[(.*)\]") ? string.Empty : VariableDefines.NAME_SEPARATOR_STRING) + name;
        }

        /// <summary>
        /// Second pass over the XML tree. Inside a folder, each Variable node with a known type is
        /// found by full name or created under the folder, then its folder, address, source, size
        /// and data sharing are set. Every level then creates each non-empty Folder that does not
        /// yet exist and recurses into it with the new folder ID.
        /// </summary>
        private void MigrateSymbolVariables(string path, XPathNavigator variableDataNodes, int parentFolderID, string folderName)
        {
            if (!string.IsNullOrEmpty(folderName))
            {
                foreach (XPathNavigator node in variableDataNodes.Select(VariableDefines.NodeVariable))
                {
                    var variableName = node.GetStringValueFromProperty("Name");

                    var typeName = node.GetStringValueFromProperty("Type");
                    // Keeps the last dotted segment, e.g. "Lib.MyStruct" gives "MyStruct".
                    var typeShortName = typeName.Split(VariableDefines.NAME_SEPARATOR_STRING.ToCharArray()).LastOrDefault();

                    var inputName = variableName;

                    VariableTypes type;
                    // A variable is skipped only when its type is neither a VariableTypes member
                    // nor a type known by its short name.
                    if (!Enum.TryParse(typeName, out type)
                        && _domainLayer.ProjectService.VariableTypeService.GetVariableTypeByName(typeShortName) == null)
                    {
                        FileLogger.Log(System.Diagnostics.EventLogEntryType.Information, string.Format("Variable type :{0} is not existing", typeName));
                        continue;
                    }

                    if (path != string.Empty)
                    {
                        // Unlike GetFullPath, the dot is dropped here only when the name starts
                        // with '['.
                        inputName = path + (variableName.StartsWith("[") ? string.Empty : ".") + variableName;
                    }

                    var variable = this._domainLayer.ProjectService.TargetService.VariableService.GetVariableByName(inputName);

                    if (variable == null)
                    {
                        // Filter folder name from input variable name by using simple looping
                        // "Hour.SIDE_DB.TB_Timebase[3,2]" -> "Hour.SIDE_DB" + "TB_Timebase[3,2]"
                        int lastNodeLength = 0;
                        // Sums the length plus one of each segment up to and including the first
                        // one equal to folderName. With folder "SIDE_DB": 5 + 8 = 13, and
                        // Substring(13) gives "TB_Timebase[3,2]".
                        foreach (var splitName in inputName.Split('.'))
                        {
                            if (splitName == folderName)
                            {
                                lastNodeLength += splitName.Length + 1;
                                break;
                            }

                            lastNodeLength += splitName.Length + 1;
                        }
                        // If no segment matches, the sum is the length plus one, and Math.Min
                        // clamps it to an empty name.
                        var subInputName = inputName.Substring(Math.Min(lastNodeLength, inputName.Length));

                        variable = this._domainLayer.ProjectService.TargetService.VariableService.Create(typeShortName, parentFolderID, subInputName, true);
                    }

                    if(variable != null) 
                    {
                        variable.FolderId = parentFolderID;
                        variable.Address = node.GetStringValueFromProperty("Address");
                        variable.Source = NameValidationHelper.EquipmentRenameForInvalidCharacters(node.GetStringValueFromProperty("Source").Replace("[Undefined]", string.Empty));
                        var size = node.GetIntValueFromProperty(VariableDefines.Size);
                        // A STRING variable whose stored size is 0 gets size 1; any other size is
                        // copied unchanged.
                        variable.Size = type == VariableTypes.STRING && size == 0 ? 1 : size;

                        DataSharing dataSharing;
                        // DataSharing is changed only when the stored text parses as a DataSharing
                        // member.
                        if (Enum.TryParse(node.GetStringValueFromProperty("DataSharing"), out dataSharing))
                        {
                            variable.DataSharing = dataSharing;
                        }

                        // Nested variables stay in the same folder and keep the folder name; only
                        // the path grows.
                        if (node.Select(VariableDefines.NodeVariable).Count > 0)
                        {
                            var fullPath = this.GetFullPath(path, variableName);
                            this.MigrateSymbolVariables(fullPath, node, parentFolderID, folderName);
                        }
                    }
                }
            }

            foreach (XPathNavigator folderNode in variableDataNodes.Select(VariableDefines.NodeFolder))
            {
                // Folders with neither variables nor subfolders are not created.
                if (folderNode.Select(VariableDefines.NodeVariable).Count > 0 || folderNode.Select(VariableDefines.NodeFolder).Count > 0)
                {
                    folderName = NameValidationHelper.EquipmentRenameForInvalidCharacters(folderNode.GetStringValueFromProperty("Name"));

                    // An existing folder of the same name causes this folder and everything below
                    // it to be skipped.
                    if (this._domainLayer.ProjectService.TargetService.VariableService.FindFolderByName(folderName) != null)
                    {
                        FileLogger.Log(System.Diagnostics.EventLogEntryType.Information, string.Format("Folder by name:{0} is already existing", folderName));
                        continue;
                    }

                    // The returned ID becomes the parent folder for everything created in the
                    // recursive call.
                    var createdFolderID = this._domainLayer.ProjectService.TargetService.VariableService.CreateFolder(folderName, parentFolderID, true, -1, false);

                    var fullPath = this.GetFullPath(path, folderName);
                    this.MigrateSymbolVariables(fullPath, folderNode, createdFolderID, folderName);
                }
            }
        }

        /// <summary>
        /// Visits only Variable nodes, depth first, emitting a parent's row before its children's.
        /// Folder nodes are not descended here; their contents are handled by
        /// MigrateSymbolVariables.
        /// </summary>
        private void MigrateVariablesAndFolders(string path, XPathNavigator variableDataNodes, List<string> variableLengthEnableList)
        {
            foreach (XPathNavigator variable in variableDataNodes.Select(VariableDefines.NodeVariable))
            {
                this.AddVariable(path, variable, variableLengthEnableList);

                var variableName = variable.GetStringValueFromProperty("Name");
                if (variable.Select(VariableDefines.NodeVariable).Count > 0)
                {
                    var fullPath = this.GetFullPath(path, variableName);
                    this.MigrateVariablesAndFolders(fullPath, variable, variableLengthEnableList);
                }
            }
        }

        /// <summary>
        /// Paths that FindByName cannot resolve are skipped without notice.
        /// </summary>
        private void updateVariableLength(List<string> variableLengthEnableList)
        {
            foreach (string variablePath in variableLengthEnableList)
            {
                IVariable updateVariable = this._domainLayer.ProjectService.TargetService.VariableService.FindByName(variablePath);
                if (updateVariable != null)
                {
                    updateVariable.EnableVariableLength = true;
                }
            }
        }

        #endregion
    }
}
