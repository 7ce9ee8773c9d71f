/*
 * Turns parsed script invocation nodes for concatenation, content changes, data display, logging,
 * dates, debug output, delays, exports, external devices and file management into nested
 * dictionaries that describe a target object and a method or value. Most builders read the call's
 * arguments positionally from the node's second child. Each argument is taken either as plain text
 * via ToString, or by unwrapping its first inner node through GetSourceDictionary and
 * TOAHelper.GetTargetData. Missing or unparsable arguments fall back to defaults instead of
 * failing, so a short argument list still yields a dictionary. The date builders return a
 * ConstantValue of Unix time instead of a method call, and the concat builder registers an
 * expression with the node's expression service and refers to it by id.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;

    /// <summary>
    /// Represents nodes representing methods.
    /// </summary>
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        /// <summary>
        /// Gets dictionary of data to concat ExpressionData.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExpressionData</returns>
        private static IDictionary<string, object> GetConcatSourceDictionary(ScriptNode node)
        {
            // Both operands are needed, so the second child must hold at least two arguments;
            // otherwise an empty dictionary is returned and no expression is registered.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                // Each operand is converted only if it is a ScriptNode; a non-ScriptNode operand
                // yields null, which is passed on to TOAHelper.GetExpressionData unchanged.
                var firstOperand = node.Children[1].Children[0].As<ScriptNode>()?.GetSourceDictionary();
                var secondOperand = node.Children[1].Children[1].As<ScriptNode>()?.GetSourceDictionary();
                // The lambda joins the two operand texts with two dots, so operands rendered as
                // "A" and "B" give "A..B".
                var expressionData = TOAHelper.GetExpressionData(firstOperand, secondOperand, (x, y) => $"{x}..{y}");
                // The registration goes through the instance's expressionService, so a node that
                // is not an InvocationExpressionNode, or one with no service, leaves expressionId
                // null while the dictionary is still built.
                var expressionId = (node as InvocationExpressionNode)?.expressionService?.RegisterExpression(expressionData);

                // The result points at the registered expression rather than embedding it: Object
                // is the path Expressions then the id, and Property selects its ResultValue.
                return new Dictionary<string, object>()
                       {
                           { "Object", new List<object> { "Expressions", expressionId } },
                           { "Property", new List<object> { "ResultValue" } }
                       };
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets dictionary of data to setContentId in ContentChange script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ContentChange</returns>
        private static IDictionary<string, object> GetContentChangeSourceDictionary(ScriptNode node)
        {
            object contentId = null;
            // With no argument, contentId stays null and the returned dictionary still calls
            // setContentId, with a null Value.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var targetNodeAsScript = node.Children[1].Children[0].As<ScriptNode>();
                // The argument node itself is not converted; its first child is, and
                // TOAHelper.GetTargetData reduces that child's source dictionary to the value
                // passed to setContentId.
                contentId = TOAHelper.GetTargetData(targetNodeAsScript?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "ContentChange" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "setContentId" },
                               { "Value", contentId }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to setDataDisplayBaseMode in DataDisplay script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for DataDisplay</returns>
        private static IDictionary<string, object> GetDataDisplaySourceDictionary(ScriptNode node)
        {
            // Starts as empty rather than null so the Container path always holds a string, even
            // when no argument is given.
            string modeName = string.Empty;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var targetNodeAsScript = node.Children[1].Children[0].As<ScriptNode>();
                // Unlike the content-change builder, the inner node's text is used directly as the
                // container name, not converted through GetSourceDictionary.
                modeName = targetNodeAsScript?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            // The mode name is part of the Object path, Container then the name, and the
            // ModeChange method carries no value of its own.
            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Container", modeName } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "ModeChange" }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to record in Logging script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for Logging</returns>
        private static IDictionary<string, object> GetDataLoggingSourceDictionary(ScriptNode node)
        {
            var group = string.Empty;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // The whole argument node's text becomes the group, with no unwrapping of an inner
                // child as in the builders above.
                group = node.Children[1].Children[0].ToString();
            }

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Logging" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Record" },
                               { "Group", group }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary holding the unix time of the given date and time.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for the date and time value</returns>
        private static IDictionary<string, object> GetDateAndTimeSourceDictionary(ScriptNode node)
        {
            // Six arguments (year, month, day, hour, minute, second) are required; with fewer, an
            // empty dictionary without ConstantValue is returned.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 5)
            {
                // The null-coalescing defaults only apply when ToString returns null; non-numeric
                // text is handled by the TryParse fallbacks below.
                var year = node.Children[1]?.Children[0]?.ToString() ?? "1970";
                var month = node.Children[1]?.Children[1]?.ToString() ?? "1";
                var day = node.Children[1]?.Children[2]?.ToString() ?? "1";
                var hour = node.Children[1]?.Children[3]?.ToString() ?? "0";
                var minute = node.Children[1]?.Children[4]?.ToString() ?? "0";
                var second = node.Children[1]?.Children[5]?.ToString() ?? "0";
                int yearInt = 1970;
                int monthInt = 1;
                int dayInt = 1;
                int hourInt = 0;
                int minuteInt = 0;
                int secondInt = 0;
                // int.TryParse sets its output to 0 on failure, so the explicit reset matters:
                // month text "abc" parses to 0, is reset to 1, and the DateTime stays
                // constructible.
                if (!int.TryParse(year, out yearInt)) { yearInt = 1970; }
                if (!int.TryParse(month, out monthInt)) { monthInt = 1; }
                if (!int.TryParse(day, out dayInt)) { dayInt = 1; }
                if (!int.TryParse(hour, out hourInt)) { hourInt = 0; }
                if (!int.TryParse(minute, out minuteInt)) { minuteInt = 0; }
                if (!int.TryParse(second, out secondInt)) { secondInt = 0; }

                // Only unparsable text falls back to a default; a parsed but out-of-range number,
                // such as month 13 or hour 25, makes the DateTime constructor throw
                // ArgumentOutOfRangeException.
                var unixValue = UnixTime.ToUnixTime(new DateTime(yearInt, monthInt, dayInt, hourInt, minuteInt, secondInt));

                // The date becomes a constant, so no script object or method is named in this
                // dictionary.
                return new Dictionary<string, object>()
                       {
                           { "ConstantValue", unixValue }
                       };
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets dictionary holding the unix time of the given date.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for the date value</returns>
        private static IDictionary<string, object> GetDateSourceDictionary(ScriptNode node)
        {
            // Three arguments (year, month, day) are required; the time of day is always midnight
            // because the three-argument DateTime constructor is used.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                var year = node.Children[1]?.Children[0]?.ToString() ?? "1970";
                var month = node.Children[1]?.Children[1]?.ToString() ?? "1";
                var day = node.Children[1]?.Children[2]?.ToString() ?? "1";
                int yearInt = 1970;
                int monthInt = 1;
                int dayInt = 1;
                // The resets replace the 0 that a failed int.TryParse leaves behind; year, month
                // and day of 0 would otherwise make the DateTime constructor throw.
                if (!int.TryParse(year, out yearInt)) { yearInt = 1970; }
                if (!int.TryParse(month, out monthInt)) { monthInt = 1; }
                if (!int.TryParse(day, out dayInt)) { dayInt = 1; }

                var unixValue = UnixTime.ToUnixTime(new DateTime(yearInt, monthInt, dayInt));

                return new Dictionary<string, object>()
                       {
                           { "ConstantValue", unixValue }
                       };
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets dictionary of data to appendMessage in Debug script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for DebugPrint</returns>
        private static IDictionary<string, object> GetDebugPrintSourceDictionary(ScriptNode node)
        {
            object printMessage = null;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var targetNodeAsScript = node.Children[1].Children[0].As<ScriptNode>();
                // The message is resolved the same way as the content id: the first inner node of
                // the argument is converted and reduced by TOAHelper.GetTargetData, leaving null
                // when there is no argument.
                printMessage = TOAHelper.GetTargetData(targetNodeAsScript?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Debug" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "appendMessage" },
                               { "Value", printMessage }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to sleep in Thread script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for Thread</returns>
        private static IDictionary<string, object> GetDelaySourceDictionary(ScriptNode node)
        {
            object delayMilSec = null;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var targetNodeAsScript = node.Children[1].Children[0].As<ScriptNode>();
                // The delay value is not parsed as a number here; whatever TOAHelper.GetTargetData
                // returns is passed through as Millisecond, or null without an argument.
                delayMilSec = TOAHelper.GetTargetData(targetNodeAsScript?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Thread" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "sleep" },
                               { "Millisecond", delayMilSec }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExportAlarmData in ExportAlarm script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExportAlarm</returns>
        private static IDictionary<string, object> GetExportAlarmDataSourceDictionary(ScriptNode node)
        {
            // The defaults false, false and the enum's default value are what the dictionary
            // carries when fewer than three arguments are given.
            var appendFile = false;
            var latestData = false;
            var mode = default(ExportAlarmMode);
            // Argument order here is append flag, latest-data flag, then mode, which differs from
            // the log export below.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                // bool.TryParse accepts "True" or "false" in any letter case and leaves false on
                // any other text, so an unrecognised flag silently becomes false.
                bool.TryParse(node.Children[1].Children[0].ToString(), out appendFile);
                bool.TryParse(node.Children[1].Children[1].ToString(), out latestData);
                // On failure Enum.TryParse leaves the default enum value, so an unknown mode name
                // exports with the mode whose underlying value is 0.
                Enum.TryParse(node.Children[1].Children[2].ToString(), out mode);
            }

            // The mode is stored as its underlying integer, and this export targets the Export1
            // script with Alarm as its source.
            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Export1" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Start" },
                               { "Source", "Alarm" },
                               { "AppendFile", appendFile },
                               { "LatestData", latestData },
                               { "Mode", (int)mode }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExportLogData in ExportLog script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExportLog</returns>
        private static IDictionary<string, object> GetExportLogDataSourceDictionary(ScriptNode node)
        {
            // Three arguments are needed; with fewer, the group stays empty and both flags stay
            // false.
            var group = string.Empty;
            var appendFile = false;
            var latestData = false;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                // Argument order is group, latest-data flag, then append flag, the reverse of the
                // flag order in the alarm export, so positions must not be swapped when editing
                // either method.
                group = node.Children[1].Children[0].ToString();
                bool.TryParse(node.Children[1].Children[1].ToString(), out latestData);
                bool.TryParse(node.Children[1].Children[2].ToString(), out appendFile);
            }

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Export" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Start" },
                               { "Source", "Logging" },
                               { "Group", group },
                               { "AppendFile", appendFile },
                               { "LatestData", latestData }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExportLogData in ExportOperationLog script with Operator.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExportOperationLog</returns>
        private static IDictionary<string, object> GetExportOperationLogOperatorDownloadSourceDictionary(ScriptNode node)
        {
            // Starts empty so that, without a member name, the comparison below yields false.
            string appendStatus = string.Empty;

            // The append status is the called member's name, "Append" or "New" in
            // "ExportOperationLog.Append()", which takes no argument.
            if (node.Children.Count > 1 && node.Children[0].Children.Count > 1)
            {
                appendStatus = node.Children[0].Children[1].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            // The comparison is ordinal and case-sensitive, so only exactly "Append" turns
            // appending on; "New", "append" or an empty name all give false.
            var appendFile = string.CompareOrdinal(appendStatus, "Append") == 0;

            // No group or mode is sent for the operation log; the source tag OperationLog and the
            // append flag are the only parameters.
            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "Export" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Start" },
                               { "Source", "OperationLog" },
                               { "AppendFile", appendFile }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExternalDeviceDownload script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExternalDeviceDownload script</returns>
        private static IDictionary<string, object> GetExternalDeviceDownloadSourceDictionary(ScriptNode node)
        {
            // The storage value comes from GetStorageString, which the download, eject and upload
            // builders share; only the method name differs between them.
            var storage = GetStorageString(node);

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "ExternalDevice" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Download" },
                               { "Storage", storage }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExternalDeviceEject script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExternalDeviceEject script</returns>
        private static IDictionary<string, object> GetExternalDeviceEjectSourceDictionary(ScriptNode node)
        {
            var storage = GetStorageString(node);

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "ExternalDevice" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Eject" },
                               { "Storage", storage }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets dictionary of data to ExternalDeviceUpload script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for ExternalDeviceUpload script</returns>
        private static IDictionary<string, object> GetExternalDeviceUploadSourceDictionary(ScriptNode node)
        {
            var storage = GetStorageString(node);

            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "ExternalDevice" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "Upload" },
                               { "Storage", storage }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets int value related with mode of FileManagementActionsOnConflict.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>FileManagementActionsOnConflict mode</returns>
        private static int GetFileManagementActionsOnConflict(ScriptNode node)
        {
            // Zero is returned when there are fewer than eight arguments or the eighth one does
            // not parse as a FileManagementActionsOnConflict value.
            var modeIndex = 0;

            // The conflict action is the eighth argument, index 7, so the file-management call
            // needs all its arguments for this to be read.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 7 && Enum.TryParse(node.Children[1].Children[7].ToString(), out FileManagementActionsOnConflict enumMode))
            {
                // Parsing the enum's own name back yields the same value, so the result is the
                // member's underlying integer.
                modeIndex = (int)Enum.Parse(enumMode.GetType(), enumMode.ToString());
            }

            return modeIndex;
        }

        /// <summary>
        /// Gets dictionary of data to FileMangement script.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Dictionary of data for FileManagement script</returns>
        private static IDictionary<string, object> GetFileManagementactionSourceDictionary(ScriptNode node)
        {
            // Both paths stay null when their argument is absent, and the dictionary is still
            // returned with null entries.
            object sourceFullPathString = null;
            object destinstionFolderString = null;
            // The operation and both storage indices are worked out from the whole node by helper
            // methods before any argument count is checked here.
            int managementIndex = GetFileoperationString(node);
            var sourceStorageIndex = GetFileManagmentSourceStorage(node);
            var destinationStorageIndex = GetFileManagmentDestinationStorage(node);

            // The two path checks are independent: with exactly six arguments the source path is
            // set while the destination folder stays null.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 5)
            {
                var sourceFullPath = node.Children[1].Children[5].As<ScriptNode>();
                // The source path is the sixth argument; like other value arguments, its first
                // inner node is converted and reduced by TOAHelper.GetTargetData.
                sourceFullPathString = TOAHelper.GetTargetData(sourceFullPath?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            if (node.Children.Count > 1 && node.Children[1].Children.Count > 6)
            {
                var destinationFolder = node.Children[1].Children[6].As<ScriptNode>();
                // The destination folder is the seventh argument and is resolved the same way as
                // the source path.
                destinstionFolderString = TOAHelper.GetTargetData(destinationFolder?.Children[0].As<ScriptNode>().GetSourceDictionary());
            }

            // The conflict action is read last; it is the only part taken from the eighth
            // argument.
            var actionsOnConflict = GetFileManagementActionsOnConflict(node);

            // Every file-management parameter is sent as a number or resolved value under fixed
            // keys, so key names here must match what the FileManagement script reads.
            return new Dictionary<string, object>()
                   {
                       { "Object", new List<object> { "Scripts", "FileManagement" } },
                       {
                           "Method",
                           new Dictionary<string, object>
                           {
                               { "Name", "FileManagement" },
                               { "Management", managementIndex },
                               { "SourceStorage", sourceStorageIndex },
                               { "SourceFullPath", sourceFullPathString },
                               { "DestinationStorage", destinationStorageIndex },
                               { "DestinationFolder", destinstionFolderString },
                               { "Conflict", actionsOnConflict }
                           }
                       }
                   };
        }

        /// <summary>
        /// Gets int value related with mode of Destination.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Destination mode</returns>
        private static int GetFileManagmentDestinationStorage(ScriptNode node)
        {
            // Destination storage is looked up at argument index 3 through the shared
            // GetFileManagmentStorage helper.
            return GetFileManagmentStorage(node, 3);
        }

        /// <summary>
        /// Gets int value related with mode of Source.
        /// </summary>
        /// <param name="node">Selected node</param>
        /// <returns>Source mode</returns>
        private static int GetFileManagmentSourceStorage(ScriptNode node)
        {
            // Source storage is looked up at argument index 1, so the source and destination
            // lookups differ only by the index passed to the same helper.
            return GetFileManagmentStorage(node, 1);
        }
    }
}
