using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using Domain.Core.SystemArchitecture;
using JaldeMex.SymbolSharing;
using SymbolSharing.SymbolSharingModule;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>
    /// The symbol file formats an equipment can be linked with: its appSettings entry (or its "SupportedSystemMode" entry)
    /// lists them as "filter text|text" items separated by ';', and the symbol-sharing engine's formats offer them.
    /// </summary>
    internal static class SymbolLinkHelper
    {
        /// <summary>Points the symbol-sharing engine at the folder of its format modules.</summary>
        public static void SetModuleFolderPath(string path) => SymbolsSharingManager.ModuleFolder = path;

        /// <summary>The format entries configured for <paramref name="equipment"/>; null when none is.</summary>
        public static IList<string> GetSupportedFormatsFromConfig(Equipment equipment)
        {
            if (equipment == null)
            {
                return null;
            }

            var entries = ConfigurationManager.AppSettings[equipment.InternalName];
            if (entries == null && ConfigurationManager.GetSection("SupportedSystemMode") is NameValueCollection systemMode)
            {
                entries = systemMode.GetValues(equipment.InternalName)?.FirstOrDefault();
            }

            return string.IsNullOrEmpty(entries) ? null : entries.Split(';').ToList();
        }

        /// <summary>The engine's formats whose open-filter text <paramref name="equipment"/>'s configuration names.</summary>
        public static IEnumerable<SymbolFileInformation> GetSupportedSymbolFormats(Equipment equipment, string belleRoDataPath)
        {
            var filterTexts = GetSupportedFormatsFromConfig(equipment)?
                .Where(e => e.IndexOf('|') > 0)
                .Select(e => e.Substring(0, e.IndexOf('|')))
                .ToList();
            if (filterTexts == null)
            {
                yield break;
            }

            foreach (LinkFormat format in SymbolsSharingManager.ListOfSupportedFormat)
            {
                foreach (var supportInfo in format.ListOfFileSupportInformation ?? new List<FileSupportInformation>())
                {
                    var filterText = supportInfo.FileOpenFilterText.ToString("en", true);
                    if (filterTexts.Contains(supportInfo.FileOpenFilterText.ToString()) || filterTexts.Contains(filterText))
                    {
                        yield return new SymbolFileInformation
                        {
                            DisplayExtension = format.ID,
                            FileOpenFilterText = filterText + "|" + supportInfo.FileExtension
                        };
                    }
                }
            }
        }

        /// <summary>Whether <paramref name="equipment"/> is linked, in system mode, to a device of the system project.</summary>
        public static bool IsSystemModeSupported(Equipment equipment) =>
            equipment != null && ConfigurationManager.GetSection("SupportedSystemMode") is NameValueCollection systemMode
                              && systemMode.GetValues(equipment.InternalName) != null;

        /// <summary>Whether the symbol file <paramref name="fileName"/> of <paramref name="format"/> asks for a password to be read.</summary>
        public static bool IsSymbolFileEncrypted(string fileName, SymbolFileInformation format)
        {
            var factory = SymbolsSharingManager.GetNewLinkFactory();
            if (format == null || !factory.SelectLinkFormat(format.DisplayExtension) || !factory.NeedToDefineConnection)
            {
                return false;
            }

            factory.Connection.IdentifierName = fileName;
            return factory.Connection.Status == ConnectionStatus.NeedCredentials;
        }
    }
}
