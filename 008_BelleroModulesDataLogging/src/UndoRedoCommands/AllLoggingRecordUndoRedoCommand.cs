/*
 * Records undo and redo for adding, deleting, pasting and modifying logging records that may
 * belong to different groups. The constructor maps each action kind to two handlers. Redo of New
 * or Paste runs Add and undo runs Remove, Delete works the other way round, and Modify writes a
 * named property's new or old value. Remove first serializes the selected records as JSON into a
 * numbered file in the temp directory, then takes them out of the logging service and the view
 * model. Add reads that file back, restores the records to service and view, and deletes the file.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.DataLogging.Constants;
using Bellero.Modules.DataLogging.ViewModels;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    public class AllLoggingRecordUndoRedoCommand : ExtendedUndoableCommand
    {
        #region Fields

        /// <summary>
        /// Shared by every instance. SaveTempLocation raises it once for each name it tries, and
        /// Add lowers it by one after deleting a file, so a freed number can be handed out again.
        /// </summary>
        private static int _tempFileId = 0;
        private AllUndoRedoRecordArgs _args;
        /// <summary>
        /// Path most recently chosen by SaveTempLocation; Add reads and deletes exactly this path.
        /// </summary>
        private string _fileName;
        private ILocalizationFactory _localizationFactory;
        private ILoggingService _loggingService;
        /// <summary>
        /// Keys for single-record descriptions. New always uses this table whatever the count, and
        /// Modify has no entry because SetDescription skips it.
        /// </summary>
        private Dictionary<UndoableAction, string> _discriptionActionKeyDictionary = new Dictionary<UndoableAction, string>()
        {
            {UndoableAction.New,StringConstants.TXT_UNDOREDO_ADDRECORD},
            {UndoableAction.Delete,StringConstants.TXT_UNDOREDO_REMOVERECORD},
            {UndoableAction.Paste,StringConstants.TXT_UNDOREDO_PASTERECORD}
        };
        /// <summary>
        /// Keys for descriptions of more than one record. There is no New entry because New never
        /// reaches this table.
        /// </summary>
        private Dictionary<UndoableAction, string> _discriptionMultiActionKeyDictionary = new Dictionary<UndoableAction, string>()
        {

            {UndoableAction.Delete,StringConstants.TXT_UNDOREDO_REMOVERECORDS},
            {UndoableAction.Paste,StringConstants.TXT_UNDOREDO_PASTERECORDS}
        };
        /// <summary>
        /// Chosen by _args.UndoAction at redo time. An action missing from the table makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<UndoableAction, Action> _redoActionDictionary;
        private Dictionary<UndoableAction, Action> _undoActionDictionary;

        #endregion Fields

        #region Constructors

        public AllLoggingRecordUndoRedoCommand(AllUndoRedoRecordArgs args,
                                            IScreenFocusManager focusManager = null) : base(focusManager)
        {

            _args = args;
            // Requires a non-null args with a target service; there is no null check here.
            _loggingService = args.TargetService.DataLoggingService;
            _redoActionDictionary = new Dictionary<UndoableAction, Action>
            {
                 { UndoableAction.New, Add },
                { UndoableAction.Delete, Remove },
                    { UndoableAction.Paste, Add },
              {UndoableAction.Modify,RedoUpdate },
            };
            _undoActionDictionary = new Dictionary<UndoableAction, Action>
            {
                 { UndoableAction.New, Remove },
                { UndoableAction.Delete, Add },
                    { UndoableAction.Paste, Remove },
               {UndoableAction.Modify,UndoUpdate },
            };

            // For Delete the records are serialized now, while they can still be looked up, so the
            // file holds them before anything is removed.
            if (_args.UndoAction == UndoableAction.Delete)
            {
                SaveTempLocation();
            }

            // Must be assigned before SetDescription, which reads the factory.
            _localizationFactory = _args.LocalizationFactory;

            SetDescription();
        }

        protected override void ConcreteRedo()
        {
            _redoActionDictionary[_args.UndoAction].Invoke();
        }

        protected override void ConcreteUndo()
        {
            _undoActionDictionary[_args.UndoAction].Invoke();
        }

        /// <summary>
        /// Restores records from the temp file. It returns quietly when no file exists, for example
        /// when SaveTempLocation found no records and wrote nothing.
        /// </summary>
        private void Add()
        {
            if (!File.Exists(_fileName))
                return;

            string fileData = File.ReadAllText(_fileName);
            // An empty file yields no records. It is still deleted and its counter slot given
            // back.
            if (string.IsNullOrEmpty(fileData))
            {
                File.Delete(_fileName);
                _tempFileId--;
                return;
            }
            // The JSON is paired with the group name so deserialization can place the records in
            // that group.
            JsonLoggingRecordParameter parameter = new JsonLoggingRecordParameter(fileData, _args.GroupName);

            List<ILoggingRecord> records = _loggingService.JsonDeserializeRecord(parameter, _args.TargetService).ToList();

            //Add to loging Service
            records.ForEach(record => {
                _loggingService.AddLoggingRecord(record, true);
            });

            //Add to View
            _args.CurrentViewModel.AddWhileUndoRedo(records);

            // Deleting the file after restoring means the next Remove writes a fresh snapshot.
            File.Delete(_fileName);
            _tempFileId--;
        }

        /// <summary>
        /// RecordIds maps a key string to a group id; the record id is the number before the key's
        /// first colon. Records whose group or id is not found are skipped. Returns null when
        /// nothing matched, so no file gets written.
        /// </summary>
        private string GetjsonData()
        {
            List<IDictionary<string, object>> datas = new List<IDictionary<string, object>>();
            if (_args == null || _args.RecordIds == null || _loggingService == null)
            {
                return null;
            }

            foreach (KeyValuePair<string, int> record in _args.RecordIds)
            {
                ILoggingGroup group = _loggingService.FindLoggingGroupByID(record.Value);
                if (group != null)
                {
                    ILoggingRecord selectedRecord = _loggingService.FindLoggingRecordByID(group, GetRecordIdFromKey(record.Key));
                    if (selectedRecord != null)
                    {
                        datas.Add(selectedRecord.GetSaveDictionary());
                    }
                }
            }

            if (datas != null && datas.Any())
            {
                return JsonHelper.Serialize(datas, false);
            }

            return null;
        }

        /// <summary>
        /// Example: "12:Speed" gives Substring(0, 2) = "12" and returns 12. With "x:1" the parse
        /// fails and the method returns 0, and a null or empty key also gives 0.
        /// </summary>
        private int GetRecordIdFromKey(string key)
        {
            int id = 0;

            if (!string.IsNullOrEmpty(key))
            {
                int.TryParse(key.Substring(0, key.IndexOf(":", StringComparison.OrdinalIgnoreCase)), out id);
            }

            return id;
        }

        /// <summary>
        /// Only the first RecordIds entry is used. Its ParameterName property is set to NewValue
        /// through the inherited UpdateProperty.
        /// </summary>
        private void RedoUpdate()
        {
            if (_args == null || _args.RecordIds == null || !_args.RecordIds.Any() || _args.CurrentViewModel == null)
            {
                return;
            }

            var selectedRecord = _args.RecordIds.FirstOrDefault();
            var group = _loggingService.FindLoggingGroupByID(selectedRecord.Value);
            var record = _loggingService.FindLoggingRecordByID(group, GetRecordIdFromKey(selectedRecord.Key));
            if (record != null)
            {
                UpdateProperty(record, _args.ParameterName, _args.NewValue);
            }
        }

        /// <summary>
        /// Snapshots the records before removing them. If nothing could be serialized, the method
        /// returns without touching service or view.
        /// </summary>
        private void Remove()
        {
            if (SaveTempLocation())
            {
                if (_args == null || _args.RecordIds == null || _args.CurrentViewModel == null)
                {
                    return;
                }

                List<object> removedObject = new List<object>();

                foreach (KeyValuePair<string, int> record in _args.RecordIds)
                {
                    ILoggingGroup group = _loggingService.FindLoggingGroupByID(record.Value);
                    if (group != null)
                    {
                        ILoggingRecord selectedRecord = _loggingService.FindLoggingRecordByID(group, GetRecordIdFromKey(record.Key));
                        if (selectedRecord != null)
                        {
                            _loggingService.RemoveLoggingRecord(selectedRecord);
                            // The key string is collected, not the record, and the view model
                            // removes its rows by these keys.
                            removedObject.Add(record.Key);
                        }
                    }
                }

                _args.CurrentViewModel.RemoveWhileUndoRedo(removedObject);
            }
        }

        /// <summary>
        /// Returns false when no record data exists. In that case _fileName names a file that was
        /// never created, so a later Add finds nothing and returns, although the counter has
        /// already moved on.
        /// </summary>
        private bool SaveTempLocation()
        {
            // Each call takes a new name whose file is not there yet; with counter 3 this gives
            // "<temp>\3DataLoggingRecord.dat".
            do
                _fileName = ProjectPaths.TempDirectoryName + "\\" + _tempFileId++ + "DataLoggingRecord.dat";
            while (File.Exists(_fileName));
            string data = GetjsonData();
            if (!string.IsNullOrEmpty(data))
            {
                File.WriteAllText(_fileName, data);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Modify commands get no description here.
        /// </summary>
        private void SetDescription()
        {
            if (_args == null || _args.RecordIds == null)
            {
                return;
            }

            var recordListCount = _args.RecordIds.Count;

            if (_args.UndoAction != UndoableAction.Modify)
            {
                SetDescription(recordListCount);
            }
        }

        private void SetDescription(int recordListCount)
        {
            // Example: Delete of 3 records formats the multi-record text with 3, while Delete or
            // Paste of 1 record and New of any count use the single-record text.
            if (_args.UndoAction == UndoableAction.New || recordListCount <= 1)
            {
                string key = _discriptionActionKeyDictionary[_args.UndoAction];
                Description = _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + key);
            }
            else
            {
                string key = _discriptionMultiActionKeyDictionary[_args.UndoAction];

                Description = string.Format(CultureInfo.InvariantCulture,
    _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + key), recordListCount);
            }
        }

        /// <summary>
        /// Mirror of RedoUpdate, writing OldValue to the first record's property.
        /// </summary>
        private void UndoUpdate()
        {
            if (_args == null || _args.RecordIds == null || !_args.RecordIds.Any() || _args.CurrentViewModel == null)
            {
                return;
            }

            var selectedRecord = _args.RecordIds.FirstOrDefault();
            var group = _loggingService.FindLoggingGroupByID(selectedRecord.Value);
            var record = _loggingService.FindLoggingRecordByID(group, GetRecordIdFromKey(selectedRecord.Key));
            if (record != null)
            {
                UpdateProperty(record, _args.ParameterName, _args.OldValue);
            }
        }
        #endregion Constructors

        /// <summary>
        /// The same key-to-group-id map the command works on, or null when no args were given.
        /// </summary>
        public IDictionary<string, int> RecordIds
        {
            get
            {
                return _args?.RecordIds;
            }
        }
    }
}
