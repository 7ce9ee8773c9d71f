/*
 * Records one undoable create, remove or paste of alarm groups and replays it through
 * IAlarmService. Before the groups are removed, on redo of a removal or on undo of a create or
 * paste, their save dictionaries are snapshotted to a JSON temp file, and Add rebuilds the groups
 * from that file. When the action is Remove, the constructor snapshots at once. A static counter
 * shared by the instances of this class numbers the files, separately from the alarm command's
 * counter.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Alarm.UndoableCommands
{
    public class AlarmUniverseUndoableCommand : UndoableCommand
    {
        /// <summary>
        /// Shared by all instances. It is raised before each "AlarmGroup.dat" write and lowered
        /// when a Create or Paste snapshot is used up.
        /// </summary>
        private static int tempFileId;
        /// <summary>
        /// The count of these ids chooses between single and counted description text.
        /// </summary>
        private IList<int> alarmGroupIds;
        private IAlarmService alarmService;
        /// <summary>
        /// Path of the latest snapshot; it stays null until SaveTempLocation writes one.
        /// </summary>
        private string fileName;
        private UndoableAction undoableAction;

        /// <summary>
        /// alarmGroupName is appended only to the Create text and to the single-group Remove and
        /// Paste texts.
        /// </summary>
        public AlarmUniverseUndoableCommand(UndoableAction undoableAction, IAlarmService alarmService, IList<int> alarmGroups, string alarmGroupName = "")
        {
            this.undoableAction = undoableAction;
            this.alarmService = alarmService;
            this.alarmGroupIds = alarmGroups;

            SetDescription(alarmGroupName);

            // The snapshot is taken now, while the groups still exist, so undo can rebuild them.
            if (undoableAction == UndoableAction.Remove)
            {
                SaveTempLocation();
            }
        }

        protected override void ConcreteRedo()
        {
            // Create and Paste redo by rebuilding from the snapshot. Any action not listed, such
            // as PropertyChange, does nothing.
            switch (this.undoableAction)
            {
                case UndoableAction.Create:
                    Add();
                    break;
                case UndoableAction.Remove:
                    Remove();
                    break;
                case UndoableAction.Paste:
                    Add();
                    break;
            }
        }

        protected override void ConcreteUndo()
        {
            // Undo mirrors redo: Create and Paste remove the groups, and Remove restores them.
            switch (this.undoableAction)
            {
                case UndoableAction.Create:
                    Remove();
                    break;
                case UndoableAction.Remove:
                    Add();
                    break;
                case UndoableAction.Paste:
                    Remove();
                    break;
            }
        }

        private void Add()
        {
            // With no snapshot, as for a Create or Paste that was never undone, there is nothing
            // to rebuild.
            if (File.Exists(this.fileName))
            {
                if (!File.Exists(this.fileName))
                {
                    return;
                }

                var fileContent = JsonHelper.Deserialize(File.ReadAllText(this.fileName)) as Dictionary<string, object>;
                if (fileContent != null && fileContent.TryGetValue("AlarmGroups", out var alarmGroupsObj))
                {
                    // The list is cast directly, so a non-list value under "AlarmGroups" throws.
                    // An entry that is not a dictionary is passed on as null.
                    foreach (var item in (IList<object>) alarmGroupsObj)
                    {
                        var dict = item as IDictionary<string, object>;
                        alarmService?.CreateAlarmGroupFromData(dict, false);
                    }
                }

                // A Create or Paste snapshot is deleted once used, because the next undo writes a
                // new one. A Remove snapshot stays for later undos.
                if (this.undoableAction == UndoableAction.Create || this.undoableAction == UndoableAction.Paste)
                {
                    File.Delete(fileName);
                    tempFileId--;
                }
            }
        }

        /// <summary>
        /// Resolves the ids to groups and skips any the service no longer finds.
        /// </summary>
        private IList<IAlarmGroup> GetGroups()
        {
            List<IAlarmGroup> groups = new List<IAlarmGroup>();
            foreach (var groupId in alarmGroupIds)
            {
                var group = alarmService.FindGroupById(groupId);
                if (group != null)
                {
                    groups.Add(group);
                }
            }

            return groups;
        }

        private void Remove()
        {
            // The snapshot comes first, so a later redo can rebuild the groups being removed.
            if (this.undoableAction == UndoableAction.Create || this.undoableAction == UndoableAction.Paste)
            {
                SaveTempLocation();
            }

            var alarmGroups = GetGroups();
            alarmService.RemoveAlarmGroups(alarmGroups);
        }

        private void SaveTempLocation()
        {
            // The flag is reset in finally, so it does not stay on after an exception.
            try
            {
                // needed for serialization
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                List<IDictionary<string, object>> data = new List<IDictionary<string, object>>();

                // Groups the service no longer finds are left out of the file.
                foreach (var groupId in alarmGroupIds)
                {
                    var group = alarmService.FindGroupById(groupId);
                    if (group != null)
                    {
                        data.Add(group.GetSaveDictionary());
                    }
                }

                // Without a temp directory no file is written and fileName is not updated.
                if (ProjectPaths.TempDirectoryName != null)
                {
                    tempFileId += 1;
                    // The stream only creates or truncates the file and gives its absolute path;
                    // for example, counter 3 gives ...\3AlarmGroup.dat.
                    using (var stream = File.Open(
                        ProjectPaths.TempDirectoryName + "\\" +
                        tempFileId + "AlarmGroup.dat",
                        FileMode.Create, FileAccess.ReadWrite))
                    {
                        fileName = stream.Name;
                    }

                    Dictionary<string, object> fileContent = new Dictionary<string, object>
                    {
                        {"AlarmGroups", data}
                    };

                    File.WriteAllText(this.fileName, JsonHelper.Serialize(fileContent, false));
                }
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        /// <summary>
        /// More than one id gives counted text: a label, the count (for example "4"), and the
        /// localized DTG_ALARMGROUP_LABEL text. Any action other than Create, Remove or Paste
        /// leaves an empty description.
        /// </summary>
        private void SetDescription(string alarmGroupName)
        {
            var des = "";
            switch (this.undoableAction)
            {
                case UndoableAction.Create:
                    des = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_ADDGROUP_LABEL") + " " + alarmGroupName;

                    break;
                case UndoableAction.Remove:
                    if (alarmGroupIds.Count > 1)
                    {
                        des = SetMultipleAlarmsRemovedDescription();
                    }
                    else
                    {
                        des = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_REMOVEGROUP_LABEL") + " " +
                              alarmGroupName;
                    }

                    break;
                case UndoableAction.Paste:
                    if (alarmGroupIds.Count > 1)
                    {
                        des = SetMultipleAlarmsPastedDescription();
                    }
                    else
                    {
                        des = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_PASTE_ALARMGROUP") + " " + alarmGroupName;
                    }

                    break;
            }

            base.Description = des;
        }

        private string SetMultipleAlarmsPastedDescription()
        {
            return LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " + alarmGroupIds.Count +
                   " " + LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "DTG_ALARMGROUP_LABEL");
        }

        private string SetMultipleAlarmsRemovedDescription()
        {
            return LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_REMOVE_LABEL") + " " + alarmGroupIds.Count +
                   " " + LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "DTG_ALARMGROUP_LABEL");
        }
    }
}
