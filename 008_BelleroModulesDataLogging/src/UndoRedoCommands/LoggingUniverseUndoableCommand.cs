/*
 * Defines a fixed argument bundle and an undo/redo command that act on whole logging groups rather
 * than single records. The constructor maps each action to a redo method and an undo method. Group
 * snapshots are JSON save dictionaries in a numbered temp file, which Add restores by
 * deserializing through the logging service. Property changes assign Name directly and send every
 * other property through the inherited UpdateProperty, once per group. A static counter shared by
 * all instances numbers the temp files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.DataLogging.Constants;
using Bellero.Modules.DataLogging.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    /// <summary>
    /// Getter-only values fixed at construction.
    /// </summary>
    public class LoggingUniverseUndoRedoCommandArgs
    {
        public LoggingUniverseUndoRedoCommandArgs(UndoableAction undoAction, ILoggingService loggingService,
              IList<int> loggingGroupIds, ILocalizationFactory localizationFactory, string propertyName, object oldValue = null, object newValue = null)
        {
            UndoableAction = undoAction;
            LoggingService = loggingService;
            LocalizationFactory = localizationFactory;
            // Copied with ToList, so later edits to the caller's list do not reach the command.
            // loggingGroupIds must not be null.
            LoggingGroupIds = loggingGroupIds.ToList();
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public ILocalizationFactory LocalizationFactory { get; }
        public List<int> LoggingGroupIds { get; }
        public ILoggingService LoggingService { get; }
        public object NewValue { get; }
        public object OldValue { get; }
        public string PropertyName { get; }
        public UndoableAction UndoableAction { get; }
    }

    public class LoggingUniverseUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Shared by every instance. It rises once per saved snapshot and falls when Add consumes
        /// an add or paste snapshot.
        /// </summary>
        private static int _tempFileId;
        private LoggingUniverseUndoRedoCommandArgs _args;
        private string _fileName;

        private Dictionary<UndoableAction, Action> _redoActionDictionary;
        private Dictionary<UndoableAction, Action> _undoActionDictionary;

        public LoggingUniverseUndoableCommand(LoggingUniverseUndoRedoCommandArgs args, IScreenFocusManager focusManager = null) :
            base(focusManager)
        {
            _redoActionDictionary = new Dictionary<UndoableAction, Action>()
            {
                { UndoableAction.AddRecord, Add },
                { UndoableAction.RemoveRecord, Remove },
                { UndoableAction.PasteRecord, Add },
                { UndoableAction.UpdateProperty, RedoUpdateProperty }
            };

            _undoActionDictionary = new Dictionary<UndoableAction, Action>()
            {
                { UndoableAction.AddRecord, Remove },
                { UndoableAction.RemoveRecord, Add },
                { UndoableAction.PasteRecord, Remove },
                { UndoableAction.UpdateProperty, UndoUpdateProperty }
            };

            // Must be set before SaveTempLocation and SetDescription, which both read _args. A
            // remove command snapshots its groups here, while they still exist.
            _args = args;
            if (_args.UndoableAction == UndoableAction.RemoveRecord)
                SaveTempLocation();
            SetDescription();
        }

        #region Protected Methods

        protected override void ConcreteRedo()
        {
            _redoActionDictionary[_args.UndoableAction].Invoke();
        }

        protected override void ConcreteUndo()
        {
            _undoActionDictionary[_args.UndoableAction].Invoke();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Does nothing without a snapshot file. For add and paste the file is deleted, because the
        /// next undo's Remove writes a new one. For a remove command the construction-time file is
        /// kept, because its redo never re-snapshots, so every later undo needs that file.
        /// </summary>
        private void Add()
        {
            if (!File.Exists(_fileName))
                return;
            var jsonString = File.ReadAllText(_fileName);
            _args.LoggingService.JsonDeserializeGroup(new JsonLoggingGroupParameter(jsonString, true));
            if (_args.UndoableAction == UndoableAction.AddRecord || _args.UndoableAction == UndoableAction.PasteRecord)
            {
                File.Delete(_fileName);
                _tempFileId--;
            }
        }

        /// <summary>
        /// Groups that can no longer be found are skipped. An empty list is still serialized, so a
        /// snapshot file is always written.
        /// </summary>
        private string GetjsonData()
        {
            var groupDictionary = new List<IDictionary<string, object>>();
            _args.LoggingGroupIds.ForEach(item =>
            {
                var group = _args.LoggingService.FindLoggingGroupByID(item);
                if (group != null)
                    groupDictionary.Add(group.GetSaveDictionary());
            });
            return JsonHelper.Serialize(groupDictionary, false);
        }

        private void RedoUpdateProperty()
        {
            UpdateProperty(_args.NewValue);
        }

        /// <summary>
        /// For add and paste, Remove is the undo, so the groups are saved first for the redo Add. A
        /// remove command reuses the snapshot taken at construction. Each id is looked up twice,
        /// once to drop missing groups and once to collect them.
        /// </summary>
        private void Remove()
        {
            if (_args.UndoableAction == UndoableAction.AddRecord || _args.UndoableAction == UndoableAction.PasteRecord)
                SaveTempLocation();

            _args.LoggingService.RemoveDataLoggingGroups(_args.LoggingGroupIds.Where(groupId => _args.LoggingService.FindLoggingGroupByID(groupId) != null).Select(groupId => _args.LoggingService.FindLoggingGroupByID(groupId)).ToList());
        }

        /// <summary>
        /// No existence check is made: the counter at 2 gives 2DataLoggingGroup.dat and moves to 3.
        /// WriteAllText replaces any file already there.
        /// </summary>
        private void SaveTempLocation()
        {
            _fileName = ProjectPaths.TempDirectoryName + "\\" + _tempFileId++ + "DataLoggingGroup.dat";
            File.WriteAllText(_fileName, GetjsonData());
        }

        /// <summary>
        /// Leaves Description unset when there are no ids or the action is UpdateProperty. Adds and
        /// single removes or pastes prefix the group's name to the localized text. Several groups
        /// format the plural text with the count; four groups pass 4.
        /// </summary>
        private void SetDescription()
        {
            if (_args.LoggingGroupIds != null && _args.LoggingGroupIds.Any())
            {
                switch (_args.UndoableAction)
                {
                    case UndoableAction.UpdateProperty:
                        break;

                    case UndoableAction.AddRecord:
                        int id = _args.LoggingGroupIds.First<int>();
                        ILoggingGroup parentGroup = _args.LoggingService.FindLoggingGroupByID(id);
                        this.Description = parentGroup.Name + " " + _args.LocalizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TXT_UNDOREDO_ADDGROUP);
                        break;

                    case UndoableAction.RemoveRecord:
                        // Here this means exactly one, since the list was checked non-empty above.
                        if (_args.LoggingGroupIds.Count <= 1)
                        {
                            int groupId = _args.LoggingGroupIds.First<int>();
                            ILoggingGroup loggingGroup = _args.LoggingService.FindLoggingGroupByID(groupId);
                            this.Description = loggingGroup.Name + " " + _args.LocalizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TXT_UNDOREDO_REMOVEGROUP);
                        }
                        else
                        {
                            this.Description = string.Format(CultureInfo.InvariantCulture, _args.LocalizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TXT_UNDOREDO_REMOVEGROUPS), _args.LoggingGroupIds.Count);
                        }
                        break;

                    case UndoableAction.PasteRecord:
                        if (_args.LoggingGroupIds.Count <= 1)
                        {
                            int groupId = _args.LoggingGroupIds.First<int>();
                            ILoggingGroup loggingGroup = _args.LoggingService.FindLoggingGroupByID(groupId);
                            Description = loggingGroup.Name + " " + _args.LocalizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TXT_UNDOREDO_PASTEGROUP);
                        }
                        else
                        {
                            Description = String.Format(CultureInfo.InvariantCulture, _args.LocalizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TXT_UNDOREDO_PASTEGROUPS), _args.LoggingGroupIds.Count);
                        }
                        break;
                }
            }
        }

        private void UndoUpdateProperty()
        {
            UpdateProperty(_args.OldValue);
        }

        /// <summary>
        /// Applies the value to each group that still exists. A rename calls value.ToString(), so
        /// value must not be null for Name. Other properties are set by name through the inherited
        /// UpdateProperty.
        /// </summary>
        private void UpdateProperty(object value)
        {
            _args.LoggingGroupIds.ForEach(x =>
            {
                var group = _args.LoggingService.FindLoggingGroupByID(x);
                if (group != null)
                {
                    if (_args.PropertyName == nameof(group.Name))
                        group.Name = value.ToString();
                    else
                        UpdateProperty(group, _args.PropertyName, value);
                }
            });
        }

        #endregion Private Methods
    }
}
