/*
 * Moves variable copy data onto and off the clipboard. CopyData marks the copy information as a
 * copy that may be pasted across applications, puts it and its project detail into one data object
 * on the clipboard, and then refreshes the command state of the copy-paste group. PasteData reads
 * the clipboard text back as JSON, adds the user data type entries to the caller's lists, and
 * returns the type list stored under a fixed key.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Bellero.Modules.Variables.Helper
{
    public static class CopyPasteHelper
    {
        public static void CopyData(CopyInformation info, ICopyPasteGroup copyPasteGroup)
        {
            // A null info leaves both the clipboard and the group untouched.
            if (info == null)
            {
                return;
            }
            info.CopyPasteAction = CopyPasteActionType.Copy;
            info.CopyProjectDetail.CanPasteAcrossApplication = true;
            DataObject data = new DataObject();
            data.SetData(typeof(ICopyProjectInformation), info.CopyProjectDetail);
            data.SetData(typeof(CopyInformation), info);
            Infrastructure.Helpers.Clipboard.SetDataObject(data, true);

            // This runs after the clipboard is set, so the command state is evaluated against the
            // new data.
            copyPasteGroup?.CanExecuteChanged();
        }

        public static void PasteData(CopyInformation info, List<Dictionary<string, object>> deserializedProperties,
            out Dictionary<string, object> udtTypesList, List<UdtPasteInfo> udtNames)
        {
            // If the deserialized result is not a dictionary, the type list comes back null and
            // both lists stay unchanged.
            var cutCopyInfo = JsonHelper.Deserialize(info.ClipboardData as string) as Dictionary<string, object>;
            if (cutCopyInfo != null)
            {
                if (cutCopyInfo.TryGetValue(UdtTypeList, out var udtTypes))
                {
                    udtTypesList = udtTypes as Dictionary<string, object>;
                }
                else
                {
                    udtTypesList = null;
                }

                if (cutCopyInfo.TryGetValue(UDTs, out var udts))
                {
                    if (udts is List<object> results)
                    {
                        // Every entry is added, including null ones and ones that are not
                        // dictionaries. Only entries that have a Name also get a UdtPasteInfo,
                        // whose new name starts out equal to the old name and whose CanPaste is
                        // left undecided.
                        foreach (var result in results.Select(x => x as Dictionary<string, object>))
                        {
                            deserializedProperties.Add(result);

                            if (result != null && result.ContainsKey("Name"))
                            {
                                var dataTypeName = result["Name"].ToString();
                                udtNames.Add(new UdtPasteInfo
                                { Name = dataTypeName, NewName = dataTypeName, CanPaste = null });
                            }
                        }
                    }
                }
            }
            else
            {
                udtTypesList = null;
            }
        }

        /// <summary>
        /// These are the keys looked up in the deserialized clipboard dictionary; both are public
        /// and writable.
        /// </summary>
        public static string UDTs = "UDTs";
        public static string UdtTypeList = "UDTTypeList";
    }
}
