/*
 * Records one undoable add, remove, paste or property change on a set of alarms and replays it in
 * either direction through IAlarmService. The constructor sets the description, snapshots the
 * alarms to a JSON temp file when the action is Remove, and fills two action-to-method tables that
 * ConcreteRedo and ConcreteUndo look up. Remove snapshots the alarms before deleting them, and Add
 * recreates alarms in their groups from that snapshot. Property changes write OldValue or NewValue
 * to each alarm and then notify its grid row. A static counter shared by every instance numbers
 * the temp files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Alarm;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Modules.Alarm.ViewModels;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Alarm.UndoableCommands
{
    public class AlarmEditorUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Shared by all instances. It is raised before each snapshot, so the first file is named
        /// "1Alarm.dat", and lowered when a Create or Paste snapshot is used up.
        /// </summary>
        private static int tempFileId;
        /// <summary>
        /// Alarm ids are the keys. Only the keys and the count are read here; Remove rebuilds the
        /// values from each alarm's current AlarmGroupId.
        /// </summary>
        private IDictionary<int, int> alarms;
        private IAlarmService alarmService;

        public AlarmUndoableCommandArgs AlarmUndoableCommandArgs
        {
            get { return alarmUndoableCommandArgs; }
        }

        private AlarmUndoableCommandArgs alarmUndoableCommandArgs;
        /// <summary>
        /// Absolute path of the last snapshot. While it is null, Add finds no file and does
        /// nothing.
        /// </summary>
        private string fileName;
        private UndoableAction undoableAction;

        /// <summary>
        /// Map the recorded action to the method that redo and undo replay. They are filled once in
        /// the constructor, with one entry per action kind.
        /// </summary>
        private IDictionary<UndoableAction, Action> redoActionDictionary = new Dictionary<UndoableAction, Action>();
        private IDictionary<UndoableAction, Action> undoActionDictionary = new Dictionary<UndoableAction, Action>();

        public AlarmEditorUndoableCommand(AlarmUndoableCommandArgs alarmUndoableCommandArgs) 
            : base(null)
        {
            // The args must not be null, because Action and Ids are read from it directly.
            this.alarmUndoableCommandArgs = alarmUndoableCommandArgs;
            this.undoableAction = this.alarmUndoableCommandArgs.Action;
            alarmService = this.alarmUndoableCommandArgs?.AlarmService;

            this.alarms = this.alarmUndoableCommandArgs.Ids;
            // Description is set only when Ids holds at least one entry.
            foreach (var kvp in this.alarms)
            {
                SetDescription();
            }

            // The snapshot is taken now, while the alarms still exist, so that undo's Add can
            // recreate them from the file.
            if (undoableAction == UndoableAction.Remove)
            {
                SaveTempLocation();
            }

            LoadUndoRedoActionDictionary();
        }

        /// <summary>
        /// Create and Paste are undone by Remove and redone by Add from the snapshot, and Remove is
        /// their mirror. Property changes swap OldValue and NewValue.
        /// </summary>
        private void LoadUndoRedoActionDictionary()
        {
            redoActionDictionary.Add(UndoableAction.Create, Add);
            redoActionDictionary.Add(UndoableAction.Remove, Remove);
            redoActionDictionary.Add(UndoableAction.Paste, Add);
            redoActionDictionary.Add(UndoableAction.PropertyChange, RedoUpdateProperty);

            undoActionDictionary.Add(UndoableAction.Create, Remove);
            undoActionDictionary.Add(UndoableAction.Remove, Add);
            undoActionDictionary.Add(UndoableAction.Paste, Remove);
            undoActionDictionary.Add(UndoableAction.PropertyChange, UndoUpdateProperty);
        }

        private void SaveTempLocation()
        {
            // The finally block resets the static ConsiderEnumItemsOnGetSaveDictionary flag even
            // when a save dictionary or the file write throws, so the flag does not stay on for
            // other callers.
            try
            {
                // needed for serialization
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                List<IDictionary<string, object>> data = new List<IDictionary<string, object>>();

                // Alarms the service no longer finds are skipped, so the file can hold fewer
                // entries than Ids.
                foreach (var id in this.alarms.Keys)
                {
                    var alarm = alarmService.FindById(id);
                    if (alarm != null)
                    {
                        data.Add(alarm.GetSaveDictionary());
                    }
                }

                // Without a temp directory nothing is written and fileName keeps its previous
                // value.
                if (ProjectPaths.TempDirectoryName != null)
                {
                    tempFileId += 1;
                    // FileMode.Create creates or truncates the file, and the stream closes at
                    // once; it serves only to get the absolute path from stream.Name. With counter
                    // 2 and temp directory T, the path is T\2Alarm.dat.
                    using (var stream = File.Open(
                        ProjectPaths.TempDirectoryName + "\\" +
                        tempFileId + "Alarm.dat",
                        FileMode.Create, FileAccess.ReadWrite))
                    {
                        fileName = stream.Name;
                    }

                    Dictionary<string, object> fileContent = new Dictionary<string, object>
                    {
                        {"Alarms", data}
                    };

                    // The file holds one object whose "Alarms" key lists each alarm's save
                    // dictionary, which is the shape Add reads.
                    File.WriteAllText(this.fileName, JsonHelper.Serialize(fileContent, false));
                }
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void SetDescription()
        {
            // Builds localized text per action. For PropertyChange it is PropertyName, the
            // localized ChangedTo text, a space and NewValue; for example, "Severity" with
            // NewValue 5 ends in " 5".
            string description = string.Empty;
            var builder = new System.Text.StringBuilder();
            switch (this.undoableAction)
            {
                case UndoableAction.Create:
                    builder.Append(LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_ADD_LABEL"));
                    builder.Append(" ");
                    builder.Append(LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_ADDALARM_LABEL"));

                    description = builder.ToString();
                    break;
                case UndoableAction.Remove:
                    // More than one alarm gives counted text: the remove label, the count (for
                    // example "3"), and the localized TAB_ALARMEDITOR_TITLE text.
                    if (alarms.Count > 1)
                    {
                        description = SetMultipleAlarmsRemovedDescription();
                    }
                    else
                    {
                        description = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_REMOVEALARM_LABEL");
                    }

                    break;
                case UndoableAction.Paste:
                    if (alarms.Count > 1)
                    {
                        description = SetMultipleAlarmsPastedDescription();
                    }
                    else
                    {
                        description = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_PASTE_ALARM");
                    }

                    break;
                case UndoableAction.PropertyChange:
                    description = alarmUndoableCommandArgs.PropertyName +
                                  LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo) + " " +
                                  alarmUndoableCommandArgs.NewValue;
                    break;
            }

            base.Description = description;
        }

        private string SetMultipleAlarmsPastedDescription()
        {
            return LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " +
                   alarms.Count + " " + LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TAB_ALARMEDITOR_TITLE");
        }

        private string SetMultipleAlarmsRemovedDescription()
        {
            return LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "BTN_REMOVE_LABEL") + " " + alarms.Count +
                   " " + LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TAB_ALARMEDITOR_TITLE");
        }

        protected override void ConcreteRedo()
        {
            // An action with no table entry throws KeyNotFoundException. DynamicInvoke wraps
            // exceptions from the invoked method in TargetInvocationException.
            this.redoActionDictionary[undoableAction].DynamicInvoke();
        }

        protected override void ConcreteUndo()
        {
            this.undoActionDictionary[undoableAction].DynamicInvoke();
        }

        /// <summary>
        /// A VariableName change on an alarm goes through the service or straight into the alarm's
        /// Properties. Every other property goes to the base with the view-model update forced on,
        /// whatever the caller passed.
        /// </summary>
        protected override void UpdateProperty(IPropertyObject propertyObject, string propertyName, object value, bool updatePropertyViewModel = false)
        {
            if (propertyName == "VariableName")
            {
                // A VariableName change on an object that is not an IAlarm has no effect.
                if (propertyObject is IAlarm alarm)
                {
                    // object might be a variable object we need to search for the variable based on the value.
                    if (value is IDictionary<string, object> variableDict)
                    {
                        // The base GetPropertyValue resolves the dictionary, and SetVariable
                        // receives the result; a result that is not an IBinding arrives as null.
                        alarmService.SetVariable(alarm, GetPropertyValue(variableDict, propertyObject) as IBinding);
                    }
                    else if (value is IProperty property)
                    {
                        alarm.Properties[propertyName] = property.Value;
                    }
                    else
                    {
                        // Any other value is stored as a clone of its IPropertyValue, or as null
                        // if it is not one.
                        alarm.Properties[propertyName] = (value as IPropertyValue)?.Clone();
                    }
                }
            }
            else
            {
                base.UpdateProperty(propertyObject, propertyName, value, true);
            }
        }

        private void Add()
        {
            // For Create and Paste the file exists only after an undo's Remove has written it; for
            // Remove, the constructor wrote it.
            if (File.Exists(this.fileName))
            {
                var fileContent = JsonHelper.Deserialize(File.ReadAllText(this.fileName)) as Dictionary<string, object>;

                IList<IAlarm> alarms = new List<IAlarm>();

                if (fileContent != null && fileContent.TryGetValue("Alarms", out var alarmsObj))
                {
                    // The stored list is cast directly, so a non-list value throws
                    // InvalidCastException. Entries that are not dictionaries, lack a parseable
                    // AlarmGroupId, or name a missing group are skipped. The id is parsed with the
                    // invariant culture, so a stored 12 and "12" both give group 12.
                    foreach (var itemOrNull in (IList<object>) alarmsObj)
                    {
                        var item = itemOrNull as IDictionary<string, object>;

                        if (item != null && item.TryGetValue("AlarmGroupId", out var alarmGroupId) && alarmGroupId != null &&
                            int.TryParse(alarmGroupId.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture,
                                out int mAlarmGroupId))
                        {
                            var alarmGroup = alarmService.FindGroupById(mAlarmGroupId);
                            if (alarmGroup != null)
                            {
                                var alarm = alarmService.CreateAlarmFromData(item, alarmGroup, false);
                                if (alarm != null)
                                {
                                    alarms.Add(alarm);
                                }
                            }
                        }
                    }

                    // The added-alarms event is raised once for the whole batch, and only when at
                    // least one alarm was recreated.
                    if (alarms.Count > 0)
                    {
                        if (undoableAction == UndoableAction.Create || undoableAction == UndoableAction.Paste || undoableAction == UndoableAction.Remove)
                        {
                            alarmService.RaiseEventForAddedAlarms(alarms, DomainLayer.Interface.AddedAlarmType.PreviouslyRemovedAlarms);
                        }
                    }
                }

                // A Create or Paste snapshot is used up here and the counter drops by one, because
                // the next undo writes a new one. A Remove snapshot is kept, because every later
                // undo reads it again.
                if (undoableAction == UndoableAction.Create || undoableAction == UndoableAction.Paste)
                {
                    File.Delete(fileName);
                    tempFileId -= 1;
                }
            }
        }

        private void RedoUpdateProperty()
        {
            SetProperty(alarmUndoableCommandArgs.NewValue);
        }

        private void Remove()
        {
            // Create and Paste snapshot the alarms just before deleting them, so a later redo's
            // Add can restore them; Remove's snapshot was taken in the constructor.
            if (undoableAction == UndoableAction.Create || undoableAction == UndoableAction.Paste)
            {
                SaveTempLocation();
            }

            // Pairs each alarm id that still exists with its current group id, which is what the
            // service's Remove receives.
            IDictionary<int, int> ids = new Dictionary<int, int>();
            foreach (var id in alarms.Keys)
            {
                var alarm = alarmService.FindById(id);
                if (alarm != null)
                {
                    ids[id] = alarm.AlarmGroupId;
                }
            }

            alarmService.Remove(ids);
            // Refreshes the grid's selected object after the rows are gone, but only when a grid
            // view model was supplied.
            alarmUndoableCommandArgs?.AlarmGridViewModel?.SetAlarmSelectedObjectViewModel();
        }

        private void SetProperty(object value)
        {
            // Each alarm gets the value written first and then its row notified.
            foreach (var id in this.alarms.Keys)
            {
                // IsUnderPropertyCollection defaults to true and sends the write through
                // UpdateProperty; when it is false, the value is set by reflection on the model.
                if (alarmUndoableCommandArgs != null && alarmUndoableCommandArgs.IsUnderPropertyCollection)
                {
                    UpdatePropertyUnderPropertyCollection(value, id);
                }
                else
                {
                    UpdateModelProperty(value, id);
                }

                if (alarmUndoableCommandArgs?.AlarmGridViewModel != null)
                {
                    // Alarms with no row in the grid get no notification.
                    var vm = alarmUndoableCommandArgs?.AlarmGridViewModel.GetItemViewModel(id);
                    if (vm != null)
                    {
                        // Both notifications use ViewModelPropertyName rather than PropertyName,
                        // so the row sees the change under its own view-model property name.
                        vm.OnPropertiesPropertyChanged(this,
                            new PropertyChangedWithNameEventArgs(alarmUndoableCommandArgs.ViewModelPropertyName));
                        vm.PropertiesPropertyChangedOnUndoRedo(this,
                            new PropertyChangedWithNameEventArgs(alarmUndoableCommandArgs.ViewModelPropertyName));
                    }
                }
            }
        }

        private void UndoUpdateProperty()
        {
            SetProperty(alarmUndoableCommandArgs.OldValue);
        }

        private void UpdateModelProperty(object value, int id)
        {
            var model = alarmService.FindById(id);
            if (model != null)
            {
                // Looks up a public property named PropertyName on the runtime type. If none
                // exists, GetProperty returns null and nothing is set; a value of the wrong type
                // makes SetValue throw.
                model.GetType()
                    .GetProperty(alarmUndoableCommandArgs.PropertyName)
                    ?.SetValue(model, value);
            }
        }

        private void UpdatePropertyUnderPropertyCollection(object value, int id)
        {
            var model = alarmService.FindById(id);
            if (model != null)
            {
                UpdateProperty(model, alarmUndoableCommandArgs.PropertyName, value, true);
            }
        }
    }

    /// <summary>
    /// Holds everything one alarm command needs: the action, the service, the id map, the old and
    /// new values, and the property names used on the model and on the view model.
    /// </summary>
    public class AlarmUndoableCommandArgs
    {
        public UndoableAction Action { get; set; }
        public IAlarmGridViewModel AlarmGridViewModel { get; set; }
        public IAlarmService AlarmService { get; set; }
        public IDictionary<int, int> Ids { get; set; }
        public bool IsOnlyViewModelChange { get; set; }
        public bool IsUnderPropertyCollection { get; set; }
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public string PropertyName { get; set; }
        public string ViewModelPropertyName { get; set; }

        public int DependentId { get; set; }

        public string DependentType { get; set; }

        /// <summary>
        /// The defaults describe a plain add, remove or paste, with no property data and no grid
        /// view model. IsUnderPropertyCollection is true, so property writes go through
        /// UpdateProperty. Callers set the other properties after construction.
        /// </summary>
        public AlarmUndoableCommandArgs(UndoableAction action, IAlarmService alarmService,
            IDictionary<int, int> ids)
        {
            Action = action;
            AlarmService = alarmService;
            Ids = ids;
            PropertyName = string.Empty;
            OldValue = null;
            NewValue = null;
            IsUnderPropertyCollection = true;
            ViewModelPropertyName = string.Empty;
            IsOnlyViewModelChange = false;
            AlarmGridViewModel = null;
        }
    }
}
