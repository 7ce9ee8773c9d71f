/*
 * Turns the alarm export settings of an IAllAlarm into a Lua chunk that returns a table holding a
 * single ExportData sub-table.
 */
using System;
using System.Globalization;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Services.Alarm
{
    internal class AlarmExportLuaGenerator
    {
        #region Internal Methods

        /// <summary>
        /// The output is "return {", then "ExportData = {", one "Key = value," line per setting,
        /// and two closing braces. Every setting line is passed level 1, the same level as the
        /// ExportData header. SaveStatus and ErrorStatus go in without quotes, so Lua reads their
        /// text as code rather than as a string.
        /// </summary>
        internal string GenerateAlarmExportLua(IAllAlarm allAlarm)
        {
            var luaScript = new StringBuilder();
            // Pairs with the final closing brace, so loading the chunk yields the table.
            luaScript.AppendLine("return {");
            // InvariantCulture keeps the output the same on every locale. Only FolderName and
            // OutputFileName are escaped; the other strings are inserted inside the quotes exactly as given.
            // ErrorStatus is the last entry, so it has no trailing comma.
            luaScript.TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "ExportData = {{"), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "Enabled ={0},", CommonHelper.ConvertBoolToLowCaseString(allAlarm.Enabled)), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "Location = \"{0}\",", allAlarm.SelectedWriteOption), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "AppendDateTime = {0},", CommonHelper.ConvertBoolToLowCaseString(allAlarm.AppendDateTime)), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "DetectModification = {0},", CommonHelper.ConvertBoolToLowCaseString(allAlarm.DetectModification)), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "FolderName = \"{0}\",", DomainLayerUtilities.GetEscapedPath(allAlarm.FolderName)), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "OutputFileName = {0},", allAlarm.OutputFileName.ConvertToStringForLuaCode()), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "SaveStatus = {0},", allAlarm.SaveStatus), 1)
                .TabAndAppendLine(String.Format(CultureInfo.InvariantCulture, "ErrorStatus = {0}", allAlarm.ErrorStatus), 1)
                .TabAndAppendLine("}", 1);
            // Closes the outer table; it must come after the whole ExportData block.
            luaScript.AppendLine("}");
            return luaScript.ToString();
        }

        #endregion
    }
}
