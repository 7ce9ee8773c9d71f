/*
 * Turns an operation log's settings into Lua source text of the form "return { ... }".
 * GenerateOperationLogLua creates an empty dictionary and has OperationLogExportData fill it from
 * the log, using keys made of a struct prefix and a member name. It renders that dictionary with
 * GetLuaString, then appends the variable text from the screen's variables generator service. The
 * private helpers turn single export properties into Lua literals: quoted enum names, raw enum
 * values, variable-reference tables or quoted paths. OperationLogExportData clears the generator's
 * registered variables, so it has to run before the variable text is appended.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.Logging;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;

namespace Bellero.DomainLayer.Services.Alarm
{
    internal class OperationLogLuaGenerator
    {
        #region Fields

        /// <summary>
        /// Resolved once in the constructor and reused by every method, both for the variables
        /// generator and for looking up variables by id.
        /// </summary>
        private ITargetService _targetService;
        /// <summary>
        /// Each prefix is joined to a member name, as in "ExportData;Enabled", to index the
        /// operation log; the names match the nested collections read as operationLog["ExportData"]
        /// and operationLog["ExportStatus"].
        /// </summary>
        private string logExportDataStructPrefix = "ExportData;";
        private string logExportStatusStructPrefix = "ExportStatus;";
        private string operationlogStructPrefix = "Operation Log;";
        #endregion
        #region Constractor
        public OperationLogLuaGenerator()
        {
            this._targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }
        #endregion
        #region Public Methods

        public string GenerateOperationLogVariables()
        {
            // What this text holds depends on the variables registered with the generator since
            // its last ClearRegisteredVariables call.
            return _targetService.ScreenService.VariablesGeneratorService.AppendOperationLogVariables();
        }


        /// <summary>
        /// Adds entries to the caller's dictionary without reassigning it; Dictionary.Add throws
        /// ArgumentException on a duplicate key, so a dictionary that already holds these keys
        /// cannot be reused. Flags become Lua "true"/"false" strings, and other values stay as
        /// objects for GetLuaString to format.
        /// </summary>
        public void OperationLogExportData(IOperationLog operationLog, ref IDictionary<string, object> propertyDictionary)
        {
            // Resets the generator's registered variables, so the text
            // GenerateOperationLogVariables appends later starts from an empty set.
            _targetService.ScreenService.VariablesGeneratorService.ClearRegisteredVariables();
            propertyDictionary.Add(Alarm.OperationLog.Keys.Enable, (operationLog[operationlogStructPrefix+"Enabled"]).ConvertBoolToLowCaseString());
            // The name is wrapped in double quotes to form a Lua string literal; it is not
            // escaped, so a quote inside the name ends the literal early.
            propertyDictionary.Add(Alarm.OperationLog.Keys.TableName, string.Format(CultureInfo.InvariantCulture, "\"{0}\"", operationLog.Name));
            propertyDictionary.Add(Alarm.OperationLog.Keys.MaxRecord, operationLog[operationlogStructPrefix + "SRAMRecords"]);
            // Overwrite is true only when WhenExceedLimit is 0. This key has no prefix, and the
            // unboxing cast throws InvalidCastException unless the value is a boxed int.
            propertyDictionary.Add(Alarm.OperationLog.Keys.Overwrite, ((int)(operationLog)["WhenExceedLimit"] == 0).ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.TouchFunction, operationLog[operationlogStructPrefix + "GraphicalObjectsWithTouchFunction"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.NavigationGesture, operationLog[operationlogStructPrefix + "ScreenChange"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.ChangeSecurityStatus, operationLog[operationlogStructPrefix + "UserLoginStatus"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.ChangeTargetDateTime, operationLog[operationlogStructPrefix + "TargetDateTimeChange"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.ChangeLanguage, operationLog[operationlogStructPrefix + "RuntimeLanguageChange"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.BootShutdownReboot, operationLog[operationlogStructPrefix + "HMIBootShutdownReboot"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.ConfigrationScreen, operationLog[operationlogStructPrefix + "HardwareConfigurationChange"].ConvertBoolToLowCaseString());
            propertyDictionary.Add(Alarm.OperationLog.Keys.TransferProject, operationLog[operationlogStructPrefix + "TransferProject"].ConvertBoolToLowCaseString());

            // Export settings go into a nested dictionary, which is added under LogExport at the
            // end so it renders as a nested Lua table.
            IDictionary<string, object> exportSelection = new Dictionary<string, object>();
            exportSelection.Add(ExportDataLog.Keys.Enable, (operationLog[logExportDataStructPrefix+ "Enabled"]).ConvertBoolToLowCaseString());
            exportSelection.Add(ExportDataLog.Keys.AddDateTime, (operationLog[logExportDataStructPrefix + "AppendDateTime"]).ConvertBoolToLowCaseString());
            exportSelection.Add(ExportDataLog.Keys.AddCheckCode, (operationLog[logExportDataStructPrefix + "DetectModification"]).ConvertBoolToLowCaseString());
            // Each optional entry is added only when the ExportData collection exists and contains
            // the property; otherwise the key is left out of the table. "WirteDataTo" must match
            // the stored property name exactly, as it does in the validator keys.
            var property = (operationLog["ExportData"] as IPropertyCollectionCore)?.GetProperty("WirteDataTo");
            if (property != null)
            {
                exportSelection.Add(ExportDataLog.Keys.Location, GetEnumNameFromProperty(property, typeof(WriteDataTo)));
            }
            var folder = (operationLog["ExportData"] as IPropertyCollectionCore)?.GetProperty("FolderName");
            if (folder != null)
            {
                exportSelection.Add(ExportDataLog.Keys.FolderName, GetVariableNameFromProperty(folder));
            }
            var outFile = (operationLog["ExportData"] as IPropertyCollectionCore)?.GetProperty("OutputFileName");
            if (outFile != null)
            {
                exportSelection.Add(ExportDataLog.Keys.FileName, GetVariableNameFromProperty(outFile));
            }
            var internalMemory = (operationLog["ExportData"] as IPropertyCollectionCore)?.GetProperty("InternalMemoryFull");
            if (internalMemory != null)
            {
                exportSelection.Add(ExportDataLog.Keys.WhenMemoryFull, GetEnumNameFromProperty(internalMemory, typeof(ExportOperationLogOperationType)));
            }
            var extMemory = (operationLog["ExportData"] as IPropertyCollectionCore)?.GetProperty("ExternalStorageFull");
            if (extMemory != null)
            {
                // Unlike Location and WhenMemoryFull, this entry holds the numeric enum value
                // rather than a quoted member name.
                exportSelection.Add(ExportDataLog.Keys.WhenNotEnoughSpace, GetEnumValueFromProperty(extMemory));
            }
            // CheckStatus comes from the ExportStatus prefix, while the entries above come from
            // ExportData.
            exportSelection.Add(ExportDataLog.Keys.CheckStatus, (operationLog[logExportStatusStructPrefix + "Enabled"]).ConvertBoolToLowCaseString());
            var saveProperty = (operationLog["ExportStatus"] as IPropertyCollectionCore)?.GetProperty("SaveStatus");
            if (saveProperty != null)
            {
                exportSelection.Add(ExportDataLog.Keys.SaveStatusVariable, GetVariableNameFromProperty(saveProperty));
            }
            var errProperty = (operationLog["ExportStatus"] as IPropertyCollectionCore)?.GetProperty("ErrorStatus");
            if (errProperty != null)
            {
                exportSelection.Add(ExportDataLog.Keys.ErrorStatusVariable, GetVariableNameFromProperty(errProperty));
            }
            propertyDictionary.Add(Alarm.OperationLog.Keys.LogExport, exportSelection);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// The output is "return {", then the rendered settings entries, then the generator's
        /// variable text, then a newline and "}".
        /// </summary>
        internal string GenerateOperationLogLua(IOperationLog operationLog)
        {
            var sb = new StringBuilder();
            sb.Append("return {");
            IDictionary<string, object> dtlDictionary = new Dictionary<string, object>();

            // This call must come before GenerateOperationLogVariables because it clears the
            // generator's registered variables.
            OperationLogExportData(operationLog, ref dtlDictionary);

            var dtlStr = dtlDictionary.GetLuaString(1);
            sb.Append(dtlStr);
            sb.Append(this.GenerateOperationLogVariables());
            sb.Append(Environment.NewLine);
            sb.Append(@"}");

            return sb.ToString();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the quoted name of the enumType member whose value equals the property's data;
        /// for example, data 1 gives "\"&lt;member 1&gt;\"". An undefined number makes Enum.GetName
        /// return null, which yields "\"\"". A null or other value type gives string.Empty.
        /// </summary>
        private object GetEnumNameFromProperty(IProperty property, Type enumType)
        {
            var propertyValue = property.Value;
            if (propertyValue != null)
            {
                if (propertyValue is Models.ScreenDesign.PropertyValues.EnumValue value)
                {
                    int intValue = Convert.ToInt32(value.Data, CultureInfo.InvariantCulture);
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", Enum.GetName(enumType, intValue));
                }
                else if (propertyValue is Models.ScreenDesign.PropertyValues.IntValue intPropertyValue)
                {
                    int intValue = Convert.ToInt32(intPropertyValue.Data, CultureInfo.InvariantCulture);
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", Enum.GetName(enumType, intValue));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks up the EnumItems entry whose Value equals the data and returns that Value, so the
        /// result is the data as an int. First throws InvalidOperationException if no item matches,
        /// and a non-EnumValue gives string.Empty.
        /// </summary>
        private object GetEnumValueFromProperty(IProperty property)
        {
            if (property.Value is EnumValue)
            {
                var value = property.Value as EnumValue;
                return value.EnumItems.Where(x => x.Value == Convert.ToInt32(value.Data, CultureInfo.InvariantCulture)).First().Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// A binding becomes a Lua table that names a variable and a property, a StringValue
        /// becomes a quoted escaped path, and an IntValue is returned unquoted. Any other value, or
        /// a binding with a different source type, returns null, and that null is stored as the
        /// entry's value.
        /// </summary>
        private object GetVariableNameFromProperty(IProperty property)
        {
            var propertyValue = property.Value as IBinding;
            if (propertyValue != null)
            {
                var expName = BindingKey.Expression;
                if (propertyValue.Source is VariableBindingSource)
                {
                    // The variable id sits under the Expression key of the source values, and the
                    // FindById result is dereferenced without a null check.
                    var Id = Convert.ToInt32(propertyValue.Source.SourceValue[expName], CultureInfo.InvariantCulture);
                    var variable = _targetService.VariableService.FindById(Id);

                    var sourceObject = propertyValue.Source.SourceValue["ObjectType"];
                    var propertyName = propertyValue.Source.SourceValue["Property"];

                    // Doubled braces produce literal braces; for example, variable "Count" with
                    // property "Value" gives { Object = {"Variables", "Count"}, Property =
                    // {"Value"} }.
                    return string.Format(CultureInfo.InvariantCulture, @"{{ Object = {{""Variables"", ""{0}""}}, Property = {{""{1}""}} }}", variable.Name, propertyName);
                }
                else if (propertyValue.Source is VariableIndirectBindingSource)
                {
                    string objectName = string.Empty;
                    List<object> siStructureOrScreenCompPropertyBindingElement = new List<object>();
                    var sourceValue = (propertyValue.Source as VariableIndirectBindingSource);

                    // For an indirect binding, the expression is parsed into a script node whose
                    // dictionary supplies ObjectName and a TargetProperty list.
                    var Id = ExpressionHelper.GetScriptNodeByExpresion(_targetService, sourceValue.ElementName).GetArrayIndirectSourceDictionary();
                    objectName = Id["ObjectName"].ToString();
                    siStructureOrScreenCompPropertyBindingElement = Id["TargetProperty"] as List<object>;

                    // Only the first target property is used; an empty list makes FirstOrDefault
                    // return null, which renders as Property = {""}.
                    return string.Format(CultureInfo.InvariantCulture, @"{{ Object = {{""Variables"", ""{0}""}}, Property = {{""{1}""}} }}", objectName, siStructureOrScreenCompPropertyBindingElement.FirstOrDefault());
                }
            }
            else if (property.Value is StringValue)
            {
                // The path is escaped by GetEscapedPath before it is placed inside double quotes.
                var fileName = DomainLayerUtilities.GetEscapedPath(Convert.ToString((property.Value as StringValue).Data, CultureInfo.InvariantCulture));
                return string.Format(CultureInfo.InvariantCulture, @"""{0}""", Convert.ToString(fileName, CultureInfo.InvariantCulture)).Trim();
            }
            else if (property.Value is IntValue)
            {
                return (property.Value as IntValue).Data;
            }
            return null;
        }
        #endregion
    }
}
