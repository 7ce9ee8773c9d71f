/*
 * Writes a project's variables and user-defined types, with their binding, folder, alarm and
 * logging-group settings, to one delimited text file meant to be opened as a spreadsheet.
 * ExportVariablesToExcel is the only public entry point: it stores its arguments in instance
 * fields that every private helper reads, so the helpers only work after that call has set them.
 * The output is a separator line, four title lines, a 76-name header row, type rows, and then one
 * row per top-level variable, each followed recursively by its children. Variable rows are built
 * field by field, with fixed-size blank blocks filling alarm positions a variable does not use,
 * and bindings are first flattened into a small dictionary by handlers chosen by source type. Any
 * exception during the export is swallowed and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services.UserDefinedTypes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Variable
{
    /// <summary>
    /// This class handles the Variable export functionality
    /// </summary>
    public class VariableExport
    {
        #region Fields

        /// <summary>
        /// The variable type services
        /// </summary>
        private IVariableTypeService _variableTypeServices;

        /// <summary>
        /// Alarm service instance
        /// </summary>
        private IAlarmService alarmService;

        /// <summary>
        /// Variable folders items 
        /// </summary>
        private IEnumerable<IVariableFolder> folders;

        /// <summary>
        /// The logging service
        /// </summary>
        private ILoggingService loggingService;

        /// <summary>
        /// targetservice instance
        /// </summary>
        private ITargetService targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

        /// <summary>
        /// This holds the target device information
        /// </summary>
        private ITargetDeviceInfo targetInfo;

        /// <summary>
        /// Variable items in variable collection
        /// </summary>
        private IEnumerable<IVariable> variables;

        /// <summary>
        /// File save type
        /// </summary>
        private Boolean txtFile;

        /// <summary>
        /// The INTERNAL
        /// </summary>
        internal const string INTERNAL = "Internal";

        #endregion Fields

        #region Methods Declaration

        /// <summary>
        /// This method exports the variables to a delimited file
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="delimiter">variable delimiter value</param>
        /// <param name="_variables">variables to export.</param>
        /// <param name="_folders">variable folders</param>
        /// <param name="_alarmService">alarm service</param>
        /// <param name="_targetInfo">target device information</param>
        /// <param name="_variableTypeService">variable type service</param>
        /// <param name="projectName">project name</param>
        /// <param name="appVersion">The application version.</param>
        /// <param name="_loggingService">The logging service.</param>
        /// <returns>true, if variables are exported to excel</returns>
        public bool ExportVariablesToExcel(string fileName, string delimiter, IEnumerable<IVariable> _variables,
            IEnumerable<IVariableFolder> _folders, IAlarmService _alarmService, ITargetDeviceInfo _targetInfo,
            IVariableTypeService _variableTypeService, string projectName, string appVersion, ILoggingService _loggingService)
        {
            // A null or empty file name returns false before any field is assigned, so the fields
            // keep whatever an earlier call left in them.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Every failure below is caught and turned into false: a missing binding key, a failed
            // cast, a non-numeric message text id, or an I/O error. The text is written to disk in
            // one call only after it is fully built, so an error while building leaves the target
            // file untouched.
            try
            {
                // txtFile turns off the ="..." wrapping in udpateAsText. A .txt target in any
                // letter case gets raw MinValue, MaxValue and Address values, and any other
                // extension gets the formula form. Path.GetExtension includes the dot, so
                // "vars.TXT" gives ".TXT" and matches.
                this.txtFile = Path.GetExtension(fileName).Equals(".txt", StringComparison.CurrentCultureIgnoreCase);
                // The arguments go into fields because the helpers read them from there rather
                // than taking parameters. Each call overwrites all of them, so the helpers always
                // see the latest export's data and services.
                this.variables = _variables;
                this.folders = _folders;
                this.alarmService = _alarmService;
                this.targetInfo = _targetInfo;
                this._variableTypeServices = _variableTypeService;
                this.loggingService = _loggingService;

                // The whole file is assembled in memory first and written once at the end.
                StringBuilder variableLines = new StringBuilder();
                // Excel reads a first line of the form sep=; as the field separator, so the file
                // opens split into columns whatever delimiter is chosen. This line is written even
                // when variables is null, and in that case it is the whole file.
                variableLines.AppendLine("sep=" + delimiter);

                // With no variable sequence, the title, header, type rows and variable rows are
                // all left out, yet the export still writes the file and reports true.
                if (variables != null)
                {
                    // The count covers the full top-level sequence, which includes items
                    // AddVariableItems later skips because they name a VariableParent; Count()
                    // also enumerates the sequence once more.
                    this.AddTitleInfo(ref variableLines, delimiter, variables.Count(), projectName, appVersion);

                    // The header row has no line end of its own; the AppendLine that follows
                    // closes it.
                    this.AddColumnHeaderInfo(delimiter, variableLines);

                    variableLines.AppendLine();

                    // Type rows are written before any variable row. AddUdtItems casts the service
                    // to the concrete VariableTypeService; with any other implementation the cast
                    // gives null, the call throws, and the export returns false.
                    this.AddUdtItems(this.variables, ref variableLines, delimiter, _variableTypeService);

                    // Starts the recursive pass with isParent left at true, so top-level rows get
                    // the Variable row type and a filled Type column.
                    this.AddVariableItems(this.variables, ref variableLines, delimiter);
                }

                // File.WriteAllText replaces an existing file and, with no encoding argument,
                // writes UTF-8 without a byte order mark.
                File.WriteAllText(fileName, variableLines.ToString());

                return true;
            }
            catch (Exception)
            {
                // The exception itself is discarded; the caller learns only that the export
                // failed.
                return false;
            }
        }

        /// <summary>
        /// This method adds Alarm columns to the string builder
        /// </summary>
        /// <param name="variableLines">String builder to which alarm data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="boolAlarm">Bool Alarm list</param>
        /// <param name="levelAlarms">Level alarm list</param>
        /// <param name="itemVariable">Variable Item</param>
        private void AddAlarmColumns(StringBuilder variableLines, string delimiter,
            List<IBoolAlarm> boolAlarm, List<ILevelAlarm> levelAlarms, IVariable itemVariable)
        {
            // A null list counts as empty here, because a lifted comparison such as null > 0 is
            // false. HasAlarm is TRUE when at least one level or bool alarm exists.
            if ((levelAlarms?.Count > 0) || (boolAlarm?.Count > 0))
            {
                variableLines.Append("TRUE" + delimiter);
            }
            else
            {
                variableLines.Append(string.Empty + delimiter);
            }

            // AlarmType holds Limit only when level alarms exist, so a variable with only a bool
            // alarm leaves this field empty.
            if (levelAlarms?.Count > 0)
            {
                variableLines.Append("Limit" + delimiter);
            }
            else
            {
                variableLines.Append(string.Empty + delimiter);
            }

            // With level alarms, the four level blocks are written first in HiHi, Hi, Lo, LoLo
            // order, and the eight threshold fields follow.
            if (levelAlarms?.Count > 0)
            {
                this.AddLevelAlarm(levelAlarms, variableLines, delimiter);
                // An empty bool list fills the eight threshold fields with blanks. A null list
                // matches neither branch and writes no threshold fields, but AddVariableItems
                // always passes non-null lists.
                if ((boolAlarm != null) && (boolAlarm.Count == 0))
                {
                    for (int i = 0; i < 8; i++)
                    {
                        variableLines.Append(string.Empty + delimiter);
                    }
                }
                else if (boolAlarm?.Count > 0)
                {
                    // The level blocks are already written, so only the bool alarm's Threshold
                    // columns are taken from the bool alarm output.
                    StringBuilder boolLines = new StringBuilder();
                    // AddBoolAlarm always writes four blank level blocks ahead of the bool fields,
                    // so its output goes into a separate builder and that prefix is cut off below.
                    this.AddBoolAlarm(boolLines, delimiter, boolAlarm);
                    // The prefix length is measured by writing the same four blank blocks with the
                    // same delimiter, so the cut stays correct for a delimiter of any length.
                    StringBuilder blankLines = new StringBuilder();
                    for (int i = 0; i < 4; i++)
                    {
                        this.AddBlankColumns(blankLines, delimiter);
                    }

                    // Worked example with delimiter ",": one blank block is eight "," plus
                    // "Direct,", which is 15 characters, so four blocks are 60. The text from
                    // index 60 to the end, which holds only the bool alarm's threshold fields, is
                    // appended.
                    variableLines.Append(boolLines.ToString(blankLines.Length, boolLines.Length - blankLines.Length));
                }
            }
            else if ((boolAlarm != null) && (boolAlarm.Count > 0))
            {
                // With only a bool alarm, AddBoolAlarm writes the blank level blocks itself and
                // then the threshold fields.
                this.AddBoolAlarm(variableLines, delimiter, boolAlarm);
            }
            else
            {
                // Reached only when both lists are empty or null; it writes eight blank fields.
                for (int i = 0; i < 8; i++)
                {
                    variableLines.Append(string.Empty + delimiter);
                }
            }
        }

        /// <summary>
        /// This method adds level alarm data to string builder
        /// </summary>
        /// <param name="alarmType">Alarm type whose data is added</param>
        /// <param name="levelAlarmSeq">Level alarm list</param>
        /// <param name="variableLines">Variable lines to which the level alarm data is added</param>
        /// <param name="delimiter">Delimiter to used to differ the data present within the file</param>
        private void AddAlarmDataToStringBuilder(AlarmType alarmType, List<ILevelAlarm> levelAlarmSeq, StringBuilder variableLines, string delimiter)
        {
            // Only the first alarm of the requested type is used, so further alarms of the same
            // type on one variable are not exported. When nothing matches, or there are no level
            // alarms at all, the nine-field blank block keeps the following fields in place.
            if ((levelAlarmSeq != null) && levelAlarmSeq.Any())
            {
                var levelAlarmData = levelAlarmSeq.FirstOrDefault(x => x.AlarmType == alarmType);
                if (levelAlarmData != null)
                {
                    this.AddLevelAlarmColumns(variableLines, delimiter, levelAlarmData);
                }
                else
                {
                    this.AddBlankColumns(variableLines, delimiter);
                }
            }
            else
            {
                this.AddBlankColumns(variableLines, delimiter);
            }
        }

        /// <summary>
        /// This method adds blank alarm threshold columns
        /// </summary>
        /// <param name="variableLines">variable lines</param>
        /// <param name="delimiter">Delimiter value</param>
        private void AddBlankColumns(StringBuilder variableLines, string delimiter)
        {
            // Writes nine fields, the width of one level block in the header (State through
            // Parameter). Direct is the sixth field, the MessageMode position of a level block, so
            // an unused block still shows a message mode. AddAlarmColumns measures the bool alarm
            // prefix with this same method, so changing the field count here changes both the
            // output and that measurement.
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);

            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append("Direct" + delimiter);
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);
        }

        /// <summary>
        /// This method adds Bool alarm columns to the string builder
        /// </summary>
        /// <param name="variableLines">String builder to which alarm data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="boolAlarm">Bool Alarm list</param>
        private void AddBoolAlarm(StringBuilder variableLines, string delimiter, List<IBoolAlarm> boolAlarm)
        {
            // Four blank level blocks (36 fields) fill the HiHi, Hi, Lo and Lolo positions,
            // because a bool alarm has no level thresholds. AddAlarmColumns strips them again when
            // level blocks were already written.
            this.AddBlankColumns(variableLines, delimiter);
            this.AddBlankColumns(variableLines, delimiter);
            this.AddBlankColumns(variableLines, delimiter);
            this.AddBlankColumns(variableLines, delimiter);

            // Only the first bool alarm is exported. Callers pass a non-empty list here; with an
            // empty one, FirstOrDefault returns null and the next line throws.
            var boolAlarmData = boolAlarm.FirstOrDefault();
            // Both State and Condition come from IsOnTrigger: true gives Enabled and WhenHigh, and
            // false gives Disable and WhenLow.
            variableLines.Append((boolAlarmData.IsOnTrigger ? "Enabled" : "Disable") + delimiter);
            variableLines.Append(boolAlarmData.AlarmType + delimiter);

            variableLines.Append((boolAlarmData.IsOnTrigger ? "WhenHigh" : "WhenLow") + delimiter);

            // The group is looked up by ModelId against the alarm's AlarmGroupId, and a null
            // AlarmGroups collection gives null here. When no group matches, no group field is
            // written.
            var availableAlarmData = this.alarmService.AlarmGroups?.FirstOrDefault(a => a.ModelId == boolAlarmData.AlarmGroupId);
            if (availableAlarmData != null)
            {
                variableLines.Append(availableAlarmData.Name + delimiter);
            }

            // Any text id other than -1 means the message is bound to a language text, so the mode
            // is Language Text followed by the id. Otherwise the mode is Direct followed by the
            // literal message.
            var textID = this.GetAlarmMessageBindingTextId(boolAlarmData);
            if (textID != -1)
            {
                variableLines.Append("Language Text" + delimiter);
                variableLines.Append(textID + delimiter);
            }
            else
            {
                variableLines.Append("Direct" + delimiter);
                // A null Message object makes the null-conditional yield null, which concatenation
                // writes as an empty field.
                variableLines.Append(boolAlarmData.Message?.Message + delimiter);
            }

            // Severity and Parameter close the threshold fields, which run State, Type, Condition,
            // AlarmGroup, MessageMode, Message, Severity, Parameter.
            variableLines.Append(boolAlarmData.Severity + delimiter);
            variableLines.Append(boolAlarmData.Parameter + delimiter);
        }

        /// <summary>
        /// Adds the column header information.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="sb">The sb.</param>
        private void AddColumnHeaderInfo(string delimiter, StringBuilder sb)
        {
            // The header order here is the layout contract for variable rows. AddVariableItems and
            // AddCommonColumns write their fields in exactly this order, so a header added or
            // moved here needs the matching change in those writers.
            VariableImportData importData = new VariableImportData();

            // The first eight names cover identity and storage: row type, name, type, element
            // type, dimensions, initial value, retentive flag and the dotted folder path.
            sb.Append("RowType" + delimiter);
            sb.Append("Name" + delimiter);
            sb.Append("Type" + delimiter);
            sb.Append("ElementType" + delimiter);
            sb.Append("Dimensions" + delimiter);
            sb.Append("InitialValue" + delimiter);
            sb.Append("RetentiveEnabled" + delimiter);
            sb.Append("FolderName" + delimiter);

            // Ten binding and range columns follow. BindIsArray, BindValue and HasInputRange are
            // always written empty, and MinValue and MaxValue take the variable's Lower and Upper.
            sb.Append("BindType" + delimiter);
            sb.Append("BindObject" + delimiter);
            sb.Append("BindField" + delimiter);
            sb.Append("BindIsArray" + delimiter);
            sb.Append("BindValue" + delimiter);
            sb.Append("BindDirection" + delimiter);
            sb.Append("BindConverter" + delimiter);
            sb.Append("HasInputRange" + delimiter);
            sb.Append("MinValue" + delimiter);
            sb.Append("MaxValue" + delimiter);

            // Target receives the model display name of the target device, which is the same for
            // every row.
            sb.Append("Target" + delimiter);
            sb.Append("Source" + delimiter);
            sb.Append("AddressEnabled" + delimiter);
            sb.Append("Address" + delimiter);
            sb.Append("HasBinding" + delimiter);

            sb.Append("VariableLength" + delimiter);
            sb.Append("NumberOfBytes" + delimiter);
            sb.Append("StringEncode" + delimiter);

            // From here on: two alarm summary columns, four nine-column level blocks, and one
            // eight-column threshold block that holds the bool alarm.
            sb.Append("HasAlarm" + delimiter);
            sb.Append("AlarmType" + delimiter);
            sb.Append("HiHiThresholdState" + delimiter);
            sb.Append("HiHiThreshold" + delimiter);
            sb.Append("HiHiThresholdValue" + delimiter);
            sb.Append("HiHiThresholdDeadBand" + delimiter);
            sb.Append("HiHiThresholdAlarmGroup" + delimiter);
            sb.Append("HiHiThresholdMessageMode" + delimiter);
            sb.Append("HiHiThresholdMessage" + delimiter);
            sb.Append("HiHiThresholdSeverity" + delimiter);
            sb.Append("HiHiThresholdParameter" + delimiter);

            sb.Append("HiThresholdState" + delimiter);
            sb.Append("HiThreshold" + delimiter);
            sb.Append("HiThresholdValue" + delimiter);
            sb.Append("HiThresholdDeadBand" + delimiter);
            sb.Append("HiThresholdAlarmGroup" + delimiter);
            sb.Append("HiThresholdMessageMode" + delimiter);
            sb.Append("HiThresholdMessage" + delimiter);
            sb.Append("HiThresholdSeverity" + delimiter);
            sb.Append("HiThresholdParameter" + delimiter);

            sb.Append("LoThresholdState" + delimiter);
            sb.Append("LoThreshold" + delimiter);
            sb.Append("LoThresholdValue" + delimiter);
            sb.Append("LoThresholdDeadBand" + delimiter);
            sb.Append("LoThresholdAlarmGroup" + delimiter);
            sb.Append("LoThresholdMessageMode" + delimiter);
            sb.Append("LoThresholdMessage" + delimiter);
            sb.Append("LoThresholdSeverity" + delimiter);
            sb.Append("LoThresholdParameter" + delimiter);

            sb.Append("LoloThresholdState" + delimiter);
            sb.Append("LoloThreshold" + delimiter);
            sb.Append("LoloThresholdValue" + delimiter);
            sb.Append("LoloThresholdDeadBand" + delimiter);
            sb.Append("LoloThresholdAlarmGroup" + delimiter);
            sb.Append("LoloThresholdMessageMode" + delimiter);
            sb.Append("LoloThresholdMessage" + delimiter);
            sb.Append("LoloThresholdSeverity" + delimiter);
            sb.Append("LoloThresholdParameter" + delimiter);

            sb.Append("ThresholdState" + delimiter);
            sb.Append("ThresholdType" + delimiter);
            sb.Append("ThresholdCondition" + delimiter);
            sb.Append("ThresholdAlarmGroup" + delimiter);
            sb.Append("ThresholdMessageMode" + delimiter);
            sb.Append("ThresholdMessage" + delimiter);
            sb.Append("ThresholdSeverity" + delimiter);
            sb.Append("ThresholdParameter" + delimiter);

            // DataSharing, LoggingGroup and Comments follow the alarm columns on every variable
            // row.
            sb.Append("DataSharing" + delimiter);
            sb.Append("LoggingGroup" + delimiter); 
            sb.Append("Comments" + delimiter);

            // AlarmGroupId is the 76th and last header name. A variable row writes zero, one or
            // two ids here, depending on which alarm kinds it has.
            sb.Append("AlarmGroupId" + delimiter);
        }

        /// <summary>
        /// This method adds Common columns to the string builder
        /// </summary>
        /// <param name="variableLines">String builder to which alarm data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="item">Variable item object</param>
        /// <param name="folderName">Variable Folder name.</param>
        private void AddCommonColumns(StringBuilder variableLines, string delimiter, IVariable item, string folderName)
        {
            // Empty ElementType field; AddVariableItems has already written RowType, Name and Type
            // before this call.
            variableLines.Append(string.Empty + delimiter);

            // A null UdtType yields null, which string concatenation turns into an empty field.
            variableLines.Append(item.UdtType?.Dimensions + delimiter);

            variableLines.Append(item.InitialValue + delimiter);
            variableLines.Append(item.RetentiveEnabled.ToString() + delimiter);
            // folderName is the dotted path from GetfolderName, for example A.B.C, or empty when
            // the variable's folder id matches no folder.
            variableLines.Append(folderName + delimiter);

            // Update Variable Binding Data
            IDictionary<string, object> bindingDictionary = this.GetVariableBindingDictionary(item);
            // The indexer needs all five keys. A binding whose source matches no handler leaves
            // BindType, BindObject and BindField out, so the indexer throws KeyNotFoundException
            // and the whole export returns false.
            variableLines.Append(bindingDictionary["BindType"] + delimiter);
            variableLines.Append(bindingDictionary["BindObject"] + delimiter);
            variableLines.Append(bindingDictionary["BindField"] + delimiter);
            // BindIsArray and BindValue are always written empty.
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(string.Empty + delimiter);
            variableLines.Append(bindingDictionary["BindDirection"] + delimiter);
            variableLines.Append(bindingDictionary["BindConverter"] + delimiter);
            // HasInputRange is left empty; the two range bounds follow in text form.
            variableLines.Append(string.Empty + delimiter);
            // Lower and Upper go through udpateAsText, so a spreadsheet keeps them as typed text
            // instead of reformatting them as numbers.
            this.udpateAsText(variableLines, delimiter, item.Lower);
            this.udpateAsText(variableLines, delimiter, item.Upper);


            // A null targetInfo gives an empty Target field.
            variableLines.Append(this.targetInfo?.ModelDisplayName + delimiter);
            variableLines.Append(item.Source + delimiter);
            // A null BaseAddressEnabled is written as False, so this field only ever holds True or
            // False.
            variableLines.Append(item.BaseAddressEnabled.HasValue ? (item.BaseAddressEnabled.Value ? "True" + delimiter : "False" + delimiter) : "False" + delimiter);

            this.UpdateDeviceAddress(variableLines, delimiter, item);

            // HasBinding is the literal False on every row, whatever was written in the Bind
            // fields.
            variableLines.Append("False" + delimiter);
            variableLines.Append(item.EnableVariableLength.ToString() + delimiter);
            // NumberOfBytes carries Size only for STRING and WSTRING variables. Every other type
            // gets an empty field, but its delimiter is still written.
            variableLines.Append(((item.VariableType == VariableTypes.STRING) ? (item.Size + delimiter) : ((item.VariableType == VariableTypes.WSTRING) ? (item.Size + delimiter) : (delimiter))));
            // StringEncode is always empty.
            variableLines.Append(string.Empty + delimiter);
        }

        /// <summary>
        /// This method adds Level alarm columns to the string builder
        /// </summary>
        /// <param name="variableLines">String builder to which alarm data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="levelAlarmSeq">Level Alarm sequence</param>
        private void AddLevelAlarm(List<ILevelAlarm> levelAlarmSeq, StringBuilder variableLines, string delimiter)
        {
            // The order HiHi, Hi, Lo, LoLo must match the header blocks. Each call writes either
            // the alarm's fields or a blank block, so all four positions are always filled.
            this.AddAlarmDataToStringBuilder(AlarmType.HiHi, levelAlarmSeq, variableLines, delimiter);
            this.AddAlarmDataToStringBuilder(AlarmType.Hi, levelAlarmSeq, variableLines, delimiter);
            this.AddAlarmDataToStringBuilder(AlarmType.Lo, levelAlarmSeq, variableLines, delimiter);
            this.AddAlarmDataToStringBuilder(AlarmType.LoLo, levelAlarmSeq, variableLines, delimiter);
        }

        /// <summary>
        ///  This method adds Level alarm columns to the string builder
        /// </summary>
        /// <param name="variableLines">String builder to which alarm data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="levelAlarm">Level alarm data</param>
        private void AddLevelAlarmColumns(StringBuilder variableLines, string delimiter, ILevelAlarm levelAlarm)
        {
            // State is always Enabled, because only existing alarms reach here. Level and Deadband
            // fill the Value and DeadBand fields.
            variableLines.Append("Enabled" + delimiter);
            variableLines.Append(levelAlarm.AlarmType + delimiter);
            variableLines.Append(levelAlarm.Level + delimiter);
            variableLines.Append(levelAlarm.Deadband + delimiter);

            // AlarmGroups must not be null here. The group field is written only when a group's
            // ModelId equals the alarm's AlarmGroupId.
            var availableAlarmData = this.alarmService.AlarmGroups.FirstOrDefault(a => a.ModelId == levelAlarm.AlarmGroupId);
            if (availableAlarmData != null)
            {
                variableLines.Append(availableAlarmData.Name + delimiter);
            }

            // Same message rule as for bool alarms: a bound language text gives Language Text plus
            // the id, and otherwise Direct plus the Message property's value read through the
            // Properties indexer.
            var textID = this.GetAlarmMessageBindingTextId(levelAlarm);
            if (textID != -1)
            {
                variableLines.Append("Language Text" + delimiter);
                variableLines.Append(textID + delimiter);
            }
            else
            {
                variableLines.Append("Direct" + delimiter);
                variableLines.Append(levelAlarm.Properties["Message"] + delimiter);
            }

            // Severity and Parameter end the nine-field level block.
            variableLines.Append(levelAlarm.Severity + delimiter);
            variableLines.Append(levelAlarm.Parameter + delimiter);
        }

        /// <summary>
        /// This method adds Title Informations to the string builder
        /// </summary>
        /// <param name="sb">String builder to which the title data needs to be added</param>
        /// <param name="delimiter">Data delimiter</param>
        /// <param name="count">Variable count</param>
        /// <param name="projectName">project name</param>
        /// <param name="appVersion">The application version.</param>
        private void AddTitleInfo(ref StringBuilder sb, string delimiter, int count, string projectName, string appVersion)
        {
            // Each title line holds a label and a value separated by the delimiter, so they land
            // in two cells.
            sb.AppendLine("Project Name:" + delimiter + projectName);
            sb.AppendLine("Product Version:" + delimiter + appVersion);
            // The timestamp is local time from DateTime.Now, formatted with the invariant culture
            // so its layout does not follow the user's regional settings.
            sb.AppendLine("Export Date/Time" + delimiter + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.AppendLine("Export Variable Number:" + delimiter + count);
        }

        /// <summary>
        /// Adds the UDT items.
        /// </summary>
        /// <param name="variablesData">The variables data.</param>
        /// <param name="variableLines">The variable lines.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="_variableTypeService">The variable type service.</param>
        private void AddUdtItems(IEnumerable<IVariable> variablesData, ref StringBuilder variableLines, string delimiter, IVariableTypeService _variableTypeService)
        {
            // GetUserDefinedVariableTypes is called on the concrete VariableTypeService. The as
            // cast returns null for any other IVariableTypeService, and the call then throws a
            // NullReferenceException, which is caught in ExportVariablesToExcel.
            var udtTypes = (_variableTypeService as VariableTypeService).GetUserDefinedVariableTypes();

            foreach (var udtType in udtTypes)
            {
                string rowType = string.Empty;
                // A null entry ends the whole type section with return, so no type after it is
                // written. The variable rows still follow, because the caller carries on.
                if (udtType == null)
                {
                    return;
                }

                // Only array and structure types get the UDT row type. Other types start their row
                // with an empty first column.
                if ((udtType.VarTypeName == Interface.UdtTypes.Array) || (udtType.VarTypeName == Interface.UdtTypes.Structure))
                {
                    // RowType.VariableType.ToString() writes the enum member's name.
                    rowType = RowType.VariableType.ToString();
                }

                variableLines.Append(rowType + delimiter);

                // The type is fetched again by name through the field set in
                // ExportVariablesToExcel, which holds the same service as the parameter. A null
                // result throws on the lines that follow.
                IVariableType variableType = _variableTypeServices.GetVariableTypeByName(udtType.FullName);

                // A type row has only five fields (RowType, Name, Type, ElementType, Dimensions)
                // and is not padded to the full header width.
                variableLines.Append(udtType.FullName + delimiter);

                variableLines.Append(variableType.VarTypeName + delimiter);
                variableLines.Append(variableType.ElementTypeName + delimiter);
                variableLines.Append(variableType.Dimensions + delimiter);

                // A structure with children gets one extra line per member: StructureElement, the
                // member's full name, an empty Type and its element type name. Arrays get no
                // member lines.
                if ((udtType.VarTypeName == Interface.UdtTypes.Structure) && udtType.Children?.Count > 0)
                {
                    foreach (IVariableType child in udtType.Children)
                    {
                        // AppendLine first closes the previous line, either the structure's own
                        // row or the prior member, so each member starts a new line after its
                        // structure.
                        variableLines.AppendLine();
                        variableLines.Append(RowType.StructureElement + delimiter);
                        variableLines.Append(child.FullName + delimiter);
                        variableLines.Append(string.Empty + delimiter);
                        variableLines.Append(child.ElementTypeName + delimiter);
                    }
                }

                // Closes the last line written for this type, whether that is the type row itself
                // or its final member.
                variableLines.AppendLine();
            }
        }

        /// <summary>
        /// This method adds the variable rows, with their children, to the string builder
        /// </summary>
        /// <param name="varItems">Variables to add</param>
        /// <param name="variableLines">String builder</param>
        /// <param name="delimiter">delimiter value</param>
        /// <param name="isParent">Check for parent items</param>
        private void AddVariableItems(IEnumerable<IVariable> varItems, ref StringBuilder variableLines, string delimiter, bool isParent = true)
        {
            // Each call handles one level of the tree. Children are written right after their
            // parent by calling this method again with isParent false, so a parent's whole subtree
            // comes before its next sibling.
            foreach (IVariable item in varItems)
            {
                string rowType = isParent ? RowType.Variable.ToString() : RowType.ChildVariable.ToString();

                // Folders are matched by ID, and only the first match is used below.
                List<IVariableFolder> folderModel = this.folders.Where(fItem => fItem.ID == item.FolderId).ToList();

                string folderName = string.Empty;
                List<IBoolAlarm> boolAlarmData = new List<IBoolAlarm>();
                List<ILevelAlarm> levelAlarmData = new List<ILevelAlarm>();
                // The alarm lists are filled before the skip check, so the alarm scan runs even
                // for items that are then skipped.
                this.CreateAlarmModel(boolAlarmData, levelAlarmData, item);

                if (folderModel.Count > 0)
                {
                    folderName = this.GetfolderName(this.folders, folderModel[0]);
                }

                // At the top level, items that name a VariableParent are left out. Child rows come
                // only from recursion over a parent's Children, where this check does not apply.
                if (isParent && !string.IsNullOrEmpty(item.VariableParent))
                {
                    continue;
                }

                variableLines.Append(rowType + delimiter);
                variableLines.Append(item.Name + delimiter);

                // Only top-level rows carry a Type: the UDT name when UdtType is set, and DataType
                // otherwise. Child rows leave it empty.
                if (isParent)
                {
                    if (item.UdtType != null)
                    {
                        variableLines.Append(item.UdtType.Name + delimiter);
                    }
                    else
                    {
                        variableLines.Append(item.DataType + delimiter);
                    }
                }
                else
                {
                    variableLines.Append(string.Empty + delimiter);
                }

                this.AddCommonColumns(variableLines, delimiter, item, folderName);

                // Both paths write 46 alarm fields in the same layout: HasAlarm, AlarmType, four
                // nine-field level blocks and one eight-field threshold block.
                if ((boolAlarmData.Count > 0) || (levelAlarmData.Count > 0))
                {
                    this.AddAlarmColumns(variableLines, delimiter, boolAlarmData, levelAlarmData, item);
                }
                else
                {
                    // Blank HasAlarm and AlarmType fields.
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);

                    // Four blank level blocks, the same ones AddBoolAlarm writes as its prefix.
                    this.AddBlankColumns(variableLines, delimiter);
                    this.AddBlankColumns(variableLines, delimiter);
                    this.AddBlankColumns(variableLines, delimiter);
                    this.AddBlankColumns(variableLines, delimiter);

                    // The eight threshold fields are written one by one, because AddBlankColumns
                    // always writes nine. Direct lands in the sixth of the eight.
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append("Direct" + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                    variableLines.Append(string.Empty + delimiter);
                }
                
                // DataSharing is written as it is. Comments is passed through QuoteField, so a
                // free-text comment holding the delimiter or a line break stays inside one field.
                variableLines.Append(item.DataSharing + delimiter);
                this.AddLoggingGroupInformation(variableLines, item, delimiter);
                // Convert.ToString returns an empty string for a null Comments, so the field stays
                // empty.
                variableLines.Append(QuoteField(Convert.ToString(item.Comments, CultureInfo.InvariantCulture), delimiter) + delimiter);

                // Each alarm kind present adds the group id of its first alarm. A variable with
                // both kinds gets two fields, bool first, and one with neither gets none.
                if ((boolAlarmData != null) && (boolAlarmData.Count > 0))
                {
                    variableLines.Append(boolAlarmData.FirstOrDefault()?.AlarmGroupId.ToString(CultureInfo.InvariantCulture) + delimiter);
                }

                if ((levelAlarmData != null) && (levelAlarmData.Count > 0))
                {
                    variableLines.Append(levelAlarmData.FirstOrDefault()?.AlarmGroupId.ToString(CultureInfo.InvariantCulture) + delimiter);
                }

                // Ends this row before any child rows, so each child starts on its own line.
                variableLines.AppendLine();

                if (item.Children?.Count > 0)
                {
                    this.AddVariableItems(item.Children, ref variableLines, delimiter, false);
                }
            }
        }

        /// <summary>
        /// Creates the alarm model.
        /// </summary>
        /// <param name="boolAlarmData">The bool alarm data.</param>
        /// <param name="levelAlarmData">The level alarm data.</param>
        /// <param name="item">The item.</param>
        private void CreateAlarmModel(List<IBoolAlarm> boolAlarmData, List<ILevelAlarm> levelAlarmData, IVariable item)
        {
            // Without an alarm service or its groups, both lists stay empty and the row gets blank
            // alarm fields.
            if (this.alarmService?.AlarmGroups != null)
            {
                // Alarms are gathered from every group in group order. Later steps use only the
                // first alarm of each kind, or the first of each level type.
                foreach (var alarms in this.alarmService.AlarmGroups.Select(a => a.Alarms))
                {
                    // Each alarm's variable name is passed through Common.TrimSuffix with ".Value"
                    // and then compared exactly with the variable's FullName.
                    var alarmsOfVariable = alarms
                            .Where(a => (Common.TrimSuffix(a.VariableName, ".Value")) == item.FullName).ToList();

                    // Filtering uses the concrete BoolAlarm and LevelAlarm classes, so alarms of
                    // any other class are not exported.
                    boolAlarmData.AddRange(alarmsOfVariable.OfType<BoolAlarm>());

                    levelAlarmData.AddRange(alarmsOfVariable.OfType<LevelAlarm>());
                }
            }
        }

        /// <summary>
        /// This method adds alarm data to bindingSource
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding information</param>
        private void GetAlarmBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            // The subtypes are checked in this order and the first match wins. An alarm source
            // that matches none adds no keys, and AddCommonColumns then fails on the missing
            // BindType.
            IAlarmBindingSource bindingSource = binding.Source as IAlarmBindingSource;

            if (bindingSource is IAllAlarmsBindingSource)
            {
                this.GetAllAlarmBindingData(bindingData, binding);
            }
            else if (bindingSource is IAlarmGroupBindingSource)
            {
                this.GetAlarmGroupBindingData(bindingData, binding);
            }
            else if (bindingSource is IAlarmRecordBindingSource)
            {
                this.GetAlarmRecordBindingData(bindingData, binding);
            }
            else if (bindingSource is IOperationLogBindingSource)
            {
                // The operation-log handler reads the source through the general
                // IAlarmBindingSource interface.
                this.GetOperationLogBindingData(bindingData, binding);
            }
        }

        /// <summary>
        /// This method adds alarm items to BindingSource
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetAlarmGroupBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            // Group bindings export the source object's name and the source property's name, each
            // as an empty string when missing.
            IAlarmGroupBindingSource bindingSource = binding.Source as IAlarmGroupBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            // BindType is written as the binding's Type value, converted later by string
            // concatenation.
            bindingData.Add("BindType", binding.Type);

            if (bindingSource.SourceObject != null)
            {
                bindingData.Add("BindObject", bindingSource.SourceObject.Name);
            }
            else
            {
                bindingData.Add("BindObject", string.Empty);
            }

            if (bindingSource.SourceProperty != null)
            {
                bindingData.Add("BindField", bindingSource.SourceProperty.Name);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method gets the alarm message biding text ID
        /// </summary>
        /// <param name="alarm">Alarm object</param>
        /// <returns>textID</returns>
        private int GetAlarmMessageBindingTextId(IAlarm alarm)
        {
            // Only a property named exactly Message counts, compared case-sensitively. A null
            // Properties collection leads to -1.
            IProperty messageProp = alarm.Properties?.FirstOrDefault(prop => prop.Name == "Message");
            if (messageProp != null)
            {
                IBinding messageBinding = messageProp.Value as IBinding;
                if (messageBinding != null)
                {
                    // The id is read from the source's Expression entry with the invariant
                    // culture. A value that is not an integer throws FormatException, which ends
                    // the export with false.
                    return Convert.ToInt32(messageBinding.Source.SourceValue["Expression"], CultureInfo.InvariantCulture);
                }
            }
            // -1 marks "no language text binding", and callers turn it into Direct mode.
            return -1;
        }

        /// <summary>
        /// This method adds alarm items to BindingSource
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetAlarmRecordBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IAlarmRecordBindingSource bindingSource = binding.Source as IAlarmRecordBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);

            if (bindingSource.SourceObject != null)
            {
                // BindObject is ElementName with every occurrence of "." plus the property name
                // removed. For example, ElementName Rec.State with property State gives Rec;
                // without a property, the ElementName is kept whole.
                string searchObject = bindingSource.SourceProperty != null ? bindingSource.ElementName.Replace("." + bindingSource.SourceProperty.Name, string.Empty) : bindingSource.ElementName;
                bindingData.Add("BindObject", searchObject);
            }
            else
            {
                bindingData.Add("BindObject", string.Empty);
            }

            if (bindingSource.SourceProperty != null)
            {
                bindingData.Add("BindField", bindingSource.SourceProperty.Name);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method adds alarm items to BindingSource
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetAllAlarmBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IAllAlarmsBindingSource bindingSource = binding.Source as IAllAlarmsBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);

            string searchObject = string.Empty;

            if (bindingSource.SourceValue != null)
            {
                // BindObject comes from the Name entry of SourceValue; a null entry makes ToString
                // throw.
                searchObject = bindingSource.SourceValue["Name"].ToString();
                bindingData.Add("BindObject", searchObject);
            }
            else
            {
                bindingData.Add("BindObject", string.Empty);
            }

            // BindField is written when a SourceProperty exists or IsAlarmPropertyValid returns
            // true. It is ElementName with the name and its dot removed, so Name Grp and
            // ElementName Grp.Count give Count. If SourceValue was null, searchObject is empty and
            // every dot in ElementName is removed.
            if ((bindingSource.SourceProperty != null) || bindingSource.IsAlarmPropertyValid())
            {
                searchObject = bindingSource.ElementName.Replace(searchObject + ".", string.Empty);
                bindingData.Add("BindField", searchObject);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="variableFolder">The variable folder.</param>
        /// <param name="previousValue">The previous value.</param>
        /// <returns>string</returns>
        private string GetfolderName(IEnumerable<IVariableFolder> items, IVariableFolder variableFolder, string previousValue = null)
        {
            // previousValue carries the path built so far from the child side, and each call puts
            // its own folder name in front.
            string folderName = string.Empty;
            if (variableFolder != null)
            {
                // Example: folder C under B under A, where A has ParentId 0. The first call gives
                // C, the next gives B.C and the last gives A.B.C.
                folderName = string.IsNullOrWhiteSpace(previousValue) ? variableFolder.Name : variableFolder.Name + "." + previousValue;

                // A ParentId of 0 or less marks a root folder and stops the recursion.
                if (variableFolder.ParentId > 0)
                {
                    // A ParentId that matches no folder passes null to the next call, which
                    // returns an empty string, so the whole path comes out empty rather than
                    // partial.
                    IVariableFolder parentFolder = items.FirstOrDefault(x => x.ID == variableFolder.ParentId);
                    folderName = this.GetfolderName(items, parentFolder, folderName);
                }
            }

            return folderName;
        }

        /// <summary>
        /// This method adds alarm items to BindingSource
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetOperationLogBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IAlarmBindingSource bindingSource = binding.Source as IAlarmBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);

            // BindObject is the source object's name, or empty when there is none.
            string searchObject = bindingSource.SourceObject != null ? bindingSource.SourceObject.Name : string.Empty;

            bindingData.Add("BindObject", searchObject);

            if (bindingSource.SourceProperty != null)
            {
                // The object name and its dot are stripped from ElementName, so Log and Log.Text
                // give Text. With an empty object name, every dot is removed.
                searchObject = bindingSource.ElementName.Replace(searchObject + ".", string.Empty);
                bindingData.Add("BindField", searchObject);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method adds RecipeControl bindings to Variable excel
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetRecipeControlBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IRecipeControlBindingSource bindingSource = binding.Source as IRecipeControlBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            // Recipe control bindings export the source object and property names directly, each
            // empty when missing.
            bindingData.Add("BindType", binding.Type);
            if (bindingSource.SourceObject != null)
            {
                bindingData.Add("BindObject", bindingSource.SourceObject.Name);
            }
            else
            {
                bindingData.Add("BindObject", string.Empty);
            }

            if (bindingSource.SourceProperty != null)
            {
                bindingData.Add("BindField", bindingSource.SourceProperty.Name);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method adds RecipeIngredient bindings to Variable excel
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetRecipeIngredientBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IRecipeIngredientBindingSource bindingSource = binding.Source as IRecipeIngredientBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);
            if (bindingSource.SourceObject != null)
            {
                // Same rule as for alarm record bindings: Recipe1.Sugar with property Sugar gives
                // the object Recipe1.
                string searchObject = bindingSource.SourceProperty != null ? bindingSource.ElementName.Replace("." + bindingSource.SourceProperty.Name, string.Empty) : bindingSource.ElementName;
                bindingData.Add("BindObject", searchObject);
            }
            else
            {
                bindingData.Add("BindObject", string.Empty);
            }

            if (bindingSource.SourceProperty != null)
            {
                bindingData.Add("BindField", bindingSource.SourceProperty.Name);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method adds target bindings to Variable excel
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetTargetBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            ITargetBindingSource bindingSource = binding.Source as ITargetBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);

            // SourceValue is read without a null check, so a target binding needs a SourceValue
            // with a Name entry; otherwise the export ends with false.
            string searchObject = bindingSource.SourceValue["Name"].ToString();
            bindingData.Add("BindObject", searchObject);

            if (bindingSource.SourceProperty != null)
            {
                // Name PLC1 with ElementName PLC1.Status gives BindField Status.
                searchObject = bindingSource.ElementName.Replace(searchObject + ".", string.Empty);
                bindingData.Add("BindField", searchObject);
            }
            else
            {
                bindingData.Add("BindField", string.Empty);
            }
        }

        /// <summary>
        /// This method adds variable bindings to Variable excel
        /// </summary>
        /// <param name="bindingData">Variable Binding dictionary instance</param>
        /// <param name="binding">Binding Information</param>
        private void GetVariableBindingData(IDictionary<string, object> bindingData, IBinding binding)
        {
            IVariableBindingSource bindingSource = binding.Source as IVariableBindingSource;
            if (bindingSource == null)
            {
                return;
            }

            bindingData.Add("BindType", binding.Type);

            bool isArrayObject = false;
            string searchObject = string.Empty;

            if (bindingSource.SourceValue != null)
            {
                // When SourceValue marks the binding as indirect array access, the Expression
                // entry replaces the source object as the origin of both the object and the field.
                bindingSource.SourceValue.TryGetValue("IsArrayIndirect", out bool isArrayIndirect);

                if (isArrayIndirect)
                {
                    isArrayObject = true;
                    bindingSource.SourceValue.TryGetValue("Expression", out searchObject);
                }
            }

            string bindObject = string.Empty;
            // A direct binding takes the FullName of its source object, which is null when that
            // object is not an IVariable. Otherwise VariableName is read from SourceValue, and
            // bindObject stays empty when SourceValue is null.
            if ((bindingSource.SourceObject != null) && !isArrayObject)
            {
                searchObject = (bindingSource.SourceObject as IVariable)?.FullName;
                bindObject = searchObject;
            }
            else
            {
                bindingSource.SourceValue?.TryGetValue("VariableName", out bindObject);
            }

            if (isArrayObject)
            {
                // The fallback to the Expression applies only when the VariableName lookup left
                // null; an empty string is kept as it is.
                bindObject = bindObject ?? searchObject;
                // Example with bindObject null and Expression Line.Speed.Max: the last dotted
                // segment is dropped, so BindObject becomes Line.Speed.
                string[] arraySearchObject = bindObject.Split('.');
                bindObject = string.Join(".", arraySearchObject.Take(arraySearchObject.Length - 1));
            }

            bindingData.Add("BindObject", bindObject);

            string bindField = string.Empty;
            // A direct binding takes its field from SourceProperty, or else from the Property
            // entry of SourceValue.
            if (bindingSource.SourceProperty != null)
            {
                bindField = bindingSource.SourceProperty.Name;
            }
            else
            {
                bindingSource.SourceValue?.TryGetValue("Property", out bindField);
            }

            if (isArrayObject)
            {
                // For array bindings this overrides the field with the last segment of the
                // Expression, so Line.Speed.Max gives Max.
                bindField = searchObject.Split('.').LastOrDefault();
            }

            bindingData.Add("BindField", bindField);
        }

        /// <summary>
        /// This method gets binding details from selected variable
        /// </summary>
        /// <param name="item">Variable object</param>
        /// <returns>IDictionary object with bindingData</returns>
        private IDictionary<string, object> GetVariableBindingDictionary(IVariable item)
        {
            // Collects the five Bind values one row needs; AddCommonColumns reads all five keys.
            IDictionary<string, object> bindingDictionary = new Dictionary<string, object>();

            // Only a property named exactly Value is read, and only when its Value is an IBinding;
            // anything else counts as unbound.
            IBinding valueProperty = item.Properties?.OfType<IProperty>().FirstOrDefault(x => x.Name.Equals("Value"))?.Value as IBinding;

            if ((valueProperty != null) && (valueProperty.Source != null))
            {
                // The first source interface that matches picks the handler, so a source
                // implementing several is handled by the earliest in this chain. A source matching
                // none gets only the direction and converter keys.
                if (valueProperty.Source is IAlarmBindingSource)
                {
                    this.GetAlarmBindingData(bindingDictionary, valueProperty);
                }
                else if (valueProperty.Source is IRecipeControlBindingSource)
                {
                    this.GetRecipeControlBindingData(bindingDictionary, valueProperty);
                }
                else if (valueProperty.Source is IRecipeIngredientBindingSource)
                {
                    this.GetRecipeIngredientBindingData(bindingDictionary, valueProperty);
                }
                else if (valueProperty.Source is ITargetBindingSource)
                {
                    this.GetTargetBindingData(bindingDictionary, valueProperty);
                }
                else if (valueProperty.Source is IVariableBindingSource)
                {
                    this.GetVariableBindingData(bindingDictionary, valueProperty);
                }

                // TwoWay is written as Both, and any other mode as its enum name, for example
                // OneWay.
                bindingDictionary.Add("BindDirection", valueProperty.Mode == BindingMode.TwoWay ? "Both" : valueProperty.Mode.ToString());

                // BindConverter holds the converter's ElementName when ConverterSource is an
                // IConverterBindingSource, and is empty otherwise.
                if (valueProperty.ConverterSource is IConverterBindingSource converterSource)
                {
                    bindingDictionary.Add("BindConverter", converterSource.ElementName);
                }
                else
                {
                    bindingDictionary.Add("BindConverter", string.Empty);
                }
            }
            else
            {
                // Unbound variables get all five keys with empty values, so AddCommonColumns can
                // read them without checks.
                bindingDictionary.Add("BindType", string.Empty);
                bindingDictionary.Add("BindObject", string.Empty);
                bindingDictionary.Add("BindField", string.Empty);
                bindingDictionary.Add("BindDirection", string.Empty);
                bindingDictionary.Add("BindConverter", string.Empty);
            }

            return bindingDictionary;
        }

        /// <summary>
        /// Udpates as text.
        /// </summary>
        /// <param name="variableLines">The variable lines.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="data">The data.</param>
        private void udpateAsText(StringBuilder variableLines, string delimiter, string data)
        {
            // Except for .txt exports, a non-blank value is written as the formula ="value", which
            // spreadsheets display as text, so leading zeros survive. For example, 0010 with
            // delimiter "," becomes ="0010",. Blank values and all .txt values are written as they
            // are.
            if (!this.txtFile && !string.IsNullOrWhiteSpace(data))
            {
                variableLines.Append(string.Format(CultureInfo.CurrentCulture, "=\"{0}\"", data)).Append(delimiter);
            }
            else
            {
                variableLines.Append(data).Append(delimiter);
            }
        }

        /// <summary>
        /// Updates the device address.
        /// </summary>
        /// <param name="variableLines">The variable lines.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="item">The item.</param>
        private void UpdateDeviceAddress(StringBuilder variableLines, string delimiter, IVariable item)
        {
            // The address gets the same text form as the range bounds, so addresses that look like
            // numbers are not reformatted.
            this.udpateAsText(variableLines, delimiter, item.Address);
        }
        #endregion Methods Declaration

        /// <summary>
        /// Adds the logging group information.
        /// </summary>
        /// <param name="variableLines">The variable lines.</param>
        /// <param name="item">The item.</param>
        /// <param name="delimiter">The delimiter.</param>
        private void AddLoggingGroupInformation(StringBuilder variableLines, IVariable item, string delimiter)
        {
            // Builds a comma-separated list of every logging group that records this variable.
            // Record names are matched the same way as alarm names: Common.TrimSuffix with
            // ".Value", then compared with FullName.
            StringBuilder logginggroupData = new StringBuilder();
            // The logging groups are fetched again for every variable row. A null service or no
            // groups gives an empty field.
            IEnumerable<ILoggingGroup> loggingGroup = this.loggingService?.GetLoggingGroups();
            if ((loggingGroup != null) && loggingGroup.Any())
            {
                foreach (ILoggingGroup group in loggingGroup)
                {
                    var isExist = group.LoggingRecords.FirstOrDefault(x => Common.TrimSuffix(x.VariableName, ".Value") == item.FullName);
                    if (isExist != null)
                    {
                        logginggroupData.Append(group.Name).Append(",");
                    }
                }

                if (logginggroupData.Length > 0)
                {
                    // Drops the trailing comma left by the loop, so "Fast,Hourly," becomes
                    // "Fast,Hourly".
                    logginggroupData.Length--;
                }
            }

            // The list is always joined with commas, whatever the delimiter. With delimiter "," it
            // contains the delimiter, so QuoteField wraps "Fast,Hourly" in quotes; with ";" it is
            // written bare.
            variableLines.Append(QuoteField(logginggroupData.ToString(), delimiter) + delimiter);
        }

        /// <summary>
        /// Wraps a field in quotes when it holds the delimiter or a line break.
        /// </summary>
        /// <param name="value">The field value.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>The field, quoted when needed</returns>
        private static string QuoteField(string value, string delimiter)
        {
            // Uses the usual CSV quoting: the field is wrapped in double quotes and inner quotes
            // are doubled, so say "hi", now with delimiter "," becomes "say ""hi"", now". Null or
            // empty values, and values with no delimiter or line break, come back unchanged. With
            // an empty delimiter, only CR and LF trigger quoting.
            if (!string.IsNullOrEmpty(value) &&
                ((!string.IsNullOrEmpty(delimiter) && value.Contains(delimiter)) || value.Contains("\r") || value.Contains("\n")))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }
    }
}
